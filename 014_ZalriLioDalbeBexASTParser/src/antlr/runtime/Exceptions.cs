// Stands in for the antlr 2 runtime's recognition and token-stream exceptions, which the shipped
// source uses but does not hold; written from what the generated parser and lexer call.
using System;
using System.Text;
using antlr.collections;
using antlr.collections.impl;

namespace antlr
{
	/// <summary>
	/// Base of the parser's recognition errors, holding where input went wrong; -1 in line or
	/// column stands for an unknown position, which FileLineFormatter leaves out of the text.
	/// </summary>
	[Serializable]
	public class RecognitionException : ANTLRException
	{
		public string fileName;
		public int line;
		public int column;

		/// <summary>
		/// Both string-only constructors set line and column to -1, because an int field would
		/// otherwise default to 0 and be printed as a real position.
		/// </summary>
		public RecognitionException() : base("parsing error") { line = -1; column = -1; }
		public RecognitionException(string s) : base(s) { line = -1; column = -1; }
		public RecognitionException(string s, string fileName, int line, int column) : base(s)
		{
			this.fileName = fileName;
			this.line = line;
			this.column = column;
		}

		public virtual string getFilename() { return fileName; }
		public virtual int getLine() { return line; }
		public virtual int getColumn() { return column; }

		/// <summary>
		/// Puts the position prefix in front of Message, so subclasses that override Message get
		/// the same prefix in ToString.
		/// </summary>
		public override string ToString()
		{
			return FileLineFormatter(fileName, line, column) + Message;
		}

		internal static string FileLineFormatter(string fileName, int line, int column)
		{
			var sb = new StringBuilder();
			if (fileName != null) sb.Append(fileName).Append(':');
			if (line != -1)
			{
				if (fileName == null) sb.Append("line ");
				sb.Append(line);
				if (column != -1) sb.Append(':').Append(column);
				sb.Append(':');
			}
			sb.Append(' ');
			return sb.ToString();
		}
	}

	[Serializable]
	public class NoViableAltException : RecognitionException
	{
		public IToken token;
		public AST node;

		/// <summary>
		/// A tree-walker failure has no source position, so it uses "&lt;AST&gt;" as the file and
		/// -1 for both line and column.
		/// </summary>
		public NoViableAltException(AST t) : base("NoViableAlt", "<AST>", -1, -1) { node = t; }

		/// <summary>
		/// A null token, such as one at end of input, leaves line and column at -1 instead of
		/// calling methods on null.
		/// </summary>
		public NoViableAltException(IToken t, string fileName)
			: base("NoViableAlt", fileName, t == null ? -1 : t.getLine(), t == null ? -1 : t.getColumn())
		{
			token = t;
		}

		/// <summary>
		/// A token takes priority over a node; when neither is set, the walker is taken to have run
		/// past the last child.
		/// </summary>
		public override string Message
		{
			get
			{
				if (token != null) return "unexpected token: " + token.getText();
				if (node == null) return "unexpected end of subtree";
				return "unexpected AST node: " + node;
			}
		}
	}

	[Serializable]
	public class NoViableAltForCharException : RecognitionException
	{
		public char foundChar;

		public NoViableAltForCharException(char c, string fileName, int line, int column)
			: base("NoViableAlt", fileName, line, column)
		{
			foundChar = c;
		}

		public override string Message
		{
			get { return "unexpected char: " + foundChar; }
		}
	}

	/// <summary>
	/// One class covers three kinds of mismatch, chosen by mismatchType: a single expected type, a
	/// negated type, or a set.
	/// </summary>
	[Serializable]
	public class MismatchedTokenException : RecognitionException
	{
		internal string[] tokenNames;
		public IToken token;
		public AST node;
		internal string tokenText;
		public int mismatchType;
		public int expecting;
		public BitSet bset;

		public const int TOKEN = 1;
		public const int NOT_TOKEN = 2;
		public const int SET = 5;

