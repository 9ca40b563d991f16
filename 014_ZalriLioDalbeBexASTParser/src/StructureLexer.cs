using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using antlr;
using ZalriLio.DalbeBex.ASTParser.Factory;

namespace ZalriLio.DalbeBex.ASTParser
{
	/// <summary>
	/// Token types the lexer gives the pieces StructureFilter looks at; the others are the
	/// StructureParserTokenTypes codes of the keywords, literals and punctuation.
	/// </summary>
	public static class StructureLexerTokenTypes
	{
		public const int Eof = StructureParserTokenTypes.EOF;
		public const int Name = StructureParserTokenTypes.Identifier;
		public const int StatementSeparator = StructureParserTokenTypes.GO;
		public const int BatchSeparatorCount = StructureParserTokenTypes.Integer;
		public const int WsHorizontal = StructureParserTokenTypes.WS;
		public const int WsVertical = StructureParserTokenTypes.NEWLINE;
		public const int LineComment = StructureParserTokenTypes.SL_COMMENT;
		public const int Comment = StructureParserTokenTypes.ML_COMMENT;
		/// <summary>A backslash ending a line outside a string; the parser has no use for it.</summary>
		public const int Escape = StructureParserTokenTypes.LexerError;
	}

	/// <summary>
	/// The T-SQL lexer: cuts the text into keywords, names, variables, literals, punctuation,
	/// whitespace, line breaks and comments. Keywords are found case-insensitively in the keyword
	/// table made from the parser's token names; GO is left a name for StructureFilter to judge.
	/// </summary>
	public class StructureLexer : Scanner, ITokenStreamWithOptions
	{
		private static readonly Regex KeywordName = new Regex("^[A-Z][A-Z0-9_]*$", RegexOptions.Compiled);

		/// <summary>Token names that are punctuation or operators, not words.</summary>
		private static readonly HashSet<string> NotWords = new HashSet<string>
		{
			"GO", "SEMICOLON", "COMMA", "LPAREN", "RPAREN", "EQUALS", "COLON", "DOT", "STAR", "PLUS", "MINUS",
			"DIVIDE", "AMPERSAND", "VERTICALLINE", "CIRCUMFLEX", "TILDE", "LESSTHAN", "GREATERTHAN", "BANG",
			"RIGHTARROW", "LOJ", "ROJ", "COLCOL", "AT", "HASH", "NEWLINE", "WS", "SL_COMMENT", "ML_COMMENT",
			"EOF", "NULL_TREE_LOOKAHEAD"
		};

		private static readonly Hashtable s_Literals = BuildLiterals();

		private int m_LastSignificantType = StructureParserTokenTypes.EOF;

		public StructureLexer(TextReader reader)
			: base(new CharBuffer(reader))
		{
			literals = s_Literals;
			caseSensitiveLiterals = true;
			QuotedIdentifiers = true;
			AnsiNulls = true;
		}

		public bool AnsiNulls { get; set; }

		public bool QuotedIdentifiers { get; set; }

		/// <summary>The keywords, in lower case.</summary>
		public IEnumerable<string> Literals
		{
			get
			{
				foreach (DictionaryEntry entry in literals) yield return (string) entry.Key;
			}
		}

		private static Hashtable BuildLiterals()
		{
			// Keywords, punctuation and literals have the codes from GO on; the all-capital names
			// among them are the words.
			var table = new Hashtable();
			foreach (FieldInfo field in typeof(StructureParserTokenTypes).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				if (!field.IsLiteral || field.FieldType != typeof(int)) continue;
				int type = (int) field.GetRawConstantValue();
				if (type < StructureParserTokenTypes.GO || !KeywordName.IsMatch(field.Name) || NotWords.Contains(field.Name)) continue;
				table[field.Name.ToLowerInvariant()] = type;
			}
			return table;
		}

