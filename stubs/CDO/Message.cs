// Stand-in for the CDO.Message COM object of Windows (CDO for Windows 2000), which exists on Windows only:
// CreateMHTMLBody turns an HTML page and the images it references into one MHTML message, built with the
// NuGet package MimeKit.
using System;
using System.IO;

using MimeKit;

namespace CDO
{
    public class Message : IMessage
    {
        private MimeMessage message;

        public bool MimeFormatted { get; set; }

        public void CreateMHTMLBody(string URL, CdoMHTMLFlags Flags, string UserName, string Password)
        {
            var pagePath = new Uri(URL).LocalPath;
            var pageFolder = Path.GetDirectoryName(pagePath);
            var page = new HtmlAgilityPack.HtmlDocument();
            page.Load(pagePath);

            var related = new MultipartRelated();
            related.Add(new TextPart("html") { Text = page.DocumentNode.OuterHtml });

            var images = page.DocumentNode.SelectNodes("//img[@src]");
            if (images != null)
            {
                foreach (var image in images)
                {
                    var source = image.GetAttributeValue("src", string.Empty);
                    var part = new MimePart(MimeTypes.GetMimeType(source))
                    {
                        Content = new MimeContent(new MemoryStream(File.ReadAllBytes(Path.Combine(pageFolder, source)))),
                        ContentTransferEncoding = ContentEncoding.Base64
                    };
                    part.Headers[HeaderId.ContentLocation] = source;
                    related.Add(part);
                }
            }

            this.message = new MimeMessage { Body = related };
        }

        public ADODB.Stream GetStream()
        {
            using (var memory = new MemoryStream())
            {
                this.message.WriteTo(new FormatOptions { NewLineFormat = NewLineFormat.Dos }, memory);
                return new ADODB.Stream(memory.ToArray());
            }
        }
    }
}
