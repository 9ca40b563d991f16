using System;
using ZalriLio.DalbeBex.Logging;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	#region ConstantType
	/// <summary>parsed semantic type of presented item</summary>
	[Flags]
	public enum ConstantType : int
	{
		/// <summary>
		/// StringValue, IntegerValue, DoubleValue and DecimalValue below are masks. DoubleValue and
		/// DecimalValue are both 0x78, so either name may print. Null and BuiltInConstant belong to
		/// none of the masks.
		/// </summary>
		AsciiStringLiteral	= 0x01,
		UnicodeStringLiteral = 0x02,
		Null				= 0x04,
		Integer				= 0x08,
		HexLiteral			= 0x10,
		Real				= 0x20,
		Money				= 0x40,
		BuiltInConstant		= 0x80,

		// string values are an AsciiStringLiteral OR a UnicodeStringLiteral
		StringValue			= AsciiStringLiteral|UnicodeStringLiteral,
		// integer values are an integer OR a lex_hex, but not a lex_real, lex_money or
		// lex_null, or lex_ascii_string or lex_unicode_string
		IntegerValue		= Integer|HexLiteral,
		// Real and Money constants are considered identical in sqlDom
		DoubleValue			= Integer|HexLiteral|Real|Money,
		// decimal values are integer values, a lex_real OR lex_money
		DecimalValue		= Integer|HexLiteral|Real|Money,

		/// <summary>
		/// Zero, so HasFlag(UnknownConstant) is true for every value; test for it with equality.
		/// </summary>
		UnknownConstant = 0,

		// The names the script-folder reader uses for the same kinds.
		Char				= StringValue,
		AnyString			= StringValue,
		StringType			= StringValue,
		stringConst			= AsciiStringLiteral,
		nString				= UnicodeStringLiteral,
		Numeric				= DecimalValue,
		NumericType			= DecimalValue,
		Float				= Real,
		Hexadecimal			= HexLiteral,
		Binary				= HexLiteral,
		// a value written as a literal: any string or number, not NULL or a built-in constant
		ScalarValue			= StringValue|DecimalValue,
	}
	#endregion
}
