using System;
using System.IO;

namespace ZalriLio.DalbeBex.Engine.Utilities
{
    public static class StringUtils
    {
        /// <summary>
        /// An offset of 0 means that only a line number was given, so the line is looked up by
        /// number.
        /// </summary>
        public static string GetLineContaining(this string input, int lineNumber, int offset)
        {
            //cope with the case where just the line number or a character offset are given from an error, and we want to find all of the input    
            if (offset == 0)
            {
                return GetLineNumber(input, lineNumber);
            }
            return GetLineContainingOffset(input, offset);
        }

        private static string GetLineContainingOffset(string input, int charNumber)
        {
            //carriage return and line feed denote the end of a line, so find them either side of the char offset
            int lastIndexOfEndOfLine = input.LastIndexOfAny(new[] { '\r', '\n' }, charNumber, charNumber + 1);
            int firstIndexOfEndOfLine = input.IndexOfAny(new[] { '\r', '\n' }, charNumber);

            // If the offset sits on the final terminator, the start is clamped to the end and the
            // result is an empty string.
            if (firstIndexOfEndOfLine == -1) firstIndexOfEndOfLine = input.Length;
            int startOfLine = Math.Min(firstIndexOfEndOfLine, lastIndexOfEndOfLine + 1); //Check we havn't run past the end of the line or input
            return input.Substring(startOfLine, firstIndexOfEndOfLine - startOfLine);
        }

        private static string GetLineNumber(string input, int lineNumber)
        {
            //Lines start at one which is a pain, so validate the input first    
            if (lineNumber <= 0)
            {
                throw new ArgumentOutOfRangeException("lineNumber", "Line numbers start at line 1");
            }
            // Reading past the end leaves line null, and the method then returns an empty string.
            int i = 0;
            using (var textreader = new StringReader(input)) //extracted into a method so we can use the using statement
            {
                string line = String.Empty;
                while (i < lineNumber)
                {
                    line = textreader.ReadLine();
                    ++i;
                }

                return line ?? string.Empty;
            }
        }
    }
}
