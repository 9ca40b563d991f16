/*
 * Read-only lookups over parser tokens: the first token with or without comments, the first of
 * given types or identifier texts, every token of given types, and a token by index. The params
 * overloads also accept zero arguments, which passes an empty array.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Collections.Generic;

namespace Format.Engine.Formatting.RuleCollection.Fluent
{
    internal interface IFluentTokenProvider
    {
        TSqlParserToken FirstTokenOfAnyTypeIncludingComments { get; }
        TSqlParserToken FirstTokenOfAnyType { get; }

        TSqlParserToken FirstTokenOfType(params TSqlTokenType[] tokenTypes);
        TSqlParserToken FirstIdentifierToken();
        TSqlParserToken FirstIdentifierToken(params string[] identifiers);
        IEnumerable<TSqlParserToken> AllOfType(params TSqlTokenType[] tokenTypes);

        TSqlParserToken GetTokenAtIndex(int count);
    }
}
