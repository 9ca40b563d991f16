using System;
using System.Data;

namespace ZalriLio.Oracle.Utils.DataReaders
{
    /// <summary>
    /// An IDataReader that hands every call on to the reader it wraps, so that a subclass can
    /// change only the calls it needs to (ActionDataReader runs an action on each row read).
    /// </summary>
    public abstract class DataReaderWrapper : IDataReader
    {
        private IDataReader m_Reader;

        /// <summary>
        /// For a subclass that sets WrapperReader itself, and may swap it while reading.
        /// </summary>
        protected DataReaderWrapper()
        {
        }

        protected DataReaderWrapper(IDataReader wrapperReader)
        {
            if (wrapperReader == null)
                throw new ArgumentNullException("wrapperReader");
            m_Reader = wrapperReader;
        }

        /// <summary>The reader every call is handed on to.</summary>
        protected IDataReader WrapperReader
        {
            get { return m_Reader; }
            set { m_Reader = value; }
        }

        /// <summary>The row the wrapped reader is on.</summary>
        protected IDataRecord CurrentRecord => m_Reader;

        public virtual bool Read() => m_Reader.Read();
        public virtual bool NextResult() => m_Reader.NextResult();
        public virtual void Close() => m_Reader.Close();
        public virtual void Dispose() => m_Reader.Dispose();
        public int Depth => m_Reader.Depth;
        public bool IsClosed => m_Reader.IsClosed;
        public int RecordsAffected => m_Reader.RecordsAffected;
        public DataTable GetSchemaTable() => m_Reader.GetSchemaTable();
        public int FieldCount => m_Reader.FieldCount;
        public object this[int i] => m_Reader[i];
        public virtual object this[string name] => m_Reader[name];
        public bool GetBoolean(int i) => m_Reader.GetBoolean(i);
        public byte GetByte(int i) => m_Reader.GetByte(i);
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) => m_Reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        public char GetChar(int i) => m_Reader.GetChar(i);
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) => m_Reader.GetChars(i, fieldoffset, buffer, bufferoffset, length);
        public IDataReader GetData(int i) => m_Reader.GetData(i);
        public string GetDataTypeName(int i) => m_Reader.GetDataTypeName(i);
        public DateTime GetDateTime(int i) => m_Reader.GetDateTime(i);
        public decimal GetDecimal(int i) => m_Reader.GetDecimal(i);
        public double GetDouble(int i) => m_Reader.GetDouble(i);
        public Type GetFieldType(int i) => m_Reader.GetFieldType(i);
        public float GetFloat(int i) => m_Reader.GetFloat(i);
        public Guid GetGuid(int i) => m_Reader.GetGuid(i);
        public short GetInt16(int i) => m_Reader.GetInt16(i);
        public int GetInt32(int i) => m_Reader.GetInt32(i);
        public long GetInt64(int i) => m_Reader.GetInt64(i);
        public virtual string GetName(int i) => m_Reader.GetName(i);
        public virtual int GetOrdinal(string name) => m_Reader.GetOrdinal(name);
        public string GetString(int i) => m_Reader.GetString(i);
        public object GetValue(int i) => m_Reader.GetValue(i);
        public int GetValues(object[] values) => m_Reader.GetValues(values);
        public bool IsDBNull(int i) => m_Reader.IsDBNull(i);
    }
}
