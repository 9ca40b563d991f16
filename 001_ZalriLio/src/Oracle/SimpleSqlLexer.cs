using System.Linq;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle
{
	public struct ScriptPosition
	{
		public int Line { get; }
		public int Column { get; }
		public int Offset { get; }
		public ScriptPosition(int line, int column, int offset)
		{
			Line = line;
			Column = column;
			Offset = offset;
		}
		public override string ToString()
		{
			// Only line and column are shown; the offset is left out of the text form.
			return string.Format("({0},{1})", Line, Column);
		}
	}

	public class SimpleSqlLexer : SqlLexer<ScriptPosition>
	{
		public SimpleSqlLexer(string sql, SqlLexerOptions options = SqlLexerOptions.Default)
			: base(new LexBuffer(sql.GetEnumerator()), options)
		{
		}

		public SimpleSqlLexer(System.Collections.Generic.IEnumerator<char> chars, SqlLexerOptions options = SqlLexerOptions.Default)
			: base(new LexBuffer(chars), options)
		{
		}

		public Token<ScriptPosition> Peek()
		{
			return Peek(0);
		}

		/// <summary>
		/// Skips to tokenType and moves once past it
		/// </summary>
		/// <returns>true if found, false if not.</returns>
		public bool SkipBeyond(SqlTokenType tokenType)
		{
			if (SkipTo(tokenType))
			{
				// The return value of MoveNext is ignored, so true is returned even when the
				// matched token was the last one.
				MoveNext();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Skips to specified token type
		/// </summary>
		/// <returns>true if found, false if not.</returns>
		public bool SkipTo(SqlTokenType tokenType)
		{
			return SkipToOneOf(tokenType);
		}

		/// <summary>
		/// Skips to specified token types
		/// </summary>
		/// <returns>true if found, false if not.</returns>
		public bool SkipToOneOf(params SqlTokenType[] tokenTypes)
		{
			// Scanning starts at the current token, so if it already matches the lexer does not
			// move.
			while (!tokenTypes.Contains(Current.Type) && MoveNext()) { }
			// The type is checked again because the loop also ends when input runs out; then the
			// last token decides the result.
			return tokenTypes.Contains(Current.Type);
		}

		/// <summary>
		/// Skips over specified token types
		/// </summary>
		/// <returns>true if the specified tokens were found, false if not.</returns>
		public bool SkipOver(params SqlTokenType[] tokenTypes)
		{
			// Tokens are consumed while they match, so on a mismatch the lexer stays past the
			// tokens that did match.
			foreach (var type in tokenTypes)
			{
				if (Current.Type != type)
					return false;
				MoveNext();
			}
			return true;
		}

		/// <summary>
		/// Replaces some tokens in a string based on a user-provided delegate
		/// </summary>
		/// <param name="original">String that needeed transformation</param>
		/// <param name="replaceWithOrNull">A method/lambda that is invoked on a given token. Return value is the replacement text or null</param>
		/// <returns>Modified Sql string</returns>
		public static string LexerReplace(string original, System.Func<Token<ScriptPosition>, string> replaceWithOrNull)
		{
			try
			{
				var lexer = new SimpleSqlLexer(original, SqlLexerOptions.Default);

				var output = new System.Text.StringBuilder();
				
				// end of last token that was replaced or copied
				int endOfLastToken = 0;
				// Tokens the delegate leaves as null are not copied here; their text is copied
				// later along with the gap before the next replaced token or in the final tail.
				while (lexer.MoveNext())
				{
					var current = lexer.Current;
					// invoke delegate on current token to see if we should replace it
					var replaceWith = replaceWithOrNull(current);
					
					// since delegate returned something it does need replacement
					if (replaceWith != null)
					{
						// copy all remaining bits of sql between last copy and now except this token
						output.Append(original.Substring(endOfLastToken, current.Start.Offset - endOfLastToken));
						// add end result replacement onto output
						output.Append(replaceWith);
						// mark where we ended copy of the original so we start again after this token
						endOfLastToken = current.End.Offset + 1; //+1 because End offset is that of the last letter in the token.
					}
				}
				
				// Now copy anything remaining that was old text not yet copied
				if (endOfLastToken < original.Length)
					output.Append(original.Substring(endOfLastToken));

				return output.ToString();
			}
			catch
			{
				// Any exception from lexing, the delegate or substring arithmetic returns the
				// whole input unchanged, so no partial replacement is ever returned.
				return original; // fallback to returning the original against adding support for new constructs that we are unaware of.
			}
		}
	}

	internal static class SqlLexer
	{
		/// <summary>
		/// Each operator at an index matches the token type at the same index in KeywordsTypes, so
		/// both arrays must keep the same order and length.
		/// </summary>
		internal static readonly string[] Keywords = { "||", "!=", "<<", "<=", "=>", ">=" };
		internal static readonly SqlTokenType[] KeywordsTypes =
			{
				SqlTokenType.CONCAT,
				SqlTokenType.NEQ,
				SqlTokenType.SHL,
				SqlTokenType.LTEQ,
				SqlTokenType.ASSOCATION,
				SqlTokenType.GTEQ
			};
	}
}
