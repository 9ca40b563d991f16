/*
 * Describes a block of tokens: its full range, its begin and end tokens, the range of its
 * contents, and whether it always goes on a new line.
 */
using Format.Engine.Formatting.Alignment;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders.BlockRuleProviders
{
    internal interface IBlockDetails
    {
        TokenRange GetBlock();
        TSqlParserToken GetBeginToken();
        TSqlParserToken GetEndToken();
        TokenRange GetContentsTokenRange();
        bool ShouldAlwaysBeOnNewLine { get; }
    }
}
