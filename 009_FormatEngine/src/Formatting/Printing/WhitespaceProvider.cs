/*
 * Builds the single whitespace token placed before a laid-out token. It takes the line count from
 * the token's alignment, raises that count to one when the separation rules demand a break, and
 * decides whether a separating space is needed. It then pads to the target column through the
 * token factory. In tabs-only mode a running tab offset is kept across calls and reset at new
 * lines and at tab stops, and the method returns null when the result would be empty.
 */
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Options;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System;

namespace Format.Engine.Formatting.Printing
{
    class WhitespaceProvider : IWhitespaceProvider
    {
        private readonly TokenWhitespaceSeparationRules m_WhitespaceSeparationRules;
        private readonly LayoutOptions m_Options;
        /// <summary>
        /// Carries over between calls, so one instance has to serve one token stream in order.
        /// </summary>
        private int m_TabsOnlyOffset;

        public WhitespaceProvider(LayoutOptions options)
        {
            m_Options = options;
            m_WhitespaceSeparationRules = new TokenWhitespaceSeparationRules(options);
        }

        public TSqlParserToken WhitespaceToken(CalculatedAlignment alignment, CalculatedAlignment lastAlignment, TSqlParserToken previousToken, TSqlParserToken currentToken, TokenFactory factory)
        {
            int linesBefore = alignment.LinesBefore;
            bool lastSpaceAfter = false;
            if (lastAlignment != null)
            {
                lastSpaceAfter = lastAlignment.SpaceAfter;
            }

            var shouldHaveNewLine = m_WhitespaceSeparationRules.ShouldHaveNewLineBetween(previousToken, currentToken);

            if (shouldHaveNewLine)
            {
                // Example: the alignment asks for 0 lines and a GO precedes, giving 1, while a
                // requested 2 stays 2.
                linesBefore = Math.Max(linesBefore, 1);
            }

            var whitespaceString = String.Empty;
            if (linesBefore > 0)
            {
                whitespaceString += NewLines(linesBefore);
            }


            // Any one of three sources is enough: the token-pair rules, the current alignment's
            // SpaceBefore, or the previous alignment's SpaceAfter.
            var spaceRequired = m_WhitespaceSeparationRules.ShouldHaveSpaceBetween(previousToken, currentToken)
                                || alignment.SpaceBefore
                                || lastSpaceAfter;

            if (linesBefore > 0)
            {
                // This is cludgy, but either missing "spaceNeeded" logic, or "SpaceBefore" calculation, doesn't like it.
                spaceRequired = false;
            }

            if (linesBefore > 0)
            {
                m_TabsOnlyOffset = 0;
            }

            if (m_Options.SpacesOrTabs == TabBehaviour.OnlyTabs)
            {
                if (alignment.TabStop)
                {
                    m_TabsOnlyOffset = 0;
                }

                m_TabsOnlyOffset = factory.UpdateTabsOnlyOffset(alignment.ActualColumn, m_TabsOnlyOffset);

                if (factory.AtSameTabForDestinationColumn(alignment.ActualColumn))
                {
                    m_TabsOnlyOffset = factory.OffsetToDesination(alignment.ActualColumn);
                }
            }


            // The factory gets ActualColumn plus the tab offset as its target; for example, column
            // 8 with offset 0 targets column 8.
            whitespaceString = factory.WhitespaceToColumn(whitespaceString, alignment.ActualColumn + m_TabsOnlyOffset, spaceRequired);

            if (whitespaceString != String.Empty)
            {
                return factory.NewToken(TSqlTokenType.WhiteSpace, whitespaceString);
            }

            return null;
        }

        /// <summary>
        /// Uses Environment.NewLine, so line endings follow the platform the formatter runs on.
        /// </summary>
        private static string NewLines(int newlineCount)
        {
            var builder = new System.Text.StringBuilder();
            for (int i = 0; i < newlineCount; i++)
            {
                builder.Append(Environment.NewLine);
            }
            return builder.ToString();
        }
    }
}
