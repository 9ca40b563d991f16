/*
 * Splits SQL text from an IFormattableCharSource into coloring tokens in one forward pass. Lex
 * looks at the current and next character to choose a token kind. It then calls a helper that
 * advances the source to the token's last character, and passes the kind to FoundNextToken; the
 * next MoveNext starts the following token. Words are classified through
 * FormattingUtils.GetFormattingType, using one StringBuilder that is reused for every word.
 */
using System.Text;
using ZalriLio.Compare.CommonUI.Interfaces.LexerService;
using ZalriLio.Shared.Controls.SQL.SQLLexer;

namespace ZalriLio.SqlServer.SharedGUI.Lexer
{
	internal static class ColoringLexer
	{
		public static void Lex(IFormattableCharSource charSource)
		{
			var buffer = new StringBuilder();

			while (charSource.MoveNext())
			{
				var c1 = charSource.Current;
				var c2 = charSource.Next;

				// Space, tab, LF and CR: the whole run, line breaks included, becomes a single
				// Whitespace token.
				if (c1 == 32 || c1 == 9 || c1 == 10 || c1 == 13)
				{
					SkipWhitespace(charSource);
					charSource.FoundNextToken(FormattingType.Whitespace);
				}
				else if (c1 >= 64 && c1 <= 90 || c1 >= 97 && c1 <= 122 || c1 >= 48 && c1 <= 57 || c1 == 95 || c1 == 46)
				{
					GetWord(charSource, buffer);
					charSource.FoundNextToken(FormattingUtils.GetFormattingType(buffer.ToString()));
				}
				else if (c1 == 47 && c2 == 42)
				{
					charSource.MoveNext();
					SkipMultiLineComment(charSource);
					charSource.FoundNextToken(FormattingType.Comment);
				}
				else if (c1 == 45 && c2 == 45)
				{
					charSource.MoveNext();
					SkipSingleLineComment(charSource);
					charSource.FoundNextToken(FormattingType.Comment);
				}
				else if (c1 == 39)
				{
					SkipSingleQuoteString(charSource);
					charSource.FoundNextToken(FormattingType.String);
				}
				else if (c1 == 91)
				{
					SkipBracket(charSource);
					charSource.FoundNextToken(FormattingType.Other);
				}
				else if (c1 == 34)
				{
					SkipDoubleQuoteString(charSource);
					charSource.FoundNextToken(FormattingType.String);
				}
				else
				{
					charSource.FoundNextToken(FormattingType.Other);
				}
			}
		}

		/// <summary>
		/// Stops when Next is not a word character, leaving the source on the word's last character
		/// so the next MoveNext in Lex starts a new token. The accepted set matches Lex's test: '@'
		/// through 'Z', 'a' to 'z', digits, '_' and '.', so "dbo.Table1" is one word.
		/// </summary>
		private static void GetWord(IFormattableCharSource charSource, StringBuilder word)
		{
			word.Length = 0;
			do
			{
				word.Append(charSource.Current);
				if (charSource.Next < '@' || charSource.Next > 'Z')
					if (charSource.Next < 'a' || charSource.Next > 'z')
						if (charSource.Next < '0' || charSource.Next > '9')
							if (charSource.Next != '_' && charSource.Next != 46) break;
			} while (charSource.MoveNext());
		}

		private static void SkipWhitespace(IFormattableCharSource charSource)
		{
			do
			{
				var c = charSource.Next;
				if (c != 32 && c != 10 && c != 13 && c != 9)
					break;
			} while (charSource.MoveNext());
		}

		private static void SkipDoubleQuoteString(IFormattableCharSource charSource)
		{
			// A doubled quote is an escaped quote: the extra MoveNext skips its second half, so
			// "a""b" ends only at the final quote.
			while (charSource.MoveNext())
				if (charSource.Current == 34)
				{
					if (charSource.Next != 34)
						break;
					charSource.MoveNext();
				}
		}

		/// <summary>
		/// The same doubling rule applies here: 'it''s' ends at the last quote, not after "it".
		/// </summary>
		private static void SkipSingleQuoteString(IFormattableCharSource charSource)
		{
			while (charSource.MoveNext())
				if (charSource.Current == 39)
				{
					if (charSource.Next != 39)
						break;
					charSource.MoveNext();
				}
		}

		private static void SkipMultiLineComment(IFormattableCharSource charSource)
		{
			var depth = 1;
			while (charSource.MoveNext())
			{
				if (charSource.Current == 42 && charSource.Next == 47) --depth;
				if (charSource.Current == 47 && charSource.Next == 42) ++depth;
				if (depth <= 0)
				{
					charSource.MoveNext();
					break;
				}
			}
		}

		private static void SkipSingleLineComment(IFormattableCharSource charSource)
		{
			while (charSource.MoveNext())
			{
				// Ends on LF, or on a CR not followed by LF; for CRLF the loop goes on to the LF,
				// so both break characters stay inside the comment.
				if (charSource.Current == 10)
					break;
				if (charSource.Current == 13 && charSource.Next != 10)
				{
					break;
				}
			}
		}

		private static void SkipBracket(IFormattableCharSource charSource)
		{
			while (charSource.MoveNext())
				if (charSource.Current == 93)
				{
					// "]]" inside brackets is taken as a literal ']' and does not end the token.
					if (charSource.Next != 93)
						break;
					charSource.MoveNext();
				}
		}
	}
}
