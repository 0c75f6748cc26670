/*
 * Writes images into the storage folder as JPEG files named ScreenShot plus a counter, adds
 * "_modified" when asked, and returns the file name. Both kinds of name share the counter, and
 * only Reset sets it back to 0.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Docu_Generator.Common
{
    public static class ImageManager
    {
        private static int count = 0;

        public static string SaveImage(Image image, bool isModified = false)
        {
            StorageManager.EnsureDirectory();

            string fileName = GetFileName(isModified);
            string filePath = StorageManager.GetPath(fileName);

            // Names already on disk are skipped; for example, after Reset, if ScreenShot0.jpg
            // exists then ScreenShot1.jpg is tried next.
            while (File.Exists(filePath))
            {
                fileName = GetFileName(isModified);
                filePath = StorageManager.GetPath(fileName);
            }

            using (MemoryStream memory = new MemoryStream())
            {
                image.Save(memory, ImageFormat.Jpeg);
                Image.FromStream(memory).Save(filePath, ImageFormat.Jpeg);
            }

            return fileName;
        }

        public static void Reset()
        {
            count = 0;
        }

        private static string GetFileName(bool isModified)
        {
            return string.Format("ScreenShot{0}{1}.jpg", count++, isModified ? "_modified" : string.Empty);
        }
    }
}
