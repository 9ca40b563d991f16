/*
 * Splits a string of SQL into coloured tokens using SQLLexer's EnumerableColorLexer. Each token
 * keeps its start offset, the substring it covers and its word type, stored in a typed wrapper
 * over CollectionBase.
 */
using System.Collections;
using SQLLexer = ZalriLio.Shared.Controls.SQL.SQLLexer;


namespace ZalriLio.SQLPrompt.CommonUI.Controls.SQLScript
{
	internal static class ColoringLexer
	{
		internal struct Token
		{
			private readonly int _startIndex;
			private readonly string _value;
			private readonly SQLLexer.WordType _formattingType;

			public Token(int startIndex, string value, SQLLexer.WordType type)
			{
				_startIndex = startIndex;
				_value = value;
				_formattingType = type;
			}

			public int StartIndex
			{
				get { return _startIndex; }
			}

			public string Value
			{
				get { return _value; }
			}

			public SQLLexer.WordType FormattingType
			{
				get { return _formattingType; }
			}
		}

		internal class SyntacticTokens : CollectionBase
		{
			public void Add(Token value)
			{
				InnerList.Add(value);
			}

			public Token this[int index]
			{
				// Items are stored as object, so reading one unboxes it back to Token.
				get { return (Token) InnerList[index]; }
			}
		}

		public static SyntacticTokens Lex(string code)
		{
			var result = new SyntacticTokens();
			var regions = new SQLLexer.EnumerableColorLexer(code).GetRegionEnumerator();
			while (regions.MoveNext())
			{
				var region = regions.Current;
				// Start and Length are cast to int. Substring throws if a region reaches past the
				// end of code.
				result.Add(new Token((int) region.Start, code.Substring((int) region.Start, (int) region.Length), (SQLLexer.WordType) region.WordType));
			}
			return result;
		}
	}
}
