/*
 * A sealed SQLToolsArguments subtype that no code outside it can construct.
 */
using ZalriLio.SQLToolsCommandLine;

sealed class SqlToolsArgumentsHolder : SQLToolsArguments
{
    private SqlToolsArgumentsHolder()
    {
    }
}
