/*
 * Helpers for counting newlines, stripping square brackets, and measuring the visible width and
 * end column of text.
 */
using System.Linq;
using Format.Engine.Formatting.Options;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Helpers
{
	internal static class StringHelpers
	{
		public static int NumberOfNewLines(this string text)
		{
			return text == null ? 0 : text.Count(x => x == '\n');
		}

		public static bool HasNewLines(this TSqlParserToken token)
		{
			if (token.Text == null) return false;
			// Token types that cannot contain newlines report none, even if their text holds '\n'.
			if (!token.CanContainNewLines()) return false;
			return token.Text.Contains("\n");
		}

		public static string StripSquareBrackets(this string text)
		{
			if (string.IsNullOrEmpty(text)) return string.Empty;
			if (text[0] == '[')
			{
				// Text starting with '[' loses its first and last characters, so '[Name]' gives
				// 'Name'.
				return text.Substring(1, text.Length - 2);
			}
			return text;
		}

		public static int TrueTextLength(this string text, int column, LayoutOptions layoutOptions, int fromIndex = 0)
		{
			if (string.IsNullOrEmpty(text))
			{
				return 0;
			}
			var length = 0;
			var tabSize = layoutOptions.GetEditorTabSize();
			for (var index = fromIndex; index < text.Length; index++)
			{
				var c = text[index];
				if (c == '\t')
				{
					// A tab advances to the next tab stop from the current column. With tab size
					// 4, column 2 and length 0, it adds 2.
					var adjustment = tabSize - (column + length) % tabSize;
					length += adjustment;
				}
				else
				{
					length++;
				}
			}
			return length;
		}

		public static int IndexOfLastLine(this string text)
		{
			// Returns the index just after the last '\n', or -1 when there is none.
			var index = text.LastIndexOf('\n');
			if (index >= 0)
			{
				return index + 1;
			}
			return -1;
		}

		public static int ColumnOfEndOfToken(this TSqlParserToken token)
		{
			if (token.HasNewLines())
			{
				// The column counts the characters after the last newline, so 'ab\ncde' gives 6 -
				// 2 - 1 = 3.
				return token.Text.Length - token.Text.LastIndexOf('\n') - 1;
			}
			return token.Text.Length;
		}
	}
}
