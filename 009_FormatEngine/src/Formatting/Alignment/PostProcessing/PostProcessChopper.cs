/*
 * Decides, one break rule at a time, whether a range's break points must go onto new lines, and
 * then moves them. ChopIfLong chops a range that already spans lines and holds more than one item;
 * otherwise it chops when the widest token end passes WrapColumn. ChopIfMultipleLines chops when
 * any token in the range starts a line, and can run the width test first. DoChop writes
 * LinesBefore and ActualColumn into the map given to the constructor, fixes comma spacing, and
 * passes each column shift to a PostProcessTokenOffsetter so that the rest of the line and any
 * relatively aligned tokens follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Helpers.Comparers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Rules;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Alignment.PostProcessing
{
    internal class PostProcessChopper
    {
        /// <summary>
        /// Token-to-alignment map held by reference, not copied, and changed in place. Every token
        /// in a range must have an entry, since the Dictionary indexer throws KeyNotFoundException
        /// for a missing key.
        /// </summary>
        private readonly Dictionary<TSqlParserToken, CalculatedAlignment> m_CalculatedAlignmentsMap;
        private readonly LayoutOptions m_Options;
        private readonly IList<TSqlParserToken> m_Tokens;
        /// <summary>
        /// List of the map's values, built once in the constructor. It is used to find an
        /// alignment's neighbours by index through BinaryIndexOf.
        /// </summary>
        private readonly List<CalculatedAlignment> m_CalculatedAlignemnts;
        private readonly OffsetIfBrokenTokenColumnCalculator m_OffsetIfBrokenTokenColumnCalculator;

        public PostProcessChopper(Dictionary<TSqlParserToken, CalculatedAlignment> calculatedAlignmentsMap, LayoutOptions options, IList<TSqlParserToken> tokens)
        {
            m_CalculatedAlignmentsMap              = calculatedAlignmentsMap;
            m_CalculatedAlignemnts                 = m_CalculatedAlignmentsMap.Values.ToList();
            m_Options                              = options;
            m_Tokens                               = tokens;
            m_OffsetIfBrokenTokenColumnCalculator  = new OffsetIfBrokenTokenColumnCalculator(m_CalculatedAlignmentsMap, m_Options);
        }

        /// <summary>
        /// A new offsetter is built on each call over the same list and token sequence. A range
        /// that already spans several lines is chopped without regard to width. Otherwise width
        /// decides.
        /// </summary>
        public void ChopIfLong(BreakRule breakRule, TokenRange alignmentRange, ILookup<TSqlParserToken, TSqlParserToken> dependancyLookup)
        {
            var tokenOffsetter = new PostProcessTokenOffsetter(m_CalculatedAlignemnts, m_Tokens);
            var tokens = m_Tokens.TokensBetween(alignmentRange.Start, alignmentRange.End, true, true).ToList();

            if(TokenRangeContainsNewLines(breakRule, tokens))
            {
                DoChop(breakRule, tokenOffsetter, dependancyLookup);
            }
            else
            {
                ChopIfOverWrapColumn(breakRule, dependancyLookup, tokens, tokenOffsetter);
            }
        }

        private bool TokenRangeContainsNewLines(BreakRule breakRule, List<TSqlParserToken> tokens)
        {
            // With a single item there is nothing to split, so existing line breaks alone never
            // force a chop. Such a range falls through to the width test.
            if(breakRule.ItemCount > 1)
            {
                // Skip(1) drops the first token returned, so a break before the start of the range
                // does not count as the range spanning lines.
                bool newLines = tokens.Skip(1).Any(token => m_CalculatedAlignmentsMap[token].LinesBefore > 0);
                if(newLines)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// For ChopIfLongOrMultipleLines the width test runs first. If it chops, the break points
        /// now have LinesBefore 1, so the multi-line test below also passes and DoChop runs again.
        /// On that second run, break points that are already on new lines are skipped.
        /// </summary>
        public void ChopIfMultipleLines(BreakRule breakRule, TokenRange alignmentRange, ILookup<TSqlParserToken, TSqlParserToken> dependancyLookup)
        {
            var tokenOffsetter = new PostProcessTokenOffsetter(m_CalculatedAlignemnts, m_Tokens);
            var tokens = m_Tokens.TokensBetween(alignmentRange.Start, alignmentRange.End, false, true).ToList();

            if (breakRule.BreakType == BreakType.ChopIfLongOrMultipleLines)
            {
                ChopIfOverWrapColumn(breakRule, dependancyLookup, tokens, tokenOffsetter);
            }

            // Any token that starts its own line counts here. There is no item-count check as in
            // ChopIfLong.
            if(tokens.Any(token => m_CalculatedAlignmentsMap[token].LinesBefore > 0))
            {
                DoChop(breakRule, tokenOffsetter, dependancyLookup);
            }
        }

        private void ChopIfOverWrapColumn(BreakRule breakRule, ILookup<TSqlParserToken, TSqlParserToken> dependancyLookup, IEnumerable<TSqlParserToken> tokens, PostProcessTokenOffsetter tokenOffsetter)
        {
            // When long-line wrapping is off, width never forces a chop.
            if(!m_Options.WrapLongLines)
                return;

            // The right edge of each token is its ActualColumn plus its text length, so "FROM" at
            // column 76 reaches 80. Max and Last throw on an empty range, so the range must hold
            // at least one token.
            var maxColumn = tokens.Select(point => point.Text.Length + m_CalculatedAlignmentsMap[point].ActualColumn).Max();

            // A token that follows the range on its line, such as the closing parenthesis of a
            // list, stays on that line, so it counts towards the width as well.
            var nextToken = new FakeFragment(m_Tokens).GetTokensAfterToken(tokens.Last(), false).FirstTokenOfAnyType;
            // The following token counts only if it is output and stays on this line, which means
            // LinesBefore is 0.
            if(nextToken != null && nextToken.ShouldOutputToken() && m_CalculatedAlignmentsMap[nextToken].LinesBefore == 0)
            {
                maxColumn = Math.Max(maxColumn, nextToken.Text.Length + m_CalculatedAlignmentsMap[nextToken].ActualColumn);
            }

            // Columns are zero-based, so a token starting at column 79 with one character gives a width of 80.
            var maxLineWidth = maxColumn;

            // The test is strict: with WrapColumn 80, a width of 80 fits and 81 chops.
            if(maxLineWidth > m_Options.WrapColumn)
            {
                DoChop(breakRule, tokenOffsetter, dependancyLookup);
            }
        }

        /// <summary>
        /// Moves each break point that is not already on its own line to a new line at its target
        /// column. The change in column (new minus old) is then applied to the rest of that line
        /// and to tokens aligned relative to it. The rule is marked Performed even if every break
        /// point was skipped.
        /// </summary>
        private void DoChop(BreakRule breakRule, PostProcessTokenOffsetter tokenOffsetter, ILookup<TSqlParserToken, TSqlParserToken> dependancyLookup)
        {
            // The comma in front of the first break point gets its space-before before the loop.
            // Break points later in the loop handle the comma that follows them.
            if(m_Options.SpacesAroundCommas.Before)
            {
                FixFirstCommaSpacing(breakRule, m_CalculatedAlignemnts);
            }

            foreach(var breakPoint in breakRule.BreakPoints)
            {
                var calculatedAlignment = m_CalculatedAlignmentsMap[breakPoint];

                // A break point already on its own line keeps its column. It is not tagged with
                // this rule.
                if(calculatedAlignment.LinesBefore > 0)
                {
                    continue;
                }

                var column = calculatedAlignment.Column;
                
                // if this breakpoint is relative to any other tokens, we need to use the current column of those tokens
                if(calculatedAlignment.RelativelyAlignedToToken != null)
                {
                    // The anchor's ActualColumn is read now, so any earlier shift of the anchor in
                    // this loop is taken into account.
                    column = m_CalculatedAlignmentsMap[calculatedAlignment.RelativelyAlignedToToken].ActualColumn 
                             + calculatedAlignment.RelativeAlignmentOffset;
                }
                // A negative offset pulls the rest of the line left. For example, a target of 4
                // with a current column of 30 gives -26.
                var columnOffset = column - calculatedAlignment.ActualColumn;

                // An ExpandedSimpleWrapBreakRule breaks only when the break point would move left,
                // which shortens the line. A target at or right of the current column leaves the
                // break point where it is.
                if((breakRule is ExpandedSimpleWrapBreakRule) && columnOffset >= 0)
                    continue;

                calculatedAlignment.LinesBefore = 1;
                calculatedAlignment.ActualColumn = column;

                // set the space after a comma, or add a space before the following comma
                if(breakPoint.IsOfType(TSqlTokenType.Comma))
                {
                    // The space after a comma is set to the option value. A change moves
                    // everything after the comma by one column, which the following lines add to
                    // the offset.
                    var addSpaceAfterComma = calculatedAlignment.SpaceAfter != m_Options.SpacesAroundCommas.After;
                    if(addSpaceAfterComma)
                    {
                        calculatedAlignment.SpaceAfter = m_Options.SpacesAroundCommas.After;
                        // An added space after the comma moves the following tokens one column
                        // right, a removed one moves them one column left.
                        columnOffset += m_Options.SpacesAroundCommas.After ? 1 : -1;
                    }
                }
                else if(m_Options.SpacesAroundCommas.Before)
                {
                    // When the break point is not a comma, the alignment that follows it in the
                    // list is checked. If that is a comma without a leading space, it gets one.
                    var nextAlignment = m_CalculatedAlignemnts.BinaryIndexOf(calculatedAlignment, CalculatedAlignmentComparer.Instance) + 1;

                    // The last alignment in the list has nothing after it to check.
                    if(nextAlignment < m_CalculatedAlignemnts.Count)
                    {
                        var commaAlignment = m_CalculatedAlignemnts[nextAlignment];

                        AddSpaceBeforeCommaAlignmentIfNeeded(commaAlignment);
                    }
                }

                // The rule id is recorded even when the column does not change.
                calculatedAlignment.AddAppliedAlignment(breakRule.Id);

                // With no offset, nothing after the break point or depending on it needs to move.
                if(columnOffset == 0)
                    continue;

                // The rest of the line shifts first, then the tokens that are relatively aligned
                // to the break point itself.
                tokenOffsetter.OffsetToEndOfLine(breakRule, calculatedAlignment, columnOffset, m_CalculatedAlignmentsMap, dependancyLookup);
                tokenOffsetter.OffsetDependants(breakRule, breakPoint, calculatedAlignment, m_CalculatedAlignmentsMap, dependancyLookup);
            }
            // DoBreakHandling in PostProcessor skips rules flagged as Performed, so a rule is
            // chopped at most once through that path.
            breakRule.Performed = true;
        }

        /// <summary>
        /// Walks back from the first break point's position, skipping comments, to the nearest
        /// alignment that is not a comment. Only that alignment gets a space-before, and only if it
        /// is a comma. If nothing precedes the break point, nothing changes.
        /// </summary>
        private void FixFirstCommaSpacing(BreakRule breakRule, IList<CalculatedAlignment> calculatedAlignemnts)
        {
            // First() throws on a rule with no break points. PostProcessor skips such rules before
            // they get here.
            var firstBreakPoint = m_CalculatedAlignmentsMap[breakRule.BreakPoints.First()];
            var breakIndex      = calculatedAlignemnts.BinaryIndexOf(firstBreakPoint, CalculatedAlignmentComparer.Instance);

            for(var i = breakIndex - 1; i >= 0; i--)
            {
                var precedingAlignment = calculatedAlignemnts[i];

                if(TSqlTokenHelpers.IsComment(precedingAlignment.Token))
                    continue;

                AddSpaceBeforeCommaAlignmentIfNeeded(precedingAlignment);
                return;
            }
        }

        private static void AddSpaceBeforeCommaAlignmentIfNeeded(CalculatedAlignment commaAlignment)
        {
            // Only commas that do not already have a space before them are changed. Other tokens
            // and commas that already have the space are left as they are.
            if(commaAlignment.Token.IsOfType(TSqlTokenType.Comma) && commaAlignment.SpaceBefore == false)
            {
                commaAlignment.SpaceBefore = true;

                // if this comma is at column 0 or stays on the same line, shift its column to account for the extra space
                var isFirstToken = commaAlignment.ActualColumn == 0 || commaAlignment.LinesBefore == 0;
                if(isFirstToken)
                {
                    commaAlignment.ActualColumn += 1;
                }
            }
        }
    }
}
