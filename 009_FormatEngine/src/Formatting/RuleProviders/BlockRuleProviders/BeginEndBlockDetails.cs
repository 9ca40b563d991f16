/*
 * Finds the token positions of a BEGIN…END block for the block formatter. BEGIN is the first Begin
 * token scanning forward through the statement, and END is the first End token scanning backward.
 * The contents run from the first token on a later line than BEGIN, or else the first statement's
 * first token, up to the last token before END, comments included.
 */
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders.BlockRuleProviders
{
    internal class BeginEndBlockDetails : IBlockDetails
    {
        private readonly BeginEndBlockStatement m_BlockStatement;

        public bool ShouldAlwaysBeOnNewLine
        {
            get { return false; }
        }

        public BeginEndBlockDetails(BeginEndBlockStatement blockStatement)
        {
            m_BlockStatement = blockStatement;
        }

        public TokenRange GetBlock()
        {
            var startBlock = GetBeginToken();
            // The block range ends at the statement's last token of any kind, comments included,
            // which is not necessarily END.
            var endBlock = m_BlockStatement.GetTokensReversed().FirstTokenOfAnyTypeIncludingComments;
            return new TokenRange(startBlock, endBlock);
        }

        public TSqlParserToken GetBeginToken()
        {
            return m_BlockStatement.GetTokens().FirstTokenOfType(TSqlTokenType.Begin);
        }

        public TSqlParserToken GetEndToken()
        {
            return m_BlockStatement.GetTokensReversed().FirstTokenOfType(TSqlTokenType.End);
        }

        public TokenRange GetContentsTokenRange()
        {
            var first = GetFirstTokenInsideBlock();
            var last = GetLastTokenInsideBlock();
            return new TokenRange(first, last);
        }

        private TSqlParserToken GetFirstTokenInsideBlock()
        {
            // Requires at least one statement, because First() throws InvalidOperationException on
            // an empty list.
            var firstStatementToken = m_BlockStatement.StatementList.Statements.First().GetTokens().FirstTokenOfAnyType;
            var beginToken = GetBeginToken();
            // Only tokens strictly between BEGIN and the first statement are scanned. For example,
            // with a comment on the line after BEGIN, the contents start at that comment rather
            // than at the statement.
            var tokenOnNewLine =  m_BlockStatement.ScriptTokenStream.TokensBetween(beginToken, firstStatementToken, false, false)
                .FirstOrDefault(token => token.LineDifference(beginToken) > 0);
            return tokenOnNewLine ?? firstStatementToken;
        }

        private TSqlParserToken GetLastTokenInsideBlock()
        {
            var endToken = GetEndToken();
            return m_BlockStatement.GetTokensBeforeToken(endToken, false).FirstTokenOfAnyTypeIncludingComments;
        }
    }
}