		public override IToken nextToken()
		{
			resetText();
			IToken token = makeToken(StructureParserTokenTypes.LexerError);
			int type = Lex();
			token.Type = type;
			token.setText(type == StructureParserTokenTypes.EOF ? null : getText());
			if (type != StructureLexerTokenTypes.WsHorizontal && type != StructureLexerTokenTypes.WsVertical &&
			    type != StructureLexerTokenTypes.LineComment && type != StructureLexerTokenTypes.Comment)
			{
				m_LastSignificantType = type;
			}
			return token;
		}

		private static bool IsIdentifierStart(char c)
		{
			return c == '_' || c == '#' || (c != EOF_CHAR && char.IsLetter(c));
		}

		private static bool IsIdentifierPart(char c)
		{
			return c == '_' || c == '#' || c == '@' || c == '$' || (c != EOF_CHAR && char.IsLetterOrDigit(c));
		}

		private static bool IsDigit(char c)
		{
			return c >= '0' && c <= '9';
		}

		private void ConsumeLineBreak()
		{
			if (LA(1) == '\r' && LA(2) == '\n') consume();
			consume();
			newline();
		}

		private int Lex()
		{
			char c = LA(1);
			if (c == EOF_CHAR) return StructureParserTokenTypes.EOF;

			if (c == '\r' || c == '\n')
			{
				ConsumeLineBreak();
				return StructureLexerTokenTypes.WsVertical;
			}
			if (c == ' ' || c == '\t' || c == '\f' || c == '\v' || (char.IsWhiteSpace(c) && c != '\r' && c != '\n'))
			{
				while (LA(1) != EOF_CHAR && LA(1) != '\r' && LA(1) != '\n' && char.IsWhiteSpace(LA(1))) consume();
				return StructureLexerTokenTypes.WsHorizontal;
			}
			if (c == '-' && LA(2) == '-')
			{
				while (LA(1) != EOF_CHAR && LA(1) != '\r' && LA(1) != '\n') consume();
				return StructureLexerTokenTypes.LineComment;
			}
			if (c == '/' && LA(2) == '*')
			{
				LexBlockComment();
				return StructureLexerTokenTypes.Comment;
			}
			if ((c == 'N' || c == 'n') && LA(2) == '\'')
			{
				consume();
				return LexString('\'', StructureParserTokenTypes.UnicodeStringLiteral);
			}
			if (c == '\'') return LexString('\'', StructureParserTokenTypes.ASCIIStringLiteral);
			if (c == '"')
			{
				return QuotedIdentifiers
					? LexString('"', StructureParserTokenTypes.Identifier)
					: LexString('"', StructureParserTokenTypes.ASCIIStringLiteral);
			}
			if (c == '[') return LexString(']', StructureParserTokenTypes.Identifier);
			if (c == '0' && (LA(2) == 'x' || LA(2) == 'X'))
			{
				consume();
				consume();
				// A backslash before a line break continues the literal on the next line.
				while (Uri.IsHexDigit(LA(1)) || (LA(1) == '\\' && (LA(2) == '\r' || LA(2) == '\n')))
					if (LA(1) == '\\') { consume(); if (LA(1) == '\r') consume(); if (LA(1) == '\n') consume(); }
					else consume();
				return StructureParserTokenTypes.HexLiteral;
			}
			if (IsDigit(c) || (c == '.' && IsDigit(LA(2)) && !FollowsOperand()))
				return LexNumber();
			if (c == '$' && (IsDigit(LA(2)) || LA(2) == '.' || LA(2) == '-' || LA(2) == '+'))
			{
				consume();
				if (LA(1) == '-' || LA(1) == '+') consume();
				LexNumber();
				return StructureParserTokenTypes.Money;
			}
			if (c == '@')
			{
				consume();
				if (!IsIdentifierPart(LA(1))) return StructureParserTokenTypes.AT;
				while (IsIdentifierPart(LA(1))) consume();
				return StructureParserTokenTypes.Variable;
			}
			if (IsIdentifierStart(c))
			{
				consume();
				if (c == '#' && !IsIdentifierPart(LA(1))) return StructureParserTokenTypes.HASH;
				while (IsIdentifierPart(LA(1))) consume();
				return testLiteralsTable(StructureParserTokenTypes.Identifier);
			}
			if (c == '\\' && (LA(2) == '\r' || LA(2) == '\n'))
			{
				consume();
				ConsumeLineBreak();
				return StructureLexerTokenTypes.Escape;
			}
			if (c == ':' && LA(2) == ':')
			{
				consume();
				consume();
				return StructureParserTokenTypes.COLCOL;
			}
			if (c == '-' && LA(2) == '>')
			{
				consume();
				consume();
				return StructureParserTokenTypes.RIGHTARROW;
			}

			consume();
			switch (c)
			{
				case ';': return StructureParserTokenTypes.SEMICOLON;
				case ',': return StructureParserTokenTypes.COMMA;
				case '(': return StructureParserTokenTypes.LPAREN;
				case ')': return StructureParserTokenTypes.RPAREN;
				case '=': return StructureParserTokenTypes.EQUALS;
				case ':': return StructureParserTokenTypes.COLON;
				case '.': return StructureParserTokenTypes.DOT;
				case '*': return StructureParserTokenTypes.STAR;
				case '+': return StructureParserTokenTypes.PLUS;
				case '-': return StructureParserTokenTypes.MINUS;
				case '/': return StructureParserTokenTypes.DIVIDE;
				case '%': return StructureParserTokenTypes.PERCENT;
				case '&': return StructureParserTokenTypes.AMPERSAND;
				case '|': return StructureParserTokenTypes.VERTICALLINE;
				case '^': return StructureParserTokenTypes.CIRCUMFLEX;
				case '~': return StructureParserTokenTypes.TILDE;
				case '<': return StructureParserTokenTypes.LESSTHAN;
				case '>': return StructureParserTokenTypes.GREATERTHAN;
				case '!': return StructureParserTokenTypes.BANG;
				default: return StructureParserTokenTypes.LexerError;
			}
		}

