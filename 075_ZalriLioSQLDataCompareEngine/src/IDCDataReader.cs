/*
 * Extends IDataReader with typed SqlTypes getters by column ordinal, a flag for backup sources,
 * collation lookup by id, string field length, and access to parser errors.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.DalbeBex.ASTParser.Errors;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataCompare.Engine
{
	interface IDCDataReader : IDataReader 
	{			
		SqlXml GetSqlXml(int i);
		bool IsBackup { get; }
		SqlBinary GetSqlBinary(int i);
		SqlBoolean GetSqlBoolean(int i);
		SqlByte GetSqlByte(int i);
		SqlGuid GetSqlGuid(int i);
		SqlInt16 GetSqlInt16(int i);
		SqlInt32 GetSqlInt32(int i);
		SqlInt64 GetSqlInt64(int i);
		SqlSingle GetSqlSingle(int i);
		SqlMoney GetSqlMoney(int i);
		SqlDouble GetSqlDouble(int i);
		SqlString GetSqlString(int i);
		SqlDecimal GetSqlDecimal(int i);
		SqlDateTime GetSqlDateTime(int i);

		string CollationNameFromId(int id);
		/// <summary>
		/// sqlIndex is passed by ref, so the implementation may move the caller's column position;
		/// read it again after the call instead of assuming it is unchanged.
		/// </summary>
		DataCompareVariant GetSqlVariant(ref int sqlIndex, ComparisonOptions comparisonOptions, SQLVersion version);
		CLR GetSqlClr(ref int sqlIndex, TableReaderHelper.TypeData td, int fieldIndex);

		int GetStringFieldLength (int i);
		IEnumerable<Error> LastParseErrors ();
    }
}
