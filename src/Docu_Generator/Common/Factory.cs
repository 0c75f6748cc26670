using NLog;
using NLog.Config;
using NLog.Targets;

using Docu_Generator.Common.Configuration;

namespace Docu_Generator.Common
{
    /// <summary>
    ///     Provides commonly shared properties referenced in multiple classes among common.
    /// </summary>
    public static class Factory
    {
        /// <summary>
        /// Volatile so a thread passing the unlocked null check sees a fully built logger, not a
        /// partly initialized one.
        /// </summary>
        private static volatile Logger log;
        private static readonly object LogSync = new object();

        /// <summary>
        ///     Gets the native logger <a href="http://nlog-project.org/">NLog</a>
        ///     and initializes a new default instance of the logger if not yet done so.
        ///     The call is thread-safe.
        /// </summary>
        public static Logger Log
        {
            get
            {
                if (log == null)
                {
                    // Lock the log sync object out for all threads but this one.
                    lock (LogSync)
                    {
                        // Checked again inside the lock because another thread may have built the
                        // logger while this one waited; rebuilding would replace the configuration
                        // and could clear the log file again.
                        if (log == null)
                        {
                            LoggingConfiguration logConfig = new LoggingConfiguration();
                            FileTarget logTarget = new FileTarget()
                            {
                                FileName = GeneralConfiguration.LoggerPath,
                                Layout = "${date:format=HH\\:mm\\:ss}|${level:uppercase=true}|${message}|" +
                                                "${stacktrace:topFrames=5}|${exception:format=tostring}",
                                DeleteOldFileOnStartup = true
                            };
                            logConfig.AddTarget("logfile", logTarget);
                            // The "*" pattern matches every logger name, and Trace is the lowest
                            // level, so nothing is filtered out.
                            LoggingRule rule = new LoggingRule("*", LogLevel.Trace, logTarget);
                            logConfig.LoggingRules.Add(rule);
                            LogManager.Configuration = logConfig;
                            log = LogManager.GetCurrentClassLogger();
                        } //endif
                    }//end lock
                } //endif

                return log;
            } //end get
        } //end Log
    } //end Factory
} //end Docu_Generator.Common
