/*
 * Checks that ImageManager.SaveImage takes the next free ScreenShot number in StorageManager's
 * folder instead of overwriting a file, and appends _modified to modified copies. It also checks
 * that ClearModifiedImages deletes only those copies.
 */
using System.Drawing;
using System.IO;

using Xunit;

namespace Docu_Generator.Common.Tests
{
    public class StorageTests
    {
        [Fact]
        public void SaveImageNeverOverwritesAndClearModifiedImagesRemovesOnlyModifiedCopies()
        {
            StorageManager.ClearCache();
            ImageManager.Reset();
            string taken = StorageManager.GetPath("ScreenShot0.jpg");
            File.WriteAllText(taken, "an earlier file");

            string plain;
            string modified;
            using (var image = new Bitmap(20, 20))
            {
                plain = ImageManager.SaveImage(image);
                modified = ImageManager.SaveImage(image, true);
            }

            // The pre-made ScreenShot0.jpg takes number 0, so the plain save gets 1 and the
            // modified save that follows gets 2.
            Assert.Equal("ScreenShot1.jpg", plain);
            Assert.Equal("ScreenShot2_modified.jpg", modified);
            Assert.Equal("an earlier file", File.ReadAllText(taken));
            using (var saved = Image.FromFile(StorageManager.GetPath(plain)))
            {
                Assert.Equal(20, saved.Width);
            }

            StorageManager.ClearModifiedImages();

            Assert.True(File.Exists(StorageManager.GetPath(plain)));
            Assert.True(File.Exists(taken));
            Assert.False(File.Exists(StorageManager.GetPath(modified)));
        }
    }
}
