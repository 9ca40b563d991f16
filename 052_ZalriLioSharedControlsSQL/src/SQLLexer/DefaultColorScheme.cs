/*
 * Maps each WordType to the display color used for lexed SQL tokens; EnumerableColorLexer calls it
 * when it builds each ColoredToken.
 */
using System.Drawing;

namespace ZalriLio.Shared.Controls.SQL.SQLLexer
{
    public class DefaultColorScheme
    {        

        public static System.Drawing.Color GetFormattingColor(WordType wordType)
        {
            switch (wordType)
            {
                case WordType.Comment:
                    return System.Drawing.Color.Green;

                case WordType.Keyword:
                    return System.Drawing.Color.Blue;

                case WordType.String:
                    return System.Drawing.Color.OrangeRed;

                case WordType.Function:
                    return System.Drawing.Color.Magenta;

              // System views share their green with comments.
              case WordType.SystemView:
                    return Color.Green;

                case WordType.Operator:
                    return Color.Gray;
                case WordType.StoredProcedure:
                    return Color.DarkRed;
                // Plain, whitespace and end-of-stream tokens, and any value not listed, take
                // SystemColors.WindowText, which follows the system color setting rather than a
                // fixed color.
                case WordType.Normal:
                case WordType.EndOfStream:
                case WordType.WhiteSpace:
                default:
                    return System.Drawing.SystemColors.WindowText;
            }
        }
    }
}
