/*
 * Converts SQL text into an RTF document whose tokens are coloured by the SQL lexer.
 * RtfStringFromSql lexes the text, gives each distinct token colour a colour-table index, and
 * escapes each token's text through RtfFromString. It then writes the font and colour tables and
 * appends the escaped body. RtfFromString can also bold and background-highlight a character
 * range, but the colouring path passes an offset of -1, so no highlight is emitted there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Text;
using ZalriLio.Shared.Controls.SQL;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    public static class SqlHighlighter
    {
        /// <summary>
        /// Escapes text for an RTF body in colour-table entry col. The length counter is checked
        /// before it is incremented, so the highlight opens just before the character at
        /// highlightOffset. The closing check runs after the increment but before the current
        /// character is appended.
        /// </summary>
        private static string RtfFromString(string text, int col, int highlightOffset, int highlightLength)
        {
            var result = new StringBuilder();
            // \fs20 sets a 10-point size, because RTF measures font size in half-points, and \cfN
            // selects colour-table entry N.
            result.AppendFormat(CultureInfo.InvariantCulture, "\\fs20 \\cf{0} ", col);
            var length = 0;
            foreach (var c in text)
            {
                if (length == highlightOffset)
                {
                    // Uses HighlightBackground's value, 7, as the colour-table index for the
                    // background, and switches bold on.
                    result.AppendFormat(CultureInfo.InvariantCulture, "\\fs20 \\highlight{0} \\cf{1}\\b ",
                        (int) HighlightColour.HighlightBackground, col);
                }

                length++;

                if (length == highlightOffset + highlightLength)
                {
                    // \highlight0 and \b0 switch background and bold off, and the token colour is
                    // restated.
                    result.AppendFormat(CultureInfo.InvariantCulture, "\\highlight0\\cf{0}\\b0 ", col);
                }

                switch (c)
                {
                    case '\r':
                        // No need to do anything with \r
                        break;

                    case '\n':
                        // Each newline becomes an RTF paragraph break. Because \r is dropped,
                        // "\r\n" yields a single break.
                        result.Append("\\par\n");
                        break;

                    case '}':
                    case '{':
                    case '\\':
                        // Braces and backslash are RTF control characters, so each is prefixed
                        // with a backslash.
                        result.Append($"\\{c}");
                        break;

                    default:
                        if (c >= 128)
                        {
                            if (c < 256)
                            {
                                // Characters 128 to 255 are written as \'hh with two lowercase hex
                                // digits, so 'é' (233) becomes \'e9.
                                result.AppendFormat(CultureInfo.InvariantCulture, "\\'{0:x2}", (int) c);
                            }
                            else
                            {
                                result.AppendFormat(CultureInfo.InvariantCulture, "\\u{0}?", (int) c);
                            }
                        }
                        else
                        {
                            result.Append(c);
                        }
                        break;
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Colours system window text in foreColour against white, with no disabled-state
        /// conversion.
        /// </summary>
        public static string RtfStringFromSql(string sql, Color foreColour)
        {
            return RtfStringFromSql(sql, foreColour, Color.White, true);
        }

        private static string RtfStringFromSql(string sql, Color foreColour, Color backColour, bool enabled)
        {
            var colors = new List<Color>();
            var text = new StringBuilder(sql.Length);

            using (var lexer = new SQLLexer.EnumerableColorLexer(sql).GetEnumerator())
            {
                while (lexer.MoveNext())
                {
                    var token = lexer.Current;

                    // IndexOf gives -1 for an unseen colour, so col is 0 and the colour is
                    // appended. Colours seen in the order Blue, Black, Blue get indices 1, 2 and
                    // 1.
                    var col = 1 + colors.IndexOf(token.Color);
                    if (col <= 0)
                    {
                        colors.Add(token.Color);
                        col = colors.Count;
                    }
                    text.Append(RtfFromString(token.Text, col, -1, 0));
                }
            }

            var slnText = new StringBuilder();
            // The \colortbl starts with an empty entry (the lone ;). That is why token indices
            // start at 1 and the loop below writes colors[i - 1] as entry i.
            slnText.Append(@"{\rtf\ansi{\fonttbl{\f0\fmodern Courier New}}");
            slnText.Append("{\\colortbl;");
            // When disabled, each colour goes through the disabled matrix and is overprinted on
            // backColour. The public overload passes enabled as true, so the conversion is null on
            // that path.
            var conversion = enabled ? null : ImageAttributeUtils.DisabledColourMatrix;
            for (var i = 1; i <= colors.Count; i++)
            {
                var color = colors[i - 1];
                // Tokens in the system window-text colour take the caller's foreground colour
                // instead.
                if (color == SystemColors.WindowText)
                {
                    color = foreColour;
                }
                // Known colours are rebuilt from their KnownColor value before R, G and B are
                // read.
                if (color.IsKnownColor)
                {
                    color = Color.FromKnownColor(color.ToKnownColor());
                }

                if (conversion != null)
                {
                    color = DrawingUtils.OverprintColour(backColour, DrawingUtils.TransformColour(conversion, color));
                }
                slnText.AppendFormat(CultureInfo.InvariantCulture, "\\red{0}\\green{1}\\blue{2};",
                    color.R, color.G, color.B);
            }
            slnText.Append("}");

            slnText.Append(text);
            slnText.Append("}");

            return slnText.ToString();
        }

        /// <summary>
        /// Values start at 1 and run in order, so HighlightBackground is 7. RtfFromString reads
        /// that value as a colour-table index.
        /// </summary>
        private enum HighlightColour
        {
            // ReSharper disable UnusedMember.Local
            // ReSharper disable InconsistentNaming
            Default = 1,
            Keyword,
            Identifier,
            Operator,
            String,
            SysFunc,
            HighlightBackground,
            Comment,
            Max
            // ReSharper restore InconsistentNaming
            // ReSharper restore UnusedMember.Local
        }
    }
}
