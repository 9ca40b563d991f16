/*
 * Finds the token positions of the TRY half of a TRY…CATCH statement for the block formatter.
 * BEGIN is the first Begin among the tokens before the try statement list, and END is the first
 * End among the tokens after it. The contents run from the first token on a later line than the
 * TRY keyword, or else the first statement's first token, up to the last token before END,
 * comments included.
 */
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders.BlockRuleProviders
{
    internal class TryBlockDetails : IBlockDetails
    {
        private readonly TryCatchStatement m_TryCatchStatement;

        /// <summary>
        /// Unlike CATCH, a TRY block breaks before BEGIN only when the options or its position call
        /// for it.
        /// </summary>
        public bool ShouldAlwaysBeOnNewLine
        {
            get { return false; }
        }

        public TryBlockDetails(TryCatchStatement tryCatchStatement)
        {
            m_TryCatchStatement = tryCatchStatement;
        }

        public TokenRange GetBlock()
        {
            return new TokenRange(GetBeginToken(), GetEndToken());
        }

        public TSqlParserToken GetBeginToken()
        {
            return m_TryCatchStatement.TryStatements.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.Begin);
        }

        public TSqlParserToken GetEndToken()
        {
            return m_TryCatchStatement.TryStatements.GetTokensAfterFragment().FirstTokenOfType(TSqlTokenType.End);
        }

        public TokenRange GetContentsTokenRange()
        {
            var first = GetFirstTokenInsideBlock();
            var last = GetLastTokenInsideBlock();
            return new TokenRange(first, last);
        }

        private TSqlParserToken GetFirstTokenInsideBlock()
        {
            // Requires at least one statement inside TRY, because First() throws
            // InvalidOperationException on an empty list.
            var firstStatementToken = m_TryCatchStatement.TryStatements.Statements.First().GetTokens().FirstTokenOfAnyType;
            var beginTryKeyword = m_TryCatchStatement.TryStatements.GetTokensAfterToken(GetBeginToken(), false).FirstTokenOfAnyType.IfOfType("TRY");
            var tokenOnNewLine = m_TryCatchStatement.ScriptTokenStream.TokensBetween(beginTryKeyword, firstStatementToken, false, false)
                .FirstOrDefault(token => token.LineDifference(beginTryKeyword) > 0);
            return tokenOnNewLine ?? firstStatementToken;
        }

        private TSqlParserToken GetLastTokenInsideBlock()
        {
            var endToken = GetEndToken();
            return m_TryCatchStatement.TryStatements.GetTokensBeforeToken(endToken, false).FirstTokenOfAnyTypeIncludingComments;
        }
    }
}
