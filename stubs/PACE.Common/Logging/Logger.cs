// Stand-in for PACE.Common.Logging.Logger of the maker's PACE.Common library, which is not in this
// repository and which no registry serves. It writes through the library's own NLog logger,
// Docu_Generator.Common.Factory.Log, into the file at GeneralConfiguration.LoggerPath.
using System;

using Docu_Generator.Common;

namespace PACE.Common.Logging
{
    public static class Logger
    {
        /// <summary>
        /// Logs the message, formatted with the arguments, at the level.
        /// </summary>
        public static void Log(LogLevel level, string message, params object[] args)
        {
            Factory.Log.Log(NLog.LogLevel.FromString(level.ToString()), message, args);
        }

        /// <summary>
        /// Logs the message, formatted with the arguments, and the exception at the level.
        /// </summary>
        public static void Log(LogLevel level, Exception exception, string message, params object[] args)
        {
            Factory.Log.Log(NLog.LogLevel.FromString(level.ToString()), exception, message, args);
        }
    }
}
