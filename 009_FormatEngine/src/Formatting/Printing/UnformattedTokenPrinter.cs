/*
 * Replays the source tokens that lie inside regions where formatting comment tags have turned
 * formatting off. While formatting is on, ordinary tokens yield nothing. At each tag it can yield
 * rebuilt whitespace and the tag itself, then switches the enabled state to what the tag says. The
 * whitespace it rebuilds comes from the last whitespace token seen, and new tokens go through the
 * shared TokenFactory, so its position tracking moves on. The state changes only as the returned
 * sequence is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.CommentTags;
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Printing
{
    internal class UnformattedTokenPrinter
    {
        private readonly IAlignmentProvider m_AlignmentProvider;
        private readonly TokenFactory m_Factory;
        private TSqlParserToken m_PrevWhitespaceToken;
        public bool IsFormattingEnabled { get; private set; } = true;

        public UnformattedTokenPrinter(IAlignmentProvider alignmentProvider, TokenFactory factory)
        {
            m_AlignmentProvider = alignmentProvider;
            m_Factory = factory;
        }

        public IEnumerable<TSqlParserToken> GetTokens(TSqlParserToken token)
        {
            var formattingTag = FormattingCommentTagFactory.TryGetFormattingCommentTag(token);
            
            if (formattingTag == null)
            {
                if (token.TokenType == TSqlTokenType.WhiteSpace)
                {
                    // Every whitespace token is remembered, even while formatting is on, so a
                    // following tag can reuse the whitespace in front of it.
                    m_PrevWhitespaceToken = token;
                }

                if (IsFormattingEnabled)
                {
                    yield break;
                }

                yield return token;
            }
            else
            {
                var calculatedAlignment = m_AlignmentProvider.FinalAlignmentForToken(token);
                // Until some whitespace has been seen, a tag yields nothing and only changes the
                // enabled state.
                if (m_PrevWhitespaceToken != null)
                {
                    if (IsFormattingEnabled)
                    {
                        // Leading whitespace is rebuilt only when formatting was on, because in
                        // that state the whitespace itself was never yielded; when it was off, the
                        // whitespace has already gone out verbatim.
                        yield return GetTrueWhitespace(calculatedAlignment);
                    }
                    yield return token;
                }
                // The state is set after yielding, so the tag's own whitespace follows the state
                // from before the tag.
                IsFormattingEnabled = formattingTag.ContinueFormatting;
            }
        }

        private TSqlParserToken GetTrueWhitespace(CalculatedAlignment alignment)
        {
            var stringBuilder = new StringBuilder();

            // Example: LinesBefore 2 with one newline already in the whitespace adds one newline
            // in front; a zero or negative difference adds none.
            var requiredLines = alignment.LinesBefore - m_PrevWhitespaceToken.Text.NumberOfNewLines();

            for (var i = 0; i < requiredLines; i++)
            {
                stringBuilder.Append(Environment.NewLine);
            }

            stringBuilder.Append(m_PrevWhitespaceToken.Text);

            return m_Factory.NewToken(TSqlTokenType.WhiteSpace, stringBuilder.ToString());
        }
    }
}
