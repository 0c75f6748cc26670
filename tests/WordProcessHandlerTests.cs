/*
 * Checks that WordProcessHandler.Dispose kills a WINWORD process started between StartCreation and
 * OnWordCreated but leaves one that was running before StartCreation.
 */
using System.Diagnostics;
using System.IO;

using Xunit;

namespace Docu_Generator.Common.Tests
{
    public class WordProcessHandlerTests
    {
        [Fact]
        public void DisposeKillsTheWordStartedAfterStartCreationAndLeavesTheEarlierOne()
        {
            // A copy of /bin/sleep named WINWORD gives a process with that name on Unix, and each
            // run lasts 30 seconds.
            string winword = Path.Combine(TestData.NewFolder(), "WINWORD");
            File.Copy("/bin/sleep", winword);
            Process.Start("chmod", "+x " + winword).WaitForExit();

            var earlier = Process.Start(winword, "30");
            var handler = new WordProcessHandler();
            try
            {
                handler.StartCreation();
                var created = Process.Start(winword, "30");
                handler.OnWordCreated();
                handler.Dispose();

                Assert.True(created.WaitForExit(5000));
                Assert.False(earlier.HasExited);
            }
            finally
            {
                // The earlier process is killed here because the handler must leave it running.
                earlier.Kill();
            }
        }
    }
}
