using ZalriLio.Shared.Utils.CommandLine;

namespace ZalriLio.SQLToolsCommandLine
{
    /// <summary>
    /// The argument names the SQL tools' command lines share, on top of every tool's common ones;
    /// each program tags its own argument set by deriving from it (072's SqlToolsArgumentsHolder,
    /// 074's CommandLineArguments).
    /// </summary>
    public class SQLToolsArguments : CommonArguments
    {
        protected SQLToolsArguments() {}
    }
}
