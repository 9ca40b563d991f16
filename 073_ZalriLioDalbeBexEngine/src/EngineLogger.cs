using ZalriLio.Shared.Utils.Logging;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// The engine's component loggers: general engine work, the script parser and the CLR assembly
    /// comparison. Messages go to the suite's shared logger, under these component names.
    /// </summary>
    internal static class EngineLogger
    {
        internal static readonly ComponentLogger Engine = Logger.GetComponentLogger("Engine");

        internal static readonly ComponentLogger Parser = Logger.GetComponentLogger("Parser");

        internal static readonly ComponentLogger CLRASM = Logger.GetComponentLogger("CLRASM");
    }
}
