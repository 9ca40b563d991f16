/*
 * Describes where a BEGIN ... END block statement starts and ends, and where its contents start
 * and end, for block formatting. GetBlock runs from the BEGIN keyword to the statement's last
 * token, comments included. GetContentsTokenRange runs from the first token on a line after the
 * statement's first closing parenthesis to the last token before END.
 */
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders.BlockRuleProviders
{
    internal class BeginEndAtomicBlockDetails : IBlockDetails
    {
        private readonly BeginEndBlockStatement m_BlockStatement;

        /// <summary>
        /// Returns false unconditionally, so this block adds no new-line requirement of its own.
        /// </summary>
        public bool ShouldAlwaysBeOnNewLine
        {
            get { return false; }
        }

        public BeginEndAtomicBlockDetails(BeginEndBlockStatement blockStatement)
        {
            m_BlockStatement = blockStatement;
        }

        public TokenRange GetBlock()
        {
            TSqlParserToken beginToken = GetBeginToken();
            // The range ends at the last token counted with comments, so a trailing comment inside
            // the fragment stays inside the block.
            var endToken = m_BlockStatement.GetTokensReversed().FirstTokenOfAnyTypeIncludingComments;

            return new TokenRange(beginToken, endToken);
        }

        /// <summary>
        /// BEGIN is part of the fragment, so it is searched in the fragment's own tokens.
        /// </summary>
        public TSqlParserToken GetBeginToken()
        {
            return m_BlockStatement.GetTokens().FirstTokenOfType(TSqlTokenType.Begin);
        }

        public TSqlParserToken GetEndToken()
        {
            // Scans the tokens in reverse, so the last END in the fragment is returned rather than
            // an END that belongs to a nested statement earlier on.
            return m_BlockStatement.GetTokensReversed().FirstTokenOfType(TSqlTokenType.End);
        }

        public TokenRange GetContentsTokenRange()
        {
            var firstTokenInsideBlock = GetFirstTokenInsideBlock();
            var lastTokenInsideBlock = GetLastTokenInsideBlock();

            return new TokenRange(firstTokenInsideBlock, lastTokenInsideBlock);
        }

        private TSqlParserToken GetFirstTokenInsideBlock()
        {
            var firstTokenInFirstStatement = m_BlockStatement.StatementList.Statements.First().GetTokens()
                .FirstTokenOfAnyType;

            var closingParenthesisToken = m_BlockStatement.GetTokens().FirstTokenOfType(TSqlTokenType.RightParenthesis);

            var lastLineToken = m_BlockStatement
                .ScriptTokenStream
                .TokensBetween(closingParenthesisToken, firstTokenInFirstStatement)
                .FirstOrDefault(token => token.LineDifference(closingParenthesisToken) > 0);

            return lastLineToken ?? firstTokenInFirstStatement;
        }

        private TSqlParserToken GetLastTokenInsideBlock()
        {
            var endToken = GetEndToken();
            // Takes the last token before END, comments included, so the contents stop just ahead
            // of the END keyword.
            return m_BlockStatement.GetTokensBeforeToken(endToken).FirstTokenOfAnyTypeIncludingComments;
        }
    }
}
