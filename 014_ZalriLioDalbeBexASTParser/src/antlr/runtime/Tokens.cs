// Stands in for the antlr 2 runtime's token classes (Token, CommonToken), which the shipped
// source uses but does not hold; written from what the generated parser and lexer call.
using System;

namespace antlr
{
	public class Token : IToken
	{
		public const int MIN_USER_TYPE = 4;
		public const int NULL_TREE_LOOKAHEAD = 3;
		public const int INVALID_TYPE = 0;
		public const int EOF_TYPE = 1;
		public static readonly int SKIP = -1;

		public static Token badToken = new Token(INVALID_TYPE, "<no text>");

		protected int type_;

		public Token() { type_ = INVALID_TYPE; }
		public Token(int t) { type_ = t; }
		public Token(int t, string txt) { type_ = t; setText(txt); }

		public virtual int Type { get { return type_; } set { type_ = value; } }

		public virtual int getColumn() { return 0; }
		public virtual void setColumn(int c) { }
		public virtual int getLine() { return 0; }
		public virtual void setLine(int l) { }
		public virtual string getFilename() { return null; }
		public virtual void setFilename(string name) { }
		public virtual string getText() { return "<no text>"; }
		public virtual void setText(string t) { }

		public override string ToString()
		{
			return "[\"" + getText() + "\",<" + type_ + ">]";
		}
	}

	public class CommonToken : Token
	{
		protected int line;
		protected string filename;
		protected int col;
		protected string text;

		public CommonToken() { }
		public CommonToken(int t, string txt) { type_ = t; setText(txt); }
		public CommonToken(string s) { text = s; }

		public override int getLine() { return line; }
		public override void setLine(int l) { line = l; }
		public override string getText() { return text; }
		public override void setText(string s) { text = s; }
		public override int getColumn() { return col; }
		public override void setColumn(int c) { col = c; }
		public override string getFilename() { return filename; }
		public override void setFilename(string name) { filename = name; }

		public override string ToString()
		{
			return "[\"" + getText() + "\",<" + type_ + ">,line=" + line + ",col=" + col + "]";
		}
	}
}
