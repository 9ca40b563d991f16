using System.Text;

namespace ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer
{
    /// <summary>
    /// Defines which characters are whitespace and provides methods for replacing them with a character that indicates their type.
    /// </summary>
    static class WhiteSpace
    {
        /// <summary>
        /// These are the marker glyphs that WhiteSpaceChar produces, not the whitespace characters
        /// themselves. Keep this list in step with that method.
        /// </summary>
        internal static char[] Spaces = new char[] { '°', '·', '¶', '§', '-', '←', '↓', '→' };

        /// <summary>
        /// Returns a StringBuilder instance containg the passed string with any whitespace characters replaced by a character indicating their type.
        /// </summary>
        internal static StringBuilder WhiteSpaceString(string s)
        {
            // The output has exactly one character per input character, so indexes in the marked
            // string match the original.
            StringBuilder result = new StringBuilder(s.Length + 5);

            foreach (char c in s)
            {
                result.Append(WhiteSpaceChar(c));
            }
            return result;
        }

        /// <summary>
        /// Returns whether the passed character is one of the characters this class defines as a whitespace character.
        /// </summary>
        internal static bool IsWhiteSpace(char c)
        {
            // This list must match the cases in WhiteSpaceChar. A character listed here but not
            // mapped there would be drawn red but unchanged.
            switch (c)
            {
                case '\t':
                case '\n':
                case '\r':
                case ' ':
                case '\x00A0':
                case '\x2000':
                case '\x2001':
                case '\x2002':
                case '\x2003':
                case '\x2004':
                case '\x2005':
                case '\x2006':
                case '\x2007':
                case '\x2008':
                case '\x2009':
                case '\x200A':
                case '\x200B':
                case '\x2028':
                case '\x2029':
                case '\x202F':
                case '\x2060':
                case '\x3000':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the passed character, except whitespace characters are replaced with special characters indicating which whitespace character they were in.
        /// <para>This is used in the viewer, so for example, the difference viewer user can clearly see where the space was and didn't accidentally miss it when it differed.</para>
        /// </summary>
        internal static char WhiteSpaceChar(char c)
        {
            // Several characters share '·', so the marker does not tell them apart. '\r' and '\n'
            // become the arrow glyphs '←' and '↓', so they stand apart from real letters in the
            // marked string.
            switch (c)
            {
                case '\x00A0':
                case '\x202F':
                    return '°';
                case '\t':
                    return '→';
                case ' ':
                case '\x2000':
                case '\x2001':
                case '\x2002':
                case '\x2003':
                case '\x2004':
                case '\x2005':
                case '\x2006':
                case '\x2007':
                case '\x2008':
                case '\x2009':
                case '\x200A':
                case '\x3000':
                    return '·';
                case '\x200B':
                    return '·';
                case '\x2028':
                    return '¶';
                case '\x2029':
                    return '§';
                case '\x2060':
                    return '-';
                case '\r':
                    return '←';
                case '\n':
                    return '↓';
                default:
                    return c;
            }
        }
    }
}
