using System;
using System.Data;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// A data reader over one row whose fields are the given values, in order (named Column0,
    /// Column1, ...); a null array gives a reader with no rows.
    /// </summary>
    public class ObjectArrayReader : IDataReader
    {
        private readonly IDataReader m_Reader;

        public ObjectArrayReader(object[] array)
        {
            DataTable table = new DataTable();
            if (array != null)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    table.Columns.Add("Column" + i, array[i] == null || array[i] is DBNull ? typeof(object) : array[i].GetType());
                }
                table.Rows.Add(array);
            }
            m_Reader = table.CreateDataReader();
        }

        public void Dispose() { m_Reader.Dispose(); }
        public void Close() { m_Reader.Close(); }
        public int Depth => m_Reader.Depth;
        public DataTable GetSchemaTable() { return m_Reader.GetSchemaTable(); }
        public bool IsClosed => m_Reader.IsClosed;
        public bool NextResult() { return m_Reader.NextResult(); }
        public bool Read() { return m_Reader.Read(); }
        public int RecordsAffected => m_Reader.RecordsAffected;
        public int FieldCount => m_Reader.FieldCount;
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
        public object this[string name] => m_Reader[name];
        public object this[int i] => m_Reader[i];
    }
}
