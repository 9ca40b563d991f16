/*
 * Lists SQL Server built-in types, with NotBuiltin at 0 as the default for other types. Values are
 * implicit, so inserting a member renumbers every member after it.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.DataType
{
	public enum BuiltInDataType
	{
		NotBuiltin,
		BigInt,
		Binary,
		Bit,
		Char,
		Cursor,
        Date,
        DateTime,
        DateTime2,
        DateTimeOffset,
		Decimal,
		Float,
        Geography,
        Geometry,
        HierarchyID,
        Image,
		Int,
		Money,
		NChar,
		NText,
		Numeric,
		NVarChar,
		Real,
		SmallDateTime,
		SmallInt,
		SmallMoney,
		SqlVariant,
		Table,
		Text,
        Time,
        TimeStamp,
		TinyInt,
		VarBinary,
		VarChar,
        UniqueIdentifier,
        Xml,
        SysName,
        DoublePrecision
	}
}
