// Stand-in for PACE.Common.Logging.LogLevel of the maker's PACE.Common library, which is not in this
// repository and which no registry serves: only the levels that Docu_Generator.Common uses.
namespace PACE.Common.Logging
{
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Error
    }
}
