using System.IO;
using System.Linq;
using System.Text;

using ICSharpCode.SharpZipLib.Zip;

using Xunit;

namespace Docu_Generator.Common.Tests
{
    public class ZipHelperTests
    {
        [Fact]
        public void FolderZippedWithPasswordUnzipsElsewhere()
        {
            string source = TestData.NewFolder();
            File.WriteAllText(Path.Combine(source, "a.txt"), "first");
            File.WriteAllBytes(Path.Combine(source, "b.bin"), new byte[] { 0, 1, 2, 255 });
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "sub", "a.txt"), "second");
            // The empty folder must still come out as an entry of its own, "empty/".
            Directory.CreateDirectory(Path.Combine(source, "empty"));
            string zip = Path.Combine(TestData.NewFolder(), "files.zip");
            string target = Path.Combine(TestData.NewFolder(), "out");

            ZipHelper.ZipFiles(source, zip, "secret");
            using (var zipped = new ZipFile(zip))
            {
                // Every entry is encrypted with the password.
                Assert.All(zipped.Cast<ZipEntry>(), entry => Assert.True(entry.IsCrypted));
                // Names are relative to the source folder and use forward slashes; sorted because
                // the order of entries is not checked.
                Assert.Equal(new[] { "a.txt", "b.bin", "empty/", "sub/a.txt" }, zipped.Cast<ZipEntry>().Select(entry => entry.Name).OrderBy(name => name));
            }

            // The fourth argument true deletes the zip after unpacking.
            ZipHelper.UnZipFiles(zip, target, "secret", true);

            Assert.Equal("first", File.ReadAllText(Path.Combine(target, "a.txt")));
            Assert.Equal(new byte[] { 0, 1, 2, 255 }, File.ReadAllBytes(Path.Combine(target, "b.bin")));
            Assert.Equal("second", File.ReadAllText(Path.Combine(target, "sub", "a.txt")));
            Assert.False(File.Exists(zip));
        }

        [Fact]
        public void EntryLeadingOutsideTheOutputFolderIsSkipped()
        {
            string folder = TestData.NewFolder();
            string zip = Path.Combine(folder, "evil.zip");
            // Written with SharpZipLib directly, so the archive can hold a name that climbs out
            // with "../".
            using (var zipped = new ZipOutputStream(File.Create(zip)))
            {
                foreach (string name in new[] { "../outside.txt", "inside.txt" })
                {
                    zipped.PutNextEntry(new ZipEntry(name));
                    byte[] content = Encoding.ASCII.GetBytes(name);
                    zipped.Write(content, 0, content.Length);
                }
            }

            string target = Path.Combine(folder, "out");
            // A null password reads the unencrypted archive; false keeps the zip.
            ZipHelper.UnZipFiles(zip, target, null, false);

            // "../outside.txt" would land in the parent of the output folder; it is skipped, while
            // the other entry is still unpacked.
            Assert.False(File.Exists(Path.Combine(folder, "outside.txt")));
            Assert.Equal("inside.txt", File.ReadAllText(Path.Combine(target, "inside.txt")));
        }
    }
}
