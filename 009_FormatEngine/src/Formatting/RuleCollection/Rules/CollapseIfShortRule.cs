/*
 * Decides whether a token range is short enough to print on one line, measuring the token text
 * plus the spaces that the layout options and separation rules would add. The decision is cached
 * in ShouldCollapse. The first update call seeds it from a length check, and every call then
 * re-walks the range and can only turn it off, never back on.
 */
using System.Collections.Generic;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.Printing;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection.Rules
{
    class CollapseIfShortRule : ISingletonAlignment<CollapseIfShortRule>, IAlignmentWithId
    {
        public int Id { get; }
        public bool ShouldCollapse { get; private set; }
        private bool m_Performed;
        private readonly int m_CharacterCount;
        private readonly LayoutOptions m_Options;

        public CollapseIfShortRule(int characterCount, LayoutOptions options)
        {
            m_CharacterCount = characterCount;
            m_Options = options;
            Id = IdProvider.Next();
        }

        public CollapseIfShortRule CombineWith(CollapseIfShortRule other)
        {
            // Keeps this instance and ignores the other, so the collapse rule stored first wins
            // when merged.
            return this;
        }

        public void UpdateShouldCollapseRule(TokenWhitespaceSeparationRules tokenWhitespaceSeparationRules, TokenRange tokenRange, IList<TSqlParserToken> tokens)
        {
            // The length-based seed runs once per instance; later calls skip it and keep the
            // earlier result.
            if (!m_Performed)
            {
                var tokensBetween = tokens.TokensBetween(tokenRange.Start, tokenRange.End, true, true);
                ShouldCollapse = !tokensBetween.IsLengthOverCharacterCount(tokenWhitespaceSeparationRules, m_CharacterCount);
            }
            m_Performed = true;

            int characterCount = 0;
            TSqlParserToken lastToken = null;
            foreach (var token in tokens.TokensBetween(tokenRange.Start, tokenRange.End, true, true))
            {
                characterCount += token.Text.Length;
                if (ShouldHaveSpaceBetween(tokenWhitespaceSeparationRules, lastToken, token))
                {
                    characterCount++;
                }

                // The limit is inclusive: with a limit of 10, reaching exactly 10 characters
                // already prevents collapse. So does any pair of tokens that must be on separate
                // lines.
                if (characterCount >= m_CharacterCount || tokenWhitespaceSeparationRules.ShouldHaveNewLineBetween(lastToken, token))
                {
                    ShouldCollapse = false;
                    return;
                }

                lastToken = token;
            }
        }

        private bool ShouldHaveSpaceBetween(TokenWhitespaceSeparationRules tokenWhitespaceSeparationRules, TSqlParserToken lastToken, TSqlParserToken token)
        {
            // When two comparison operators are adjacent, such as < followed by =, the comparison
            // spacing options are skipped and the parenthesis and general rules decide instead.
            var hasSpaceAroundComparisonOperator = IsComparisonOperator(lastToken) && IsComparisonOperator(token);
            if (!hasSpaceAroundComparisonOperator)
            {
                if (IsComparisonOperator(token))
                    return m_Options.SpacesAroundComparisonOperators.Before;
                if (IsComparisonOperator(lastToken))
                    return m_Options.SpacesAroundComparisonOperators.After;
            }

            if (token.IsOfType(TSqlTokenType.LeftParenthesis))
                return m_Options.SpacesAroundParentheses.Before;

            // lastToken is null for the first token of the range, so it is checked before use.
            if (lastToken != null && lastToken.IsOfType(TSqlTokenType.RightParenthesis))
                return m_Options.SpacesAroundParentheses.After;

            return tokenWhitespaceSeparationRules.ShouldHaveSpaceBetween(lastToken, token);
        }

        private static bool IsComparisonOperator(TSqlParserToken token)
        {
            if (token == null)
                return false;

            return token.IsOfType(TSqlTokenType.EqualsSign) || token.IsOfType(TSqlTokenType.LessThan) ||
                   token.IsOfType(TSqlTokenType.GreaterThan);
        }
    }
}
