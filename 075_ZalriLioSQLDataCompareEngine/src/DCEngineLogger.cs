using ZalriLio.Shared.Utils.Logging;

namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// The data compare engine's component loggers: general engine work and the scripts-folder
    /// parser. Messages go to the suite's shared logger, under these component names.
    /// </summary>
    internal static class DCEngineLogger
    {
        internal static readonly ComponentLogger Engine = Logger.GetComponentLogger("Engine");

        internal static readonly ComponentLogger Parser = Logger.GetComponentLogger("Parser");
    }
}
