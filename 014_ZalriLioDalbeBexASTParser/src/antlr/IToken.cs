/*
 * A minimal token: a settable type number, line, column and text, plus a file name setter.
 */
using System;

namespace antlr
{
	public interface IToken
	{
		int Type { get; set; }
		int getColumn();
		void setColumn(int c);
		int getLine();
		void setLine(int l);
		void setFilename(string name);
		string getText();
		void setText(string t);
	}
}
