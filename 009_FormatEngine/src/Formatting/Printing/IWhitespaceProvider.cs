/*
 * Contract that returns a whitespace parser token chosen from the current and last calculated
 * alignments and the previous and current tokens, with a TokenFactory passed in for creating it.
 */
using Format.Engine.Formatting.Alignment;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Printing
{
    internal interface IWhitespaceProvider
    {
        TSqlParserToken WhitespaceToken(CalculatedAlignment alignment, CalculatedAlignment lastAlignment, TSqlParserToken previousToken,
                                        TSqlParserToken currentToken, TokenFactory factory);
    }
}
