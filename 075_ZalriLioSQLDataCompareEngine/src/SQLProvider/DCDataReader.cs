using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Errors;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.SQLDataCompare.Engine
{
	/// <summary>
	/// The table reader's view of a live or backup command's result: the typed SQL getters over the
	/// plain data reader, a sql_variant read from the value and the five property columns that
	/// SqlTableReader selects after it, and a CLR value from its bytes and ToString() columns.
	/// </summary>
	internal sealed class DCDataReader : IDCDataReader
	{
		private readonly IDataReader m_Reader;

		internal DCDataReader(IDataReader reader)
		{
			m_Reader = reader;
		}

		private T Get<T>(int i, T nullValue, Func<object, T> make)
		{
			return m_Reader.IsDBNull(i) ? nullValue : make(m_Reader.GetValue(i));
		}

		public SqlXml GetSqlXml(int i)
		{
			var sql = m_Reader as SqlDataReader;
			return sql != null ? sql.GetSqlXml(i) : Get(i, SqlXml.Null, v => new SqlXml(new System.Xml.XmlTextReader(new System.IO.StringReader(v.ToString()))));
		}

		public bool IsBackup { get { return !(m_Reader is SqlDataReader); } }
		public SqlBinary GetSqlBinary(int i) { return Get(i, SqlBinary.Null, v => new SqlBinary((byte[])v)); }
		public SqlBoolean GetSqlBoolean(int i) { return Get(i, SqlBoolean.Null, v => new SqlBoolean(Convert.ToBoolean(v))); }
		public SqlByte GetSqlByte(int i) { return Get(i, SqlByte.Null, v => new SqlByte(Convert.ToByte(v))); }
		public SqlGuid GetSqlGuid(int i) { return Get(i, SqlGuid.Null, v => new SqlGuid((Guid)v)); }
		public SqlInt16 GetSqlInt16(int i) { return Get(i, SqlInt16.Null, v => new SqlInt16(Convert.ToInt16(v))); }
		public SqlInt32 GetSqlInt32(int i) { return Get(i, SqlInt32.Null, v => new SqlInt32(Convert.ToInt32(v))); }
		public SqlInt64 GetSqlInt64(int i) { return Get(i, SqlInt64.Null, v => new SqlInt64(Convert.ToInt64(v))); }
		public SqlSingle GetSqlSingle(int i) { return Get(i, SqlSingle.Null, v => new SqlSingle(Convert.ToSingle(v))); }
		public SqlMoney GetSqlMoney(int i) { return Get(i, SqlMoney.Null, v => new SqlMoney(Convert.ToDecimal(v))); }
		public SqlDouble GetSqlDouble(int i) { return Get(i, SqlDouble.Null, v => new SqlDouble(Convert.ToDouble(v))); }
		public SqlString GetSqlString(int i) { return Get(i, SqlString.Null, v => new SqlString(v.ToString())); }
		public SqlDateTime GetSqlDateTime(int i) { return Get(i, SqlDateTime.Null, v => new SqlDateTime(Convert.ToDateTime(v))); }

		/// <summary>
		/// A SQL Server reader gives the decimal with its full 38 digits; others go through decimal.
		/// </summary>
		public SqlDecimal GetSqlDecimal(int i)
		{
			var sql = m_Reader as SqlDataReader;
			return sql != null ? sql.GetSqlDecimal(i) : Get(i, SqlDecimal.Null, v => new SqlDecimal(Convert.ToDecimal(v)));
		}

		/// <summary>
		/// Ids are not resolved here: the ArgumentException makes TableReaderHelper.GetCollationName
		/// fall back to a collationpropertyfromid expression.
		/// </summary>
		public string CollationNameFromId(int id)
		{
			throw new ArgumentException("No collation name known for id " + id, "id");
		}

		/// <summary>
		/// Reads the value, then BaseType, Precision, Scale, Collation and MaxLength; from SQL Server
		/// 2008 a varbinary copy follows, which is the value read for binary base types.
		/// </summary>
		public DataCompareVariant GetSqlVariant(ref int sqlIndex, ComparisonOptions comparisonOptions, SQLVersion version)
		{
			int start = sqlIndex;
			bool hasBinaryCopy = version >= SQLVersion.SQL2008;
			sqlIndex += hasBinaryCopy ? 6 : 5;
			if (m_Reader.IsDBNull(start))
				return new DataCompareVariant(new SqlVariantNull(), "null", 0, 0, "", 0);
			string baseType = m_Reader.GetValue(start + 1).ToString();
			object value = hasBinaryCopy && baseType.EndsWith("binary", StringComparison.OrdinalIgnoreCase) ? m_Reader.GetValue(start + 6) : m_Reader.GetValue(start);
			return new DataCompareVariant(TableReaderHelper.ConvertSQLToNet(value, comparisonOptions), baseType,
				Convert.ToInt32(m_Reader.GetValue(start + 2)), Convert.ToInt32(m_Reader.GetValue(start + 3)),
				m_Reader.GetValue(start + 4).ToString(), Convert.ToInt32(m_Reader.GetValue(start + 5)));
		}

		/// <summary>
		/// A CLR column is selected as its bytes and its ToString() text; spatial types keep only the
		/// bytes, as the script readers do.
		/// </summary>
		public CLR GetSqlClr(ref int sqlIndex, TableReaderHelper.TypeData td, int fieldIndex)
		{
			int start = sqlIndex++;
			SqlBinary value = GetSqlBinary(start);
			if (value.IsNull)
				return null;
			bool isGeography = td.typeNames[fieldIndex] == "geography";
			if (isGeography || td.typeNames[fieldIndex] == "geometry")
				return new SpatialCLRType(isGeography, value.Value);
			return new CLR(value.Value, m_Reader.IsDBNull(sqlIndex) ? null : m_Reader.GetValue(sqlIndex).ToString());
		}

		public int GetStringFieldLength(int i)
		{
			return m_Reader.IsDBNull(i) ? 0 : m_Reader.GetValue(i).ToString().Length;
		}

		public IEnumerable<Error> LastParseErrors()
		{
			return Enumerable.Empty<Error>();
		}

		public void Close() { m_Reader.Close(); }
		public int Depth { get { return m_Reader.Depth; } }
		public DataTable GetSchemaTable() { return m_Reader.GetSchemaTable(); }
		public bool IsClosed { get { return m_Reader.IsClosed; } }
		public bool NextResult() { return m_Reader.NextResult(); }
		public bool Read() { return m_Reader.Read(); }
		public int RecordsAffected { get { return m_Reader.RecordsAffected; } }
		public void Dispose() { m_Reader.Dispose(); }
		public int FieldCount { get { return m_Reader.FieldCount; } }
		public bool GetBoolean(int i) { return m_Reader.GetBoolean(i); }
		public byte GetByte(int i) { return m_Reader.GetByte(i); }
		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { return m_Reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length); }
		public char GetChar(int i) { return m_Reader.GetChar(i); }
		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { return m_Reader.GetChars(i, fieldoffset, buffer, bufferoffset, length); }
		public IDataReader GetData(int i) { return m_Reader.GetData(i); }
		public string GetDataTypeName(int i) { return m_Reader.GetDataTypeName(i); }
		public DateTime GetDateTime(int i) { return m_Reader.GetDateTime(i); }
		public decimal GetDecimal(int i) { return m_Reader.GetDecimal(i); }
		public double GetDouble(int i) { return m_Reader.GetDouble(i); }
		public Type GetFieldType(int i) { return m_Reader.GetFieldType(i); }
		public float GetFloat(int i) { return m_Reader.GetFloat(i); }
		public Guid GetGuid(int i) { return m_Reader.GetGuid(i); }
		public short GetInt16(int i) { return m_Reader.GetInt16(i); }
		public int GetInt32(int i) { return m_Reader.GetInt32(i); }
		public long GetInt64(int i) { return m_Reader.GetInt64(i); }
		public string GetName(int i) { return m_Reader.GetName(i); }
		public int GetOrdinal(string name) { return m_Reader.GetOrdinal(name); }
		public string GetString(int i) { return m_Reader.GetString(i); }
		public object GetValue(int i) { return m_Reader.GetValue(i); }
		public int GetValues(object[] values) { return m_Reader.GetValues(values); }
		public bool IsDBNull(int i) { return m_Reader.IsDBNull(i); }
		public object this[string name] { get { return m_Reader[name]; } }
		public object this[int i] { get { return m_Reader[i]; } }
	}
}
