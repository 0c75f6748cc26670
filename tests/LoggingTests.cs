/*
 * Checks that Logger writes through NLog into the file at GeneralConfiguration.LoggerPath, with
 * the upper-case level between bars and the exception text after the error line.
 */
using System;
using System.IO;

using Docu_Generator.Common.Configuration;

using PACE.Common.Logging;

using Xunit;

namespace Docu_Generator.Common.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void LinesLoggedThroughLoggerLandInTheLogFileWithTheirLevel()
        {
            // A fresh marker tells this run's lines apart from earlier lines in the same log file.
            string marker = Guid.NewGuid().ToString("N");
            Logger.Log(LogLevel.Info, "<Test> Info {0}", marker);
            Logger.Log(LogLevel.Error, new InvalidOperationException("broken " + marker), "<Test> Error " + marker);
            // Flushing makes NLog write buffered lines to the file before it is read.
            NLog.LogManager.Flush();

            string log = File.ReadAllText(GeneralConfiguration.LoggerPath);
            Assert.Contains("|INFO|<Test> Info " + marker + "|", log);
            Assert.Contains("|ERROR|<Test> Error " + marker + "|", log);
            Assert.Contains("System.InvalidOperationException: broken " + marker, log);
        }
    }
}
