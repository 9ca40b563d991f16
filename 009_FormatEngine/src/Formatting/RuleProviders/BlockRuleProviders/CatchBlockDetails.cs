/*
 * Finds the token positions of the CATCH half of a TRY…CATCH statement for the block formatter,
 * and always asks for a break before it. When the catch part has statements, BEGIN and END are
 * searched for among the tokens before and after the catch statement list. When it has none, they
 * are the first Begin and End found scanning backward through the whole statement. An empty catch
 * part still has a block range, but it may have no contents range.
 */
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders.BlockRuleProviders
{
    internal class CatchBlockDetails : IBlockDetails
    {
        private readonly TryCatchStatement m_TryCatchStatement;

        public bool ShouldAlwaysBeOnNewLine
        {
            get { return true; }
        }

        public CatchBlockDetails(TryCatchStatement tryCatchStatement)
        {
            m_TryCatchStatement = tryCatchStatement;
        }

        public TokenRange GetBlock()
        {
            return new TokenRange(GetBeginToken(), GetEndToken());
        }

        public TSqlParserToken GetBeginToken()
        {
            if (m_TryCatchStatement.CatchStatements.Statements.Any())
            {
                return m_TryCatchStatement.CatchStatements.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.Begin);
            }
            return m_TryCatchStatement.GetTokensReversed().FirstTokenOfType(TSqlTokenType.Begin);
        }

        public TSqlParserToken GetEndToken()
        {
            if (m_TryCatchStatement.CatchStatements.Statements.Any())
            {
                return m_TryCatchStatement.CatchStatements.GetTokensAfterFragment().FirstTokenOfType(TSqlTokenType.End);
            }
            return m_TryCatchStatement.GetTokensReversed().FirstTokenOfType(TSqlTokenType.End);
        }

        public TokenRange GetContentsTokenRange()
        {
            var first = GetFirstTokenInsideBlock();
            // First is null only when there is no statement and no token on a later line than
            // CATCH before END. In that case the formatter skips both contents rules.
            if (first == null)
                return null;
            var last = GetLastTokenInsideBlock();
            return new TokenRange(first, last);
        }

        private TSqlParserToken GetFirstTokenInsideBlock()
        {
            var firstStatement = m_TryCatchStatement.CatchStatements.Statements.FirstOrDefault();
            var firstStatementToken = firstStatement?.GetTokens()?.FirstTokenOfAnyType;
            return GetFirstTokenOnNewLine(firstStatementToken) ?? firstStatementToken;
        }

        private TSqlParserToken GetFirstTokenOnNewLine(TSqlParserToken firstStatementToken)
        {
            // With no statements, END serves as the far bound of the scan. A comment alone on the
            // line after CATCH therefore still becomes the contents.
            var nextToken = firstStatementToken ?? GetEndToken();
            var beginCatchKeyword = m_TryCatchStatement.CatchStatements.GetTokensAfterToken(GetBeginToken(), false).FirstTokenOfAnyType.IfOfType("CATCH");
            return m_TryCatchStatement.ScriptTokenStream.TokensBetween(beginCatchKeyword, nextToken, false, false)
                .FirstOrDefault(token => token.LineDifference(beginCatchKeyword) > 0);
        }

        private TSqlParserToken GetLastTokenInsideBlock()
        {
            var endToken = GetEndToken();
            // The contents end at the last token before END, comments included.
            return m_TryCatchStatement.CatchStatements.GetTokensBeforeToken(endToken, false).FirstTokenOfAnyTypeIncludingComments;
        }
    }
}