		public MismatchedTokenException(string[] tokenNames_, IToken token_, int expecting_, bool matchNot, string fileName_)
			: base("Mismatched Token", fileName_, token_ == null ? -1 : token_.getLine(), token_ == null ? -1 : token_.getColumn())
		{
			tokenNames = tokenNames_;
			token = token_;
			// The token's text is copied here, so Message can still show it even if the token
			// field is changed later.
			tokenText = token_ == null ? null : token_.getText();
			mismatchType = matchNot ? NOT_TOKEN : TOKEN;
			expecting = expecting_;
		}

		/// <summary>
		/// This constructor sets bset and leaves expecting at 0, so the SET message does not name
		/// an expected type.
		/// </summary>
		public MismatchedTokenException(string[] tokenNames_, IToken token_, BitSet set_, bool matchNot, string fileName_)
			: base("Mismatched Token", fileName_, token_ == null ? -1 : token_.getLine(), token_ == null ? -1 : token_.getColumn())
		{
			tokenNames = tokenNames_;
			token = token_;
			tokenText = token_ == null ? null : token_.getText();
			mismatchType = SET;
			bset = set_;
		}

		/// <summary>
		/// Only TOKEN and NOT_TOKEN name the expected type; SET and any other value fall to the
		/// default text, which shows only what was found.
		/// </summary>
		public override string Message
		{
			get
			{
				switch (mismatchType)
				{
					case TOKEN:
						return "expecting " + tokenName(expecting) + ", found '" + tokenText + "'";
					case NOT_TOKEN:
						return "expecting anything but " + tokenName(expecting) + "; got it anyway";
					default:
						return "unexpected token '" + tokenText + "'";
				}
			}
		}

		/// <summary>
		/// Converts a token type to a name for messages: INVALID_TYPE becomes "&lt;Set of
		/// tokens&gt;", and a type outside the table, or any type when there is no table, shows as
		/// its number, e.g. 42 gives "&lt;42&gt;".
		/// </summary>
		private string tokenName(int tokenType)
		{
			if (tokenType == Token.INVALID_TYPE) return "<Set of tokens>";
			if (tokenNames == null || tokenType < 0 || tokenType >= tokenNames.Length) return "<" + tokenType + ">";
			return tokenNames[tokenType];
		}
	}

	[Serializable]
	public class SemanticException : RecognitionException
	{
		public SemanticException(string s) : base(s) { }
		public SemanticException(string s, string fileName, int line, int column) : base(s, fileName, line, column) { }
	}

	[Serializable]
	public class TokenStreamException : ANTLRException
	{
		public TokenStreamException() { }
		public TokenStreamException(string s) : base(s) { }
		public TokenStreamException(string s, Exception inner) : base(s, inner) { }
	}

	[Serializable]
	public class TokenStreamIOException : TokenStreamException
	{
		public System.IO.IOException io;

		/// <summary>
		/// The I/O error is kept both as the inner exception and in the io field, and its text
		/// becomes this exception's message.
		/// </summary>
		public TokenStreamIOException(System.IO.IOException io) : base(io.Message, io) { this.io = io; }
	}

	[Serializable]
	public class TokenStreamRecognitionException : TokenStreamException
	{
		public RecognitionException recog;

		/// <summary>
		/// The wrapped recognition error is kept in recog, so a caller that catches stream errors
		/// can still read its file, line and column.
		/// </summary>
		public TokenStreamRecognitionException(RecognitionException re) : base(re.Message, re) { recog = re; }
	}

	[Serializable]
	public class TokenStreamRetryException : TokenStreamException
	{
		public TokenStreamRetryException() { }
	}

	[Serializable]
	public class CharStreamException : ANTLRException
	{
		public CharStreamException(string s) : base(s) { }
		public CharStreamException(string s, Exception inner) : base(s, inner) { }
	}

	[Serializable]
	public class CharStreamIOException : CharStreamException
	{
		public System.IO.IOException io;

		public CharStreamIOException(System.IO.IOException io) : base(io.Message, io) { this.io = io; }
	}
}
