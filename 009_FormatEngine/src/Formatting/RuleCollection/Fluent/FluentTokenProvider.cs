/*
 * Gives query access to the non-whitespace tokens of one fragment, or of a run of fragments,
 * starting at a chosen index in the script token stream. The constructor builds a lazy sequence
 * that walks forward to the fragment's last token or backward to its first, or to the stream's
 * ends when unconstrained. Every query re-enumerates that sequence from the start index, and
 * comments are kept unless a query drops them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection.Fluent
{
    class FluentTokenProvider : IFluentTokenProvider
    {
        private readonly int m_FirstTokenIndex;
        private readonly int m_LastTokenIndex;
        private readonly IList<TSqlParserToken> m_Tokens;

        private readonly IEnumerable<TSqlParserToken> m_FilteredTokens;

        public FluentTokenProvider(TSqlFragment fragment, int startIndex, bool reversed = false, bool isConstrained = true)
            : this(fragment, fragment.LastTokenIndex, startIndex, reversed, isConstrained)
        {
        }

        /// <summary>
        /// Spans from the first fragment's first token to the last fragment's last token. The list
        /// must be non-empty, because First throws otherwise.
        /// </summary>
        public FluentTokenProvider(IList<TSqlFragment> fragments, int startIndex, bool reversed = false, bool isConstrained = true)
            : this(fragments.First(), fragments.Last().LastTokenIndex, startIndex, reversed, isConstrained)
        {
        }

        private FluentTokenProvider(TSqlFragment firstFragment, int lastTokenIndex, int startIndex, bool reversed, bool isConstrained)
        {
            m_FirstTokenIndex = firstFragment.FirstTokenIndex;
            m_LastTokenIndex = lastTokenIndex;
            m_Tokens = firstFragment.ScriptTokenStream;

            // Nothing is read here; the iterator runs on each query and reads the stream list as
            // it is at that moment.
            m_FilteredTokens = GetTokens(startIndex, reversed, isConstrained);
        }

        public TSqlParserToken FirstTokenOfType(params TSqlTokenType[] tokenTypes)
        {
            return m_FilteredTokens.FirstOrDefault(token => tokenTypes.Contains(token.TokenType));
        }

        public TSqlParserToken FirstIdentifierToken()
        {
            return m_FilteredTokens.FirstOrDefault(token => token.IsIdentifier());
        }

        public TSqlParserToken FirstIdentifierToken(params string[] identifiers)
        {
            return m_FilteredTokens.FirstOrDefault(token =>
            {
                // Square brackets are stripped before the case-insensitive comparison, so a token
                // [Name] matches name.
                var tokenName = token.Text.StripSquareBrackets();
                return token.IsIdentifier() && identifiers.Contains(tokenName, StringComparer.OrdinalIgnoreCase);
            });
        }

        public TSqlParserToken FirstTokenOfAnyTypeIncludingComments => m_FilteredTokens.FirstOrDefault();

        public TSqlParserToken FirstTokenOfAnyType =>
            m_FilteredTokens.FirstOrDefault(token => !token.IsComment());

        public IEnumerable<TSqlParserToken> AllOfType(params TSqlTokenType[] tokenTypes)
        {
            return m_FilteredTokens.Where(token => tokenTypes.Contains(token.TokenType));
        }

        /// <summary>
        /// Counts non-whitespace tokens from the start position, comments included: with tokens
        /// SELECT, a space and a, and start 0, index 1 returns a. Past the end it returns null.
        /// </summary>
        public TSqlParserToken GetTokenAtIndex(int count)
        {
            return m_FilteredTokens.Skip(count).FirstOrDefault();
        }

        private IEnumerable<TSqlParserToken> GetTokens(int startIndex, bool reversed = false, bool isConstrained = true)
        {
            if (!reversed)
            {
                var minIndex = startIndex;
                int maxIndex = isConstrained ? m_LastTokenIndex : m_Tokens.Count - 1;
                for (int i = minIndex; i <= maxIndex; i++)
                {
                    var token = m_Tokens[i];
                    if (token.TokenType == TSqlTokenType.WhiteSpace)
                        continue;
                    yield return token;
                }
            }
            else
            {
                var minIndex = startIndex;
                // In reverse the bound is a lower limit: the fragment's first token index, or 0
                // when unconstrained. Both bounds are inclusive.
                int maxIndex = isConstrained ? m_FirstTokenIndex : 0;
                for (int i = minIndex; i >= maxIndex; i--)
                {
                    var token = m_Tokens[i];
                    if (token.TokenType == TSqlTokenType.WhiteSpace)
                        continue;
                    yield return token;
                }
            }
        }
    }
}
