/*
 * Checks that MhtmlDocument.Save leaves only the .mht file in the folder. The file must be a
 * multipart/related message: the HTML page first, then one JPEG part per step in row order.
 */
using System.IO;
using System.Linq;

using MimeKit;

using Xunit;

namespace Docu_Generator.Common.Tests
{
    public class MhtmlDocumentTests
    {
        [Fact]
        public void SaveWritesOneMhtWithThePageAndThePicturesAndRemovesTheTemporaryFiles()
        {
            string folder = TestData.NewFolder();
            var rows = TestData.Rows(2);
            using (var document = new MhtmlDocument(null, "report"))
            {
                document.InsertTable(TestData.Columns(), rows);
                document.Save(Path.Combine(folder, "report.mht"));
            }

            // No report.html or report_screenshots folder may remain beside the .mht.
            Assert.Equal(new[] { Path.Combine(folder, "report.mht") }, Directory.GetFileSystemEntries(folder));

            var parts = ((MultipartRelated)MimeMessage.Load(Path.Combine(folder, "report.mht")).Body).ToList();
            Assert.Equal(3, parts.Count);
            Assert.Contains("<table", ((TextPart)parts[0]).Text);
            for (int step = 1; step <= 2; step++)
            {
                var picture = (MimePart)parts[step];
                string source = rows[step - 1][1].Value;
                Assert.Equal("image/jpeg", picture.ContentType.MimeType);
                // Content-Location must equal the img src in the page, which is how each picture
                // part maps to its place.
                Assert.Equal("report_screenshots\\" + Path.GetFileName(source), picture.Headers[HeaderId.ContentLocation]);
                Assert.Contains("src=\"" + picture.Headers[HeaderId.ContentLocation] + "\"", ((TextPart)parts[0]).Text);
                using (var content = new MemoryStream())
                {
                    // DecodeTo undoes the base64 transfer encoding, so the bytes compare with the
                    // screenshot file.
                    picture.Content.DecodeTo(content);
                    Assert.Equal(File.ReadAllBytes(source), content.ToArray());
                }
            }
        }
    }
}
