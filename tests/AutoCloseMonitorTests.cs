/*
 * Checks that AutoCloseMonitor, run on its own thread, raises Close once the file named by
 * SessionConfiguration.AutoCloseFilePath appears and then returns. It also checks that Stop ends a
 * run whose file never appears, without raising Close. Both runs use the singleton, so the finally
 * block removes the handler and calls Stop whatever the outcome.
 */
using System;
using System.IO;
using System.Threading;

using Docu_Generator.Common.Configuration;

using Xunit;

namespace Docu_Generator.Common.Tests
{
    public class AutoCloseMonitorTests
    {
        [Fact]
        public void StartRaisesCloseOnceTheFileAppearsAndStopEndsItWhenItNeverDoes()
        {
            string file = Path.Combine(TestData.NewFolder(), "close.now");
            SessionConfiguration.Instance.AutoCloseFilePath = file;
            int closed = 0;
            Action onClose = () => closed++;
            AutoCloseMonitor.Instance.Close += onClose;
            try
            {
                var monitor = new Thread(AutoCloseMonitor.Instance.Start);
                monitor.Start();
                // The 1.5 second pause lets the monitor run before the file exists, so a Close
                // raised without the file fails the next check.
                Thread.Sleep(1500);
                Assert.Equal(0, closed);
                File.WriteAllText(file, string.Empty);
                Assert.True(monitor.Join(5000));
                Assert.Equal(1, closed);

                // This file is never created, so only Stop can end the second run, and closed must
                // stay at 1.
                SessionConfiguration.Instance.AutoCloseFilePath = file + ".never";
                monitor = new Thread(AutoCloseMonitor.Instance.Start);
                monitor.Start();
                Thread.Sleep(500);
                AutoCloseMonitor.Instance.Stop();
                Assert.True(monitor.Join(5000));
                Assert.Equal(1, closed);
            }
            finally
            {
                AutoCloseMonitor.Instance.Close -= onClose;
                AutoCloseMonitor.Instance.Stop();
            }
        }
    }
}
