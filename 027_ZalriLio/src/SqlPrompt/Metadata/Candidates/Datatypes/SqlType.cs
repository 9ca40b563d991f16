/*
 * Codes SQL data types as explicitly numbered values: positive codes name concrete types, zero is
 * Empty, and negative codes mark the Other, CLR and table kinds.
 */
using System;

namespace ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes
{
	public enum SqlType
	{
		Other = -1,
		ClrType = -2,
		Table = -3,
		Empty = 0,
		Binary = 1,
		Varbinary = 2,
		Char = 3,
		Varchar = 4,
		NChar = 5,
		NVarchar = 6,
		DateTime = 7,
		SmallDatetime = 8,
		Decimal = 9,
		Numeric = 10,
		Float = 11,
		Real = 12,
		Integer64 = 13,
		Integer32 = 14,
		Integer16 = 15,
		Byte = 16,
		Money = 17,
		SmallMoney = 18,
		Boolean = 19,
		Timestamp = 20,
		Guid = 21,
		Image = 22,
		NText = 23,
		Text = 24,
		Variant = 25,
		Xml = 26,
		Date = 27,
		Time = 28,
		DateTimeOffset = 29,
		DateTime2 = 30
	}
}
