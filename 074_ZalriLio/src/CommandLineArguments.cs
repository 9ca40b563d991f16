using ZalriLio.SQLToolsCommandLine;

/// <summary>
/// This class has no members and merely tags the command line arguments used
/// by SQLDataCompare.
/// </summary>
internal sealed class CommandLineArguments : SQLToolsArguments
{
    /// <summary>
    /// The private constructor means no instance is ever created here.
    /// </summary>
    private CommandLineArguments() {}
}
