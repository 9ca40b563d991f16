/*
 * Turns characters from an ILexBuffer into SQL tokens on demand, each with a type, start and end
 * positions and, for literals, identifiers and numbers, its text. Lex reads one token and leaves
 * the buffer on that token's last character, so each call starts with MoveNext. NextToken can drop
 * trailing semicolons, and a queue in front of it lets Peek look ahead without losing tokens for
 * MoveNext. Options decide whether whitespace and comments become tokens and whether unmatched
 * characters throw or become UNKNOWN tokens.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle
{
	public struct Token<TScriptPosition>
	{
		public SqlTokenType Type { get; }
		public TScriptPosition Start { get; }
		public TScriptPosition End { get; }
		public string Text { get; }

		public Token(SqlTokenType type, TScriptPosition start, TScriptPosition end, string text)
		{
			Type = type;
			Start = start;
			End = end;
			Text = text;
		}
	}

	public class SqlLexer<TScriptPosition> : IEnumerator<Token<TScriptPosition>>
	{
		public Token<TScriptPosition> Current { get; private set; }

		object System.Collections.IEnumerator.Current
		{
			get { return Current; }
		}

		/// <summary>
		/// Tokens already lexed by Peek but not yet handed out by MoveNext; index 0 is the token
		/// after Current.
		/// </summary>
		readonly PeekableQueue<Token<TScriptPosition>> m_Tokens = new PeekableQueue<Token<TScriptPosition>>();
		readonly ILexBuffer<TScriptPosition> m_LexBuffer;
		readonly SqlLexerOptions m_Options;
		TScriptPosition m_TokenStart;

		public SqlLexer(ILexBuffer<TScriptPosition> lexBuffer, SqlLexerOptions options)
		{
			m_LexBuffer = lexBuffer;
			m_Options = options;
			// Until the first MoveNext, Current is a BOF token, and m_TokenStart still holds its
			// default value.
			Current = GetToken(SqlTokenType.BOF);
		}

		public Token<TScriptPosition> Peek(int lookAhead)
		{
			// Lexes only as many tokens as index lookAhead needs: Peek(0) is what the next
			// MoveNext returns, and Peek(1) is the token after it.
			while (m_Tokens.Count <= lookAhead)
				m_Tokens.Enqueue(NextToken());

			return m_Tokens.Peek(lookAhead);
		}

		public bool MoveNext()
		{
			Current = m_Tokens.Count > 0 ? m_Tokens.Dequeue() : NextToken();
			// Current is still set to the EOF token when this returns false.
			return Current.Type != SqlTokenType.EOF;
		}

		readonly Queue<Token<TScriptPosition>> m_Pending = new Queue<Token<TScriptPosition>>();

		/// <summary>
		/// The next token; with RemoveTrailingSemiColons, semicolons followed only by whitespace,
		/// comments or more semicolons up to the end of the input are left out.
		/// </summary>
		Token<TScriptPosition> NextToken()
		{
			if (m_Pending.Count > 0)
				return m_Pending.Dequeue();
			var token = Lex();
			if ((m_Options & SqlLexerOptions.RemoveTrailingSemiColons) == 0 || token.Type != SqlTokenType.SEMICOLON)
				return token;
			// With whitespace and comment tokens on, "x; -- c" grows this list to SEMICOLON,
			// WHITE_SPACE, COMMENT, EOF. The last entry is EOF, so the semicolon is dropped and
			// the other three are queued. For "x; y" the run ends at the identifier, so every
			// token is kept, including that identifier.
			var following = new List<Token<TScriptPosition>> { token };
			do
				following.Add(Lex());
			while (following[following.Count - 1].Type == SqlTokenType.SEMICOLON || following[following.Count - 1].Type == SqlTokenType.WHITE_SPACE || following[following.Count - 1].Type == SqlTokenType.COMMENT);
			if (following[following.Count - 1].Type == SqlTokenType.EOF)
				following.RemoveAll(t => t.Type == SqlTokenType.SEMICOLON);
			foreach (var t in following)
				m_Pending.Enqueue(t);
			return m_Pending.Dequeue();
		}

		Token<TScriptPosition> Lex()
		{
			SqlTokenType result;

			// Whitespace and comments are consumed here, and unless
			// IncludeWhitespaceAndCommentTokens is set the loop goes on without producing a token
			// for them.
			while (true)
			{
				if (!m_LexBuffer.MoveNext())
					return GetToken(SqlTokenType.EOF);

				m_TokenStart = m_LexBuffer.CurrentPosition;

				if (char.IsWhiteSpace(m_LexBuffer.Current))
				{
					result = SqlTokenType.WHITE_SPACE;

					while (true)
					{
						if (!char.IsWhiteSpace(m_LexBuffer.Peek(0)))
							break;

						if (!m_LexBuffer.MoveNext())
							break;
					}
				}
				else if (m_LexBuffer.Current == '-' && m_LexBuffer.Peek(0) == '-')
				{
					result = SqlTokenType.COMMENT;

					while (true)
					{
						// Stops once LexBuffer.IsNewLine accepts the current and next characters,
						// or when input runs out.
						if (LexBuffer.IsNewLine(m_LexBuffer.Current, m_LexBuffer.Peek(0)))
							break;

						if (!m_LexBuffer.MoveNext())
							break;
					}
				}
				else if (m_LexBuffer.Current == '/' && m_LexBuffer.Peek(0) == '*')
				{
					m_LexBuffer.MoveNext();
					result = SqlTokenType.COMMENT;

					while (m_LexBuffer.MoveNext() && (m_LexBuffer.Current != '*' || m_LexBuffer.Peek(0) != '/'))
					{
					}

					// Moves onto the closing '/' so the comment ends on its last character. The
					// move is skipped when Current holds the zero character.
					if (m_LexBuffer.Current != 0)
						m_LexBuffer.MoveNext();
				}
				else
					break;

				if ((m_Options & SqlLexerOptions.IncludeWhitespaceAndCommentTokens) != 0)
					return GetToken(result);
			}

			// An N or U prefix sends N'abc' to LexStringLiteral and Nq'[abc]' to
			// LexQuotedStringLiteral. Otherwise the letter falls through to the word path.
			if (m_LexBuffer.Current == 'n' || m_LexBuffer.Current == 'N' || m_LexBuffer.Current == 'u' || m_LexBuffer.Current == 'U')
			{
				if (m_LexBuffer.Peek(0) == '\'')
					return LexStringLiteral();
				if ((m_LexBuffer.Peek(0) == 'q' || m_LexBuffer.Peek(0) == 'Q') && m_LexBuffer.Peek(1) == '\'')
					return LexQuotedStringLiteral();
			}

			if ((m_LexBuffer.Current == 'q' || m_LexBuffer.Current == 'Q') && m_LexBuffer.Peek(0) == '\'')
				return LexQuotedStringLiteral();

			if (m_LexBuffer.Current == '\'')
				return LexStringLiteral();

			if (m_LexBuffer.Current == '"')
				return LexQuotedIdentifier();

			// A sign directly before a digit, or before '.' and a digit, starts a number. "-5"
			// becomes one INT token with text "-5", and "+.5" becomes a NUM token.
			if ((m_LexBuffer.Current == '-' || m_LexBuffer.Current == '+')
				&& (char.IsDigit(m_LexBuffer.Peek(0)) || (m_LexBuffer.Peek(0) == '.' && char.IsDigit(m_LexBuffer.Peek(1)))))
				return LexNumber();

			if (char.IsDigit(m_LexBuffer.Current) || (m_LexBuffer.Current == '.' && char.IsDigit(m_LexBuffer.Peek(0))))
				return LexNumber();

			if (SqlKeywords.TryGetValue(m_LexBuffer.Current, out result))
				return GetToken(result);

			if (char.IsLetter(m_LexBuffer.Current))
				return LexWord();

			// Check all custom tokens, getting the first that matches
			for (int i = 0; i < SqlLexer.Keywords.Length; i++)
			{
				// Only entries starting with Current are compared, and the first full match in
				// array order wins.
				if(m_LexBuffer.Current != SqlLexer.Keywords[i][0])
					continue;

				bool match = true;
				for (int j = 1; j < SqlLexer.Keywords[i].Length; j++)
				{
					if (m_LexBuffer.Peek(j - 1) == SqlLexer.Keywords[i][j])
						continue;
					match = false;
					break;
				}

				if (!match)
					continue;

				// The current character already holds the first keyword character. Moving Length - 1
				// times leaves the buffer on the last keyword character, the same as for
				// single-character tokens.
				for (int j = 1; j < SqlLexer.Keywords[i].Length; j++)
					m_LexBuffer.MoveNext();

				return GetToken(SqlLexer.KeywordsTypes[i]);
			}

			return Error("Error trying to parse string, unmatched character");
		}

		Token<TScriptPosition> Error(string message)
		{
			// With SkipUnknownStrings the single character becomes an UNKNOWN token and lexing
			// resumes after it.
			if ((m_Options & SqlLexerOptions.SkipUnknownStrings) != 0)
				return GetToken(SqlTokenType.UNKNOWN);

			throw new ArgumentException(message + " at position: " + m_LexBuffer.CurrentPosition);
		}

		Token<TScriptPosition> LexNumber()
		{
			var sb = new StringBuilder();

			while (true)
			{
				sb.Append(m_LexBuffer.Current);

				// Takes any run of digits, signs, '.' and lowercase 'e', 'f' or 'd', so "1e-5",
				// "2.5f" and "3d" are each one token. An uppercase 'E' ends the number.
				if (!char.IsDigit(m_LexBuffer.Peek(0)) && m_LexBuffer.Peek(0) != '+' && m_LexBuffer.Peek(0) != '-' &&
					 m_LexBuffer.Peek(0) != '.' && m_LexBuffer.Peek(0) != 'e' && m_LexBuffer.Peek(0) != 'f' &&
					 m_LexBuffer.Peek(0) != 'd')
					break;

				if (!m_LexBuffer.MoveNext())
					break;
			}

			var str = sb.ToString();
			// The result is INT only when nothing after the first character is a sign, '.', 'e',
			// 'f' or 'd', and the first character is a digit or sign. "42" and "-7" are INT, while
			// "4.2", ".5" and "1e3" are NUM.
			if (str.Length >= 1 && str.IndexOfAny(new[] { '+', '-', '.', 'e', 'f', 'd' }, 1) < 0)
				if (char.IsDigit(str[0]) || str[0] == '+' || str[0] == '-')
					return GetToken(SqlTokenType.INT, sb.ToString());

			return GetToken(SqlTokenType.NUM, sb.ToString());
		}

		Token<TScriptPosition> LexWord()
		{
			var sb = new StringBuilder();

			do
			{
				// Words are upper-cased as read, so keywords match in any case and unquoted
				// identifiers come out upper case: emp_no gives IDENTIFIER "EMP_NO".
				sb.Append(char.ToUpperInvariant(m_LexBuffer.Current));
			} while (IsWordChar(m_LexBuffer.Peek(0)) && m_LexBuffer.MoveNext());

			SqlTokenType result;
			var value = sb.ToString();
			if (SqlKeywords.TryGetValue(value, out result))
				return GetToken(result);

			return GetToken(SqlTokenType.IDENTIFIER, value);
		}

		Token<TScriptPosition> LexStringLiteral()
		{
			if (m_LexBuffer.Current == 'n' || m_LexBuffer.Current == 'N' || m_LexBuffer.Current == 'u' || m_LexBuffer.Current == 'U')
				m_LexBuffer.MoveNext();

			var sb = new StringBuilder();
			// Runs while Current is not a quote or is the first of a doubled quote, so 'it''s'
			// yields it's. The loop ends on the closing quote, or at end of input with whatever
			// was read.
			while (m_LexBuffer.MoveNext() && (m_LexBuffer.Current != '\'' || m_LexBuffer.Peek(0) == '\''))
			{
				if (m_LexBuffer.Current == '\'' && m_LexBuffer.Peek(0) == '\'')
				{
					sb.Append('\'');
					m_LexBuffer.MoveNext();
				}
				else
					sb.Append(m_LexBuffer.Current);
			}
			return GetToken(SqlTokenType.STRING, sb.ToString());
		}

		Token<TScriptPosition> LexQuotedStringLiteral()
		{
			if (m_LexBuffer.Current == 'n' || m_LexBuffer.Current == 'N' || m_LexBuffer.Current == 'u' || m_LexBuffer.Current == 'U')
				m_LexBuffer.MoveNext();

			m_LexBuffer.MoveNext();
			m_LexBuffer.MoveNext();

			var end = GetEndingChar(m_LexBuffer.Current);

			var sb = new StringBuilder();
			// Ends only at the closing delimiter followed by a quote, so q'[a]b]' yields a]b. The
			// MoveNext after the loop lands on that final quote.
			while (m_LexBuffer.MoveNext() && (m_LexBuffer.Current != end || m_LexBuffer.Peek(0) != '\''))
			{
				sb.Append(m_LexBuffer.Current);
			}
			m_LexBuffer.MoveNext();

			return GetToken(SqlTokenType.STRING, sb.ToString());
		}

		static char GetEndingChar(char current)
		{
			switch (current)
			{
			case '[': return ']';
			case '{': return '}';
			case '(': return ')';
			case '<': return '>';
			default: return current;
			}
		}

		Token<TScriptPosition> LexQuotedIdentifier()
		{
			var sb = new StringBuilder();
			// The text keeps its case, unlike LexWord, and ends at the first closing '"'.
			while (m_LexBuffer.MoveNext() && m_LexBuffer.Current != '\"')
			{
				sb.Append(m_LexBuffer.Current);
			}

			return GetToken(SqlTokenType.IDENTIFIER, sb.ToString());
		}

		static bool IsWordChar(char currentChar)
		{
			return char.IsLetterOrDigit(currentChar) || currentChar == '_' || currentChar == '$' || currentChar == '#';
		}

		Token<TScriptPosition> GetToken(SqlTokenType type, string text = null)
		{
			// The end position is the buffer's current spot, which every lex path leaves on the
			// token's last character.
			return new Token<TScriptPosition>(type, m_TokenStart, m_LexBuffer.CurrentPosition, text);
		}

		void System.Collections.IEnumerator.Reset()
		{
			throw new NotSupportedException();
		}

		public void Dispose()
		{
			m_LexBuffer.Dispose();
		}
	}
}
