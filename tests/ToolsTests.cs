/*
 * Checks three helpers. DateTimeHelper reads day/month/year and throws ArgumentException on an
 * empty string, and FileSystemHelper.DeleteFileSafe deletes a file and does not throw when it is
 * missing. TranslationManager must give the English licence texts.
 */
using System;
using System.IO;

using Docu_Generator.Common.Tools;
using Docu_Generator.Localization;

using Xunit;

namespace Docu_Generator.Common.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void DateTimeHelperReadsDayMonthYearAndRefusesAnEmptyString()
        {
            Assert.Equal(new DateTime(2020, 12, 24), DateTimeHelper.GetInFixedFormat("24/12/2020"));
            Assert.Throws<ArgumentException>(() => DateTimeHelper.GetInFixedFormat(string.Empty));
        }

        [Fact]
        public void DeleteFileSafeDeletesAFileAndIgnoresAMissingOne()
        {
            string file = Path.Combine(TestData.NewFolder(), "old.txt");
            File.WriteAllText(file, "old");

            FileSystemHelper.DeleteFileSafe(file);
            Assert.False(File.Exists(file));
            // The second call, on a file that is now missing, must not throw.
            FileSystemHelper.DeleteFileSafe(file);
        }

        [Fact]
        public void TranslationManagerGivesTheEnglishTextsOfTheLicenceNote()
        {
            // The resource text takes the screenshot count as its format argument; both checks
            // expect an English current UI culture.
            Assert.Equal("This evaluation version shows only the first 4 screenshots of a report.",
                string.Format(TranslationManager.Instance["License.ScreenshotMessage"], 4));
            Assert.Equal("Buy Docu-Generator", TranslationManager.Instance["License.PurchaseLinkText"]);
        }
    }
}
