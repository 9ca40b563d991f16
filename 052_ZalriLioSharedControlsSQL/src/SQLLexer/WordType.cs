/*
 * Byte-sized word categories for the SQL lexer, including an end-of-input marker.
 */
namespace ZalriLio.Shared.Controls.SQL.SQLLexer
{
	public enum WordType : byte
	{
		Normal = 0,
		WhiteSpace = 1,
		String = 2,
		Comment = 3,
		Keyword = 4,
		Function = 5,
		SystemView = 6,
		Operator = 7,
		StoredProcedure = 8,
		EndOfStream = 9
	}

}
