/*
 * Round-trips two screenshot steps through a .dscn package. It saves the steps, clears the
 * repository and the StorageManager cache, then loads the package. The steps must come back in
 * order, each picture in the storage folder with the same bytes.
 */
using System.IO;
using System.Linq;

using Docu_Generator.Common.Model;

using Xunit;

namespace Docu_Generator.Common.Tests
{
    public class DscnPackageManagerTests
    {
        [Fact]
        public void SavedStepsLoadBackWithTheirScreenshotsInTheStorageFolder()
        {
            StorageManager.ClearCache();
            ScreenshotRepository.Instance.Clear();
            ScreenshotRepository.Instance.Add(new ScreenshotItem { Source = TestData.Screenshot("One"), WindowTitle = "Editor", ButtonTitle = "Open" });
            ScreenshotRepository.Instance.Add(new ScreenshotItem { Source = TestData.Screenshot("Two"), WindowTitle = "Editor", ButtonTitle = "Save" });
            // The picture bytes are read before saving, because ClearCache removes the original
            // files before the package is loaded.
            var pictures = ScreenshotRepository.Instance.Items.Select(item => File.ReadAllBytes(item.Source)).ToList();
            string package = Path.Combine(TestData.NewFolder(), "steps.dscn");

            DscnPackageManager.SaveDscnPackage(package);
            ScreenshotRepository.Instance.Clear();
            StorageManager.ClearCache();
            DscnPackageManager.LoadDscnPackage(package);

            var items = ScreenshotRepository.Instance.Items;
            Assert.Equal(new[] { "Open", "Save" }, items.Select(item => item.ButtonTitle));
            for (int i = 0; i < items.Count; i++)
            {
                // Loaded sources must point into the storage folder under a ScreenShot name joined
                // with a backslash, not to the files that existed before saving.
                Assert.StartsWith(StorageManager.Path + "\\ScreenShot", items[i].Source);
                Assert.Equal(pictures[i], File.ReadAllBytes(items[i].Source));
            }
        }
    }
}
