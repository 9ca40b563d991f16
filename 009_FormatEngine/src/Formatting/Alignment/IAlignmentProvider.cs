/*
 * Interface for a component that takes the token list through Process, then reports each token's
 * final CalculatedAlignment and whether that token was swapped, handing back the token it was
 * swapped with.
 */
using System.Collections.Generic;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Alignment
{
    internal interface IAlignmentProvider
    {
        void                        Process(IList<TSqlParserToken> tokens);
        CalculatedAlignment         FinalAlignmentForToken(TSqlParserToken token);
        bool                        HasTokenBeenSwapped(TSqlParserToken token, out TSqlParserToken tokenToBeSwappedWith);
    }
}
