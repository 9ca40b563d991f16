using System;
using System.Collections;
using System.Data;
using System.Data.Common;

namespace ZalriLio.Oracle.DataCompare
{
	/// <summary>
	/// A <see cref="DbDataReader"/> that passes every call to the reader it wraps; subclasses
	/// override the members whose values they change.
	/// </summary>
	abstract class DbDataReaderWrapperBase : DbDataReader
	{
		protected DbDataReaderWrapperBase(DbDataReader wrapperReader)
		{
			if (wrapperReader == null) throw new ArgumentNullException("wrapperReader");
			WrapperReader = wrapperReader;
		}

		protected DbDataReader WrapperReader { get; private set; }

		public override int Depth { get { return WrapperReader.Depth; } }
		public override int FieldCount { get { return WrapperReader.FieldCount; } }
		public override bool HasRows { get { return WrapperReader.HasRows; } }
		public override bool IsClosed { get { return WrapperReader.IsClosed; } }
		public override int RecordsAffected { get { return WrapperReader.RecordsAffected; } }
		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

		public override bool GetBoolean(int ordinal) { return WrapperReader.GetBoolean(ordinal); }
		public override byte GetByte(int ordinal) { return WrapperReader.GetByte(ordinal); }
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return WrapperReader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
		public override char GetChar(int ordinal) { return WrapperReader.GetChar(ordinal); }
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return WrapperReader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
		public override string GetDataTypeName(int ordinal) { return WrapperReader.GetDataTypeName(ordinal); }
		public override DateTime GetDateTime(int ordinal) { return WrapperReader.GetDateTime(ordinal); }
		public override decimal GetDecimal(int ordinal) { return WrapperReader.GetDecimal(ordinal); }
		public override double GetDouble(int ordinal) { return WrapperReader.GetDouble(ordinal); }
		public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
		public override Type GetFieldType(int ordinal) { return WrapperReader.GetFieldType(ordinal); }
		public override float GetFloat(int ordinal) { return WrapperReader.GetFloat(ordinal); }
		public override Guid GetGuid(int ordinal) { return WrapperReader.GetGuid(ordinal); }
		public override short GetInt16(int ordinal) { return WrapperReader.GetInt16(ordinal); }
		public override int GetInt32(int ordinal) { return WrapperReader.GetInt32(ordinal); }
		public override long GetInt64(int ordinal) { return WrapperReader.GetInt64(ordinal); }
		public override string GetName(int ordinal) { return WrapperReader.GetName(ordinal); }
		public override int GetOrdinal(string name) { return WrapperReader.GetOrdinal(name); }
		public override Type GetProviderSpecificFieldType(int ordinal) { return WrapperReader.GetProviderSpecificFieldType(ordinal); }
		public override object GetProviderSpecificValue(int ordinal) { return WrapperReader.GetProviderSpecificValue(ordinal); }
		public override DataTable GetSchemaTable() { return WrapperReader.GetSchemaTable(); }
		public override string GetString(int ordinal) { return WrapperReader.GetString(ordinal); }
		public override object GetValue(int ordinal) { return WrapperReader.GetValue(ordinal); }
		public override int GetValues(object[] values) { return WrapperReader.GetValues(values); }
		public override bool IsDBNull(int ordinal) { return WrapperReader.IsDBNull(ordinal); }
		public override bool NextResult() { return WrapperReader.NextResult(); }
		public override bool Read() { return WrapperReader.Read(); }
		public override void Close() { WrapperReader.Close(); }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				WrapperReader.Dispose();
			base.Dispose(disposing);
		}
	}
}