		/// <summary>True when the token before could end an operand, so a following ".5" is a dot and a number.</summary>
		private bool FollowsOperand()
		{
			return m_LastSignificantType == StructureParserTokenTypes.Identifier ||
			       m_LastSignificantType == StructureParserTokenTypes.RPAREN;
		}

		private int LexNumber()
		{
			int type = StructureParserTokenTypes.Integer;
			while (IsDigit(LA(1))) consume();
			if (LA(1) == '.')
			{
				type = StructureParserTokenTypes.Real;
				consume();
				while (IsDigit(LA(1))) consume();
			}
			if ((LA(1) == 'e' || LA(1) == 'E') &&
			    (IsDigit(LA(2)) || ((LA(2) == '+' || LA(2) == '-') && IsDigit(LA(3)))))
			{
				type = StructureParserTokenTypes.Real;
				consume();
				if (LA(1) == '+' || LA(1) == '-') consume();
				while (IsDigit(LA(1))) consume();
			}
			return type;
		}

		/// <summary>A delimited piece: the closing delimiter doubled stands for itself; may run over lines.</summary>
		private int LexString(char close, int type)
		{
			consume();
			while (true)
			{
				char c = LA(1);
				if (c == EOF_CHAR) return StructureParserTokenTypes.LexerError;
				if (c == close)
				{
					consume();
					if (LA(1) != close) return type;
					consume();
					continue;
				}
				if (c == '\r' || c == '\n')
				{
					ConsumeLineBreak();
					continue;
				}
				consume();
			}
		}

		/// <summary>/* ... */, which may nest and run over lines; unclosed, it runs to the end.</summary>
		private void LexBlockComment()
		{
			int depth = 0;
			while (LA(1) != EOF_CHAR)
			{
				if (LA(1) == '/' && LA(2) == '*')
				{
					consume();
					consume();
					depth++;
				}
				else if (LA(1) == '*' && LA(2) == '/')
				{
					consume();
					consume();
					if (--depth == 0) return;
				}
				else if (LA(1) == '\r' || LA(1) == '\n')
				{
					ConsumeLineBreak();
				}
				else
				{
					consume();
				}
			}
		}
	}
}
