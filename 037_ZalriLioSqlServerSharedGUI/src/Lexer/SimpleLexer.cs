/*
 * Turns lines of SQL into per-line lists of SqlToken (column, length, formatting type) for syntax
 * coloring. LexerNext classifies the token at WordBuilder.Current, sets FormattingType, advances
 * WordBuilder to the token's end and calls NewWord. WordBuilder then calls back OnNewWord with the
 * buffered text, and OnNewLine at each line end. FormattingType and m_IsWord carry state between
 * LexerNext and these callbacks. A comment or string spanning lines is flushed at each line end,
 * so each line gets its own token of the same type.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Compare.CommonUI.Interfaces.LexerService;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Lexer
{
	/// <summary>
	/// Provides a rudimentary basic lexer that only parses language tokens at a high level.
	/// It should be sufficient for syntactic coloring.
	/// </summary>
	internal class SimpleLexer
	{
		/// <summary>
		/// One entry per input line, each added by OnNewLine as a copy of m_CurrentLine.
		/// </summary>
		private readonly List<IIndexable<SqlToken>> m_Result = new List<IIndexable<SqlToken>>();
		private readonly List<SqlToken> m_CurrentLine = new List<SqlToken>();
		private readonly WordBuilder m_WordBuilder;
		/// <summary>
		/// Set by LexerNext for word tokens; the type is then looked up from the word text in
		/// OnNewWord, the only place that text is available.
		/// </summary>
		private bool m_IsWord;

		private SimpleLexer(IIndexable<string> lines)
		{
			m_WordBuilder = new WordBuilder(lines, OnNewLine, OnNewWord);
		}

		private FormattingType FormattingType { get; set; }

		public static SimpleLexer FromString(params string[] input)
		{
			var lines = input.ToList().Wrap();
			return new SimpleLexer(lines);
		}

		public static IIndexable<IIndexable<SqlToken>> GetTokens(IIndexable<string> text)
		{
			return new SimpleLexer(text).GetTokens();
		}

		public IIndexable<IIndexable<SqlToken>> GetTokens()
		{
			Lex();
			return new IndexableList<IIndexable<SqlToken>>(m_Result);
		}

		private static bool IsWordChar(char c)
		{
			return c >= 64 && c <= 90 || c >= 97 && c <= 122 || c >= 48 && c <= 57 || c == 95 || c == 46;
		}

		/// <summary>
		/// For a word, FormattingType is replaced by the looked-up type and keeps that value until
		/// LexerNext sets it again. Column and length give the token's span in its line; for
		/// example, "SELECT a" gives (0,6), (6,1) and (7,1).
		/// </summary>
		private void OnNewWord(string word, int lineNumber, int column)
		{
			if (m_IsWord)
			{
				FormattingType = FormattingUtils.GetFormattingType(word);
				m_IsWord = false;
			}

			m_CurrentLine.Add(new SqlToken(column, word.Length, FormattingType));
		}

		private void OnNewLine()
		{
			// Copied because m_CurrentLine is cleared and reused for the next line.
			m_Result.Add(new IndexableList<SqlToken>(m_CurrentLine.ToList()));
			m_CurrentLine.Clear();
		}

		private bool LexerNext()
		{
			if (!m_WordBuilder.MoveNext())
				return false;

			if (char.IsWhiteSpace(m_WordBuilder.Current))
			{
				FormattingType = FormattingType.Whitespace;
				// Next is '\0' past the line end, so whitespace and word runs stop there and never
				// span lines.
				m_WordBuilder.SkipUntil(() => !char.IsWhiteSpace(m_WordBuilder.Next));
			}
			else if (IsWordChar(m_WordBuilder.Current))
			{
				m_IsWord = true;
				m_WordBuilder.SkipUntil(() => !IsWordChar(m_WordBuilder.Next));
			}
			else if (m_WordBuilder.Current == '/' && m_WordBuilder.Next == '*')
			{
				FormattingType = FormattingType.Comment;
				SkipMultiLineComment();
			}
			else if (m_WordBuilder.Current == '-' && m_WordBuilder.Next == '-')
			{
				FormattingType = FormattingType.Comment;
				m_WordBuilder.SkipToEndOfLine();
			}
			else if (m_WordBuilder.Current == '\'')
			{
				FormattingType = FormattingType.String;
				SkipSingleQuoteString();
			}
			else if (m_WordBuilder.Current == '[')
			{
				FormattingType = FormattingType.Other;
				SkipBracket();
			}
			else if (m_WordBuilder.Current == '"')
			{
				FormattingType = FormattingType.String;
				SkipDoubleQuoteString();
			}
			else
			{
				FormattingType = FormattingType.Other;
			}


			m_WordBuilder.NewWord();
			return true;
		}

		private void Lex()
		{
			while (LexerNext()) ;
		}

		private void SkipDoubleQuoteString()
		{
			while (m_WordBuilder.MoveNext())
				if (m_WordBuilder.Current == 34)
				{
					if (m_WordBuilder.Next != 34)
						break;
					m_WordBuilder.MoveNext();
				}
		}

		private void SkipSingleQuoteString()
		{
			while (m_WordBuilder.MoveNext())
				if (m_WordBuilder.Current == 39)
				{
					if (m_WordBuilder.Next != 39)
						break;
					m_WordBuilder.MoveNext();
				}
		}

		private void SkipMultiLineComment()
		{
			var level = 1;
			m_WordBuilder.MoveNext();
			while (m_WordBuilder.MoveNext())
			{
				if (m_WordBuilder.Current == '*' && m_WordBuilder.Next == '/') --level;
				if (m_WordBuilder.Current == '/' && m_WordBuilder.Next == '*') ++level;
				if (level <= 0)
				{
					m_WordBuilder.MoveNext();
					break;
				}
			}
		}

		private void SkipBracket()
		{
			// Ends at the first ']'; everything up to it, line ends included, is Other, one token
			// per line.
			while (m_WordBuilder.MoveNext())
				if (m_WordBuilder.Current == ']')
					break;
		}
	}
}
