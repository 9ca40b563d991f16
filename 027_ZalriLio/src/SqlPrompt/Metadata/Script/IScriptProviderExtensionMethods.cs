namespace ZalriLio.SqlPrompt.Metadata.Script
{
    public static class IScriptProviderExtensionMethods
    {
        /// <summary>
        /// Returns the text on the index's line before its column. It is empty at column 0, or when
        /// the column lies past the line's length.
        /// </summary>
        public static string GetLineTextToPosition(this IScriptProvider scriptProvider, int index)
        {
            var pos = scriptProvider.PositionFromIndex(index);
            var line = scriptProvider.GetLineText(pos.Line);
            var col = pos.Column;

            // Avoid index out of range exception
            if (col > line.Length)
            {
                return string.Empty;
            }
            return col == 0 ? string.Empty : line.Substring(0, col);
        }

        /// <summary>
        /// Converts a buffer column to an on-screen column. Each non-tab character counts as 1 and
        /// counting stops at the line's end. tabSize must be nonzero once a tab is met, or % throws
        /// DivideByZeroException.
        /// </summary>
        public static int ColumnToVisiblePosition(this IScriptProvider scriptProvider, CaretPosition bufferPosition, int tabSize)
        {
            int visiblePosition = 0;

            string line = scriptProvider.GetLineText(bufferPosition.Line);
            // Count the number of visible character positions in the buffer line up to the token
            for (int column = 0; (column < bufferPosition.Column) && (column < line.Length); column++)
            {
                if (line[column] == '\t')
                {
                    // Each tab takes its maximum width dependent on the number of characters
                    // witdth taken left/tabsize
                    int tabLength = tabSize - (visiblePosition % tabSize);
                    if (tabLength == 0)
                    {
                        tabLength = tabSize;
                    }
                    visiblePosition += tabLength;
                }
                else
                {
                    visiblePosition += 1;
                }
            }
            return visiblePosition;
        }
    }
}
