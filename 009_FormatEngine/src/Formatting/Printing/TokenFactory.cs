/*
 * Tracks the output line and column as tokens are made, and builds whitespace that moves the
 * output from the current column to a target column under the configured tab behaviour. Every
 * NewToken call stamps the current position on the new token and then moves the position past its
 * text. Tokens must therefore be created in output order, because the column-based helpers further
 * down read the shared m_Line and m_Column as they stand at the call.
 */
using System;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Printing
{
    internal class TokenFactory
    {
        private readonly LayoutOptions m_Options;
        private int m_Line;
        private int m_Column;

        public TokenFactory(LayoutOptions options)
        {
            m_Options = options;
        }

        public TSqlParserToken NewToken(TSqlParserToken token)
        {
            // The token gets the position before its own text, and the position then moves past
            // that text, so each token's line and column mark where it starts.
            var newToken = new TSqlParserToken(token.TokenType, token.Offset, token.Text, m_Line, m_Column);
            UpdateState(token.Text);
            return newToken;
        }

        public TSqlParserToken NewToken(TSqlTokenType tokenType, string text)
        {
            // Offset -1 marks a token with no source position; it goes through the other overload,
            // so the position advances exactly once.
            return NewToken(new TSqlParserToken(tokenType, -1, text, m_Line, m_Column));
        }

        private void UpdateState(string text)
        {
            // With a newline in the text, the column restarts at the width of the last line,
            // measured from column 0; without one, the width is added to the current column,
            // measured from that column.
            var linesInText = text.NumberOfNewLines();
            m_Line += linesInText;
            if (linesInText > 0)
            {
                m_Column = text.TrueTextLength(0, m_Options, text.IndexOfLastLine());
            }
            else
            {
                m_Column += text.TrueTextLength(m_Column, m_Options, 0);
            }
        }

        private static int LastNewLine(string text)
        {
            // Ordinal search for the whole Environment.NewLine sequence; -1 when none is present.
            return text.LastIndexOf(Environment.NewLine, StringComparison.Ordinal);
        }

        /*
         * 2 + 3
         * ^^
         * 
         * 2 + 3
         * ^^^^
         * 
         * 2 +
         *     3
         * ^^^^
         * 
         * 2 +  -- A lot of spaces
         *      3
         * ^^^^^^
         * 
         * 2 + -- A lot of spaces
         *         3
         * ^^^^^^^^^
         */
        public string WhitespaceToColumn(string currentWhitespace, int destinationColumn, bool needsSpace)
        {
            // Starts from the column the factory has reached, which is the column before the
            // existing whitespace.
            var currentColumn = m_Column;
            return WhitespaceToColumn(currentWhitespace, destinationColumn, needsSpace, currentColumn);
        }

        private string WhitespaceToColumn(string currentWhitespace, int destinationColumn, bool needsSpace, int currentColumn)
        {
            // trimmedCurrentColumn is the column where the whitespace starts, or 0 after a
            // newline. currentColumn is where it ends, counting each character as one column.
            // Example: "  " at column 5 gives 5 and 7; "\r\n   " on a platform whose NewLine is
            // "\r\n" gives 0 and 3.
            var trimmedCurrentColumn = currentColumn;
            var lastNewLine = LastNewLine(currentWhitespace);
            if (lastNewLine == -1)
            {
                currentColumn += currentWhitespace.Length;
            }
            else
            {
                trimmedCurrentColumn = 0;
                currentColumn = currentWhitespace.Length - lastNewLine - Environment.NewLine.Length;
            }

            var tabWidth = m_Options.GetEditorTabSize();

            var numberOfTabs = 0;
            var numberOfSpaces = 0;
            
            switch (m_Options.SpacesOrTabs)
            {
                case TabBehaviour.OnlySpaces:
                    // Only spaces are appended and the existing whitespace is kept; if the text
                    // already reaches or passes the destination, it is returned as it was.
                    numberOfSpaces = destinationColumn - currentColumn;
                    if (numberOfSpaces > 0)
                    {
                        currentWhitespace += WhitespaceForTabsAndSpaces(0, numberOfSpaces);
                    }
                    break;

                case TabBehaviour.TabsWherePossible:
                    // Tab width 4, whitespace starting at 5, destination 13: tabs = 13/4 - 5/4 =
                    // 2, the first tab reaches column 8, and spaces = (13 - 8) % 4 = 1. That gives
                    // two tabs and one space: 5→8→12→13.
                    numberOfTabs = GetTabCount(destinationColumn, currentColumn, trimmedCurrentColumn);
                    if (numberOfTabs > 0)
                    {
                        trimmedCurrentColumn = ((trimmedCurrentColumn / tabWidth) + 1) * tabWidth;
                    }
                    numberOfSpaces = (destinationColumn - trimmedCurrentColumn) % tabWidth;

                    numberOfSpaces = FixMinimumSpacing(needsSpace, numberOfTabs, numberOfSpaces);

                    // Going back past the start column makes the count negative, and C# % keeps
                    // the sign. In that case the original whitespace is returned unchanged.
                    if ((numberOfTabs < 0) || (numberOfSpaces < 0))
                    {
                        return currentWhitespace;
                    }

                    // Everything after the last newline, or all of the text when there is none, is
                    // replaced by the computed tabs and spaces, so line breaks are kept.
                    currentWhitespace = WithoutTextAfterNewLine(currentWhitespace, lastNewLine) + WhitespaceForTabsAndSpaces(numberOfTabs, numberOfSpaces);
                    break;
                
                case TabBehaviour.OnlyTabs:
                    numberOfTabs = GetTabCount(destinationColumn, currentColumn, trimmedCurrentColumn);
                    if (numberOfTabs < 0)
                    {
                        // With tabs only, a destination behind the current column gets no tabs;
                        // spaces stay 0 unless a single space is forced.
                        numberOfTabs = 0;
                    }
                    numberOfSpaces = FixMinimumSpacing(needsSpace, numberOfTabs, numberOfSpaces);
                    currentWhitespace = WithoutTextAfterNewLine(currentWhitespace, lastNewLine) + WhitespaceForTabsAndSpaces(numberOfTabs, numberOfSpaces);
                    break;
            }

            return currentWhitespace;
        }

        private static string WhitespaceForTabsAndSpaces(int tabs, int spaces)
        {
            return new string('\t', tabs) + new string(' ', spaces);
        }

        private static int FixMinimumSpacing(bool needsSpace, int tabs, int spaces)
        {
            // When nothing would be emitted but a separator is required, one space is used.
            if ((tabs <= 0) && (spaces == 0) && needsSpace)
            {
                spaces = 1;
            }
            return spaces;
        }

        private int GetTabCount(int destinationColumn, int currentColumn, int trimmedCurrentColumn)
        {
            var tabWidth = m_Options.GetEditorTabSize();
            var destinationTabColumn = destinationColumn / tabWidth;
            var currentTabColumn = trimmedCurrentColumn / tabWidth;
            var numberOfTabs = destinationTabColumn - currentTabColumn;
            // Crossing one tab stop to move a single column would waste a tab. Example with width
            // 4: from column 7 to 8 gives 8/4 - 7/4 = 1 tab, and this turns it into 0, so a space
            // is used instead.
            if ((numberOfTabs == 1) && ((destinationColumn - currentColumn) == 1))
            {
                numberOfTabs = 0;
            }
            return numberOfTabs;
        }

        private static string WithoutTextAfterNewLine(string text, int lastNewLine)
        {
            // Keeps the text up to and including the last newline; without a newline the result is
            // empty.
            var newEnd = lastNewLine;
            if (newEnd >= 0)
            {
                newEnd += Environment.NewLine.Length;
            }
            else
            {
                newEnd = 0;
            }
            return text.Substring(0, newEnd);
        }

        public int UpdateTabsOnlyOffset(int actualColumn, int tabsOnlyOffset)
        {
            // If tabs are needed to reach actualColumn + offset, the offset is cut so the
            // destination falls on its tab stop. Width 4, current column 2, actual 10, offset 3:
            // destination 13 needs tabs, 13 % 4 = 1, so 2 is returned and the destination becomes
            // 12.
            var destinationColumn = actualColumn + tabsOnlyOffset;
            var numberOfTabs = GetTabCount(destinationColumn, m_Column, m_Column);
            if (numberOfTabs == 0)
            {
                return tabsOnlyOffset;
            }
            var destinationColumnOffset = destinationColumn % m_Options.GetEditorTabSize();
            return tabsOnlyOffset - destinationColumnOffset;
        }

        public bool AtSameTabForDestinationColumn(int destinationColumn)
        {
            var tabWidth = m_Options.GetEditorTabSize();
            // Integer division puts both columns into tab cells; with width 4, columns 5 and 7
            // share cell 1.
            var destinationTabColumn = destinationColumn / tabWidth;
            var currentTabColumn = m_Column / tabWidth;
            return (destinationTabColumn == currentTabColumn);
        }

        public int OffsetToDesination(int destinationColumn)
        {
            // Positive when the output is already past the destination column.
            return m_Column - destinationColumn;
        }
    }
}
