using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	/// <summary>A literal: string, number, hex, money or NULL.</summary>
	[Serializable]
	public class Constant : Node
	{
		public ConstantType ConstantType
		{
			get
			{
				switch (Type)
				{
					case StructureParserTokenTypes.ASCIIStringLiteral: return ConstantType.AsciiStringLiteral;
					case StructureParserTokenTypes.UnicodeStringLiteral: return ConstantType.UnicodeStringLiteral;
					case StructureParserTokenTypes.NULL: return ConstantType.Null;
					case StructureParserTokenTypes.Integer: return ConstantType.Integer;
					case StructureParserTokenTypes.HexLiteral: return ConstantType.HexLiteral;
					case StructureParserTokenTypes.Real: return ConstantType.Real;
					case StructureParserTokenTypes.Money: return ConstantType.Money;
					case StructureParserTokenTypes.Constant: return ConstantType.BuiltInConstant;
					default: return ConstantType.UnknownConstant;
				}
			}
		}

		/// <summary>The value of an integer or hex literal.</summary>
		public int IntValue => checked((int) LongValue);

		public long LongValue
		{
			get
			{
				string text = getText();
				if (ConstantType == ConstantType.HexLiteral)
					return text.Length <= 2 ? 0 : long.Parse(text.Substring(2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
				return long.Parse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		/// <summary>The value of a numeric literal; a money sign is left out.</summary>
		public double DoubleValue
		{
			get
			{
				if (ConstantType == ConstantType.HexLiteral) return IntValue;
				return double.Parse(getText().TrimStart('$'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		/// <summary>The bytes of a hex literal: 0x0A0B gives { 0x0A, 0x0B }; an odd digit count takes a leading 0,
		/// and its backslash line continuations are left out.</summary>
		public byte[] HexLiteralToByteArray()
		{
			string digits = new string(Array.FindAll(getText().Substring(2).ToCharArray(), Uri.IsHexDigit));
			if (digits.Length % 2 != 0) digits = "0" + digits;
			var bytes = new byte[digits.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
				bytes[i] = byte.Parse(digits.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
			return bytes;
		}

		/// <summary>The bytes of a hex literal.</summary>
		public byte[] HexLiteral => HexLiteralToByteArray();

		/// <summary>
		/// The value as a CLR object: a string, an int (a decimal beyond int's range), a double for
		/// a real, a decimal for money, the bytes of a hex literal, null for NULL, and the text of a
		/// built-in constant.
		/// </summary>
		public object GetConstantValue()
		{
			switch (ConstantType)
			{
				case ConstantType.AsciiStringLiteral:
				case ConstantType.UnicodeStringLiteral: return StringValue;
				case ConstantType.Integer:
					decimal value = decimal.Parse(getText(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
					return value >= int.MinValue && value <= int.MaxValue ? (object) (int) value : value;
				case ConstantType.Real: return DoubleValue;
				case ConstantType.Money: return SqlDecimalValue.Value;
				case ConstantType.HexLiteral: return HexLiteralToByteArray();
				case ConstantType.Null: return null;
				default: return getText();
			}
		}

		/// <summary>The text of a string literal without N, its quotes and doubled quotes; other literals as written.</summary>
		/// <summary>The value of a number as a SqlDecimal (a money value without its currency sign).</summary>
		public System.Data.SqlTypes.SqlDecimal SqlDecimalValue
		{
			get { return System.Data.SqlTypes.SqlDecimal.Parse(getText().TrimStart('$')); }
		}

		public string StringValue
		{
			get
			{
				string text = getText();
				if (text == null) return null;
				if (text.StartsWith("N'", StringComparison.OrdinalIgnoreCase)) text = text.Substring(1);
				if (text.Length >= 2 && text[0] == '\'' && text[text.Length - 1] == '\'')
					return text.Substring(1, text.Length - 2).Replace("''", "'");
				return text;
			}
		}
	}
}
