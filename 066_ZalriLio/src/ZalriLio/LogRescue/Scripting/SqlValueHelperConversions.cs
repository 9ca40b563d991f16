namespace ZalriLio.LogRescue.Scripting
{
	using System;
	using System.Globalization;
	using System.Text;

	public partial class SqlValueHelper
	{
		/// <summary>
		/// Generates a Transact-SQL binary string (0x0A1B...) from part of a byte array
		/// </summary>
		/// <param name="value">The bytes to write</param>
		/// <param name="start">The first byte to write</param>
		/// <param name="length">How many bytes to write</param>
		/// <param name="withLeader">A value indicating if the output should be prepended with '0x'</param>
		/// <returns>A Transact-SQL binary string</returns>
		public static string ToSQLBinary(byte[] value, int start, int length, bool withLeader)
		{
			StringBuilder sb = new StringBuilder(2 + length * 2);
			if (withLeader)
			{
				sb.Append("0x");
			}
			for (int index = start; index < start + length; index++)
			{
				sb.Append(value[index].ToString("X2", CultureInfo.InvariantCulture));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Reads back a binary string written by <see cref="ToSQLBinary(byte[])"/>; the '0x' leader
		/// may be left out.
		/// </summary>
		/// <param name="value">The binary string</param>
		/// <returns>The bytes it holds</returns>
		public static byte[] FromSQLBinary(string value)
		{
			int offset = value.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? 2 : 0;
			byte[] bytes = new byte[(value.Length - offset) / 2];
			for (int index = 0; index < bytes.Length; index++)
			{
				bytes[index] = byte.Parse(value.Substring(offset + index * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			}
			return bytes;
		}

		/// <summary>
		/// Generates a Transact-SQL string value from part of an array of characters: N'...' for
		/// unicode, '...' otherwise, with each single quote doubled; without quotes the characters
		/// are given as they are.
		/// </summary>
		/// <param name="value">An array of characters to convert to a Transact-SQL value</param>
		/// <param name="start">The element in the array to start the sql string from</param>
		/// <param name="length">The length of the array to copy to a string</param>
		/// <param name="unicode">A value indicating if unicode or ascii strings should be generated</param>
		/// <param name="quoteIt">A value indicating if the string should have single quotes around it</param>
		/// <returns>A Transact-SQL value</returns>
		public static string ToSQLString(char[] value, int start, int length, bool unicode, bool quoteIt)
		{
			if (!quoteIt)
			{
				return new string(value, start, length);
			}
			StringBuilder sb = new StringBuilder(length + 3);
			if (unicode)
			{
				sb.Append('N');
			}
			sb.Append('\'');
			for (int index = start; index < start + length; index++)
			{
				if (value[index] == '\'')
				{
					sb.Append('\'');
				}
				sb.Append(value[index]);
			}
			sb.Append('\'');
			return sb.ToString();
		}
	}
}
