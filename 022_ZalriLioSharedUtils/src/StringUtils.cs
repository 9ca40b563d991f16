using System;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.Shared.Utils
{
    /// <summary>
    /// Text helpers for console output.
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// Word-wraps text so that no line is wider than columns, with every line indented by
        /// indent spaces. Runs of white space, line breaks included, become one space; a word
        /// longer than the room on a line stands on a line of its own. Lines are joined with
        /// Environment.NewLine and the result has no line break at its end.
        /// </summary>
        public static string FormatFixedWidth(string text, int columns, int indent)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            string prefix = new string(' ', indent);
            int width = Math.Max(1, columns - indent - 1);
            StringBuilder result = new StringBuilder();
            StringBuilder line = new StringBuilder();

            foreach (string word in text.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (line.Length > 0 && line.Length + 1 + word.Length > width)
                {
                    AppendLine(result, prefix, line);
                    line.Length = 0;
                }
                if (line.Length > 0)
                    line.Append(' ');
                line.Append(word);
            }
            if (line.Length > 0)
                AppendLine(result, prefix, line);

            return result.ToString();
        }

        public static string FormatFixedWidth(string text, int columns)
        {
            return FormatFixedWidth(text, columns, 0);
        }

        private static void AppendLine(StringBuilder result, string prefix, StringBuilder line)
        {
            if (result.Length > 0)
                result.Append(Environment.NewLine);
            result.Append(prefix).Append(line.ToString());
        }

        /// <summary>
        /// Joins the items with the separator, each item preceded by prefix.
        /// </summary>
        public static string GetDisplayableList(IEnumerable<string> items, string prefix, string separator)
        {
            StringBuilder result = new StringBuilder();
            foreach (string item in items)
            {
                if (result.Length > 0)
                    result.Append(separator);
                result.Append(prefix).Append(item);
            }
            return result.ToString();
        }

        public static string GetDisplayableList(IEnumerable<string> items, string separator)
        {
            return GetDisplayableList(items, string.Empty, separator);
        }
    }
}
