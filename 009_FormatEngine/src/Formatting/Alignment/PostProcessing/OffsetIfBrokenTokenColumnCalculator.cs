/*
 * Recomputes the column of a relatively aligned token from the columns held in the shared
 * alignment map. A token that starts a line is placed at its anchor's ActualColumn plus its stored
 * offset, and one that continues a line is placed just after the previous token. The result can
 * only move a token to the right, never to the left.
 */
using System.Collections.Generic;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Alignment.PostProcessing
{
    internal class OffsetIfBrokenTokenColumnCalculator
    {
        private readonly Dictionary<TSqlParserToken, CalculatedAlignment> m_CalculatedAlignmentsMap;
        private readonly LayoutOptions m_Options;

        public OffsetIfBrokenTokenColumnCalculator(Dictionary<TSqlParserToken, CalculatedAlignment> calculatedAlignmentsMap, LayoutOptions options)
        {
            m_CalculatedAlignmentsMap = calculatedAlignmentsMap;
            m_Options = options;
        }

        public int GetNewColumnForAlignment(CalculatedAlignment alignment, CalculatedAlignment previousAlignment)
        {
            // Tokens without an anchor keep their ActualColumn.
            if (alignment.RelativelyAlignedToToken != null)
            {
                int newAlignmentColumn;
                // No previous alignment, or at least one line break before the token, means it
                // starts a line, so its position comes from the anchor rather than from the text
                // before it.
                if (previousAlignment == null || alignment.LinesBefore > 0)
                {
                    newAlignmentColumn = GetFirstItemColumnPosition(alignment);
                }
                else
                {
                    newAlignmentColumn = GetSubsequentColumnPosition(alignment, previousAlignment);
                }

                // Only a larger column is taken: with the anchor at 10 and offset 4 the new column
                // is 14, which replaces an ActualColumn of 12 but leaves one of 16 as it is.
                if (newAlignmentColumn > alignment.ActualColumn)
                {
                    return newAlignmentColumn;
                }
            }


            return alignment.ActualColumn;
        }

        private int GetFirstItemColumnPosition(CalculatedAlignment alignment)
        {
            // The anchor must have an entry in the map, or the dictionary indexer throws
            // KeyNotFoundException.
            var relativeTo = m_CalculatedAlignmentsMap[alignment.RelativelyAlignedToToken];
            return relativeTo.ActualColumn + alignment.RelativeAlignmentOffset;
        }

        private int GetSubsequentColumnPosition(CalculatedAlignment alignment, CalculatedAlignment previousAlignment)
        {
            // The width comes from TrueTextLength measured from the previous token's column, not
            // Text.Length; e.g. a previous token at 20 with width 3 and a space on either side
            // gives 24.
            var column = previousAlignment.ActualColumn +
                         previousAlignment.Token.Text.TrueTextLength(previousAlignment.ActualColumn, m_Options, 0);

            if (previousAlignment.SpaceAfter || alignment.SpaceBefore)
            {
                column++;
            }

            return column;
        }
    }
}
