/*
 * Produces a single-file MHTML report. The HTML document and its image folder are first written
 * beside the target as a .html file. CDO then packs that page and the files it references into a
 * MIME message saved at the target path. Finally the temporary HTML file and image folder are
 * deleted.
 */
using Docu_Generator.Common.Configuration;

using PACE.Common.Logging;

using System.IO;

namespace Docu_Generator.Common
{
    public class MhtmlDocument : HtmlDocument
    {
        public MhtmlDocument(string template, string resultName) : base(template, resultName)
        {
        }

        public override void Save(string path)
        {
            var htmlPath = Path.ChangeExtension(path, ".html");
            base.Save(htmlPath);

            CDO.Message message = new CDO.Message();

            message.MimeFormatted = true;
            // The page is read from disk here, so base.Save must already have written the HTML and
            // copied its images.
            message.CreateMHTMLBody("file://" + htmlPath, CDO.CdoMHTMLFlags.cdoSuppressNone, string.Empty, string.Empty);

            ADODB._Stream stream = message.GetStream();

            stream.SaveToFile(path, ADODB.SaveOptionsEnum.adSaveCreateOverWrite);
            stream.Close();

            var directory = Path.GetDirectoryName(path);
            var imgPath = directory + "\\" + this.GetImagesPath();

            if (Directory.Exists(imgPath))
            {
                Logger.Log(LogLevel.Debug, "<MhtmlDocument> Deleting folder " + imgPath);
                Directory.Delete(imgPath, true);
            }

            if (File.Exists(htmlPath))
            {
                Logger.Log(LogLevel.Debug, "<MhtmlDocument> Deleting file " + htmlPath);
                File.Delete(htmlPath);
            }
        }
    }


}
