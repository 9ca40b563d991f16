using System;
using System.Collections;
using System.Data.Common;

namespace ZalriLio.Oracle.Utils.DataReaders
{
    /// <summary>
    /// A forward-only reader over rows held as object arrays: a subclass names the columns and
    /// hands out the rows one by one (NextRow); a null cell reads as DBNull.
    /// </summary>
    public abstract class ArrayDataReaderBase : DbDataReader
    {
        private object[] m_Row;
        private bool m_Closed;

        /// <summary>
        /// The next row, or false (with null data) when there is none.
        /// </summary>
        protected abstract bool NextRow(out object[] data);

        public override bool Read()
        {
            return NextRow(out m_Row);
        }

        public override bool NextResult()
        {
            return false;
        }

        public override object GetValue(int ordinal)
        {
            return m_Row[ordinal] ?? DBNull.Value;
        }

        public override int GetValues(object[] values)
        {
            var count = Math.Min(values.Length, FieldCount);
            for (var i = 0; i < count; i++)
                values[i] = GetValue(i);
            return count;
        }

        public override bool IsDBNull(int ordinal) => GetValue(ordinal) is DBNull;
        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));
        public override string GetDataTypeName(int ordinal) => GetFieldType(ordinal)?.Name;
        public override bool GetBoolean(int ordinal) => Convert.ToBoolean(GetValue(ordinal));
        public override byte GetByte(int ordinal) => Convert.ToByte(GetValue(ordinal));
        public override char GetChar(int ordinal) => Convert.ToChar(GetValue(ordinal));
        public override DateTime GetDateTime(int ordinal) => Convert.ToDateTime(GetValue(ordinal));
        public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(GetValue(ordinal));
        public override double GetDouble(int ordinal) => Convert.ToDouble(GetValue(ordinal));
        public override float GetFloat(int ordinal) => Convert.ToSingle(GetValue(ordinal));
        public override Guid GetGuid(int ordinal) => (Guid)GetValue(ordinal);
        public override short GetInt16(int ordinal) => Convert.ToInt16(GetValue(ordinal));
        public override int GetInt32(int ordinal) => Convert.ToInt32(GetValue(ordinal));
        public override long GetInt64(int ordinal) => Convert.ToInt64(GetValue(ordinal));
        public override string GetString(int ordinal) => Convert.ToString(GetValue(ordinal));

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            var bytes = (byte[])GetValue(ordinal);
            if (buffer == null)
                return bytes.Length;
            var count = (int)Math.Max(0, Math.Min(length, bytes.Length - dataOffset));
            Array.Copy(bytes, dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            var text = GetString(ordinal);
            if (buffer == null)
                return text.Length;
            var count = (int)Math.Max(0, Math.Min(length, text.Length - dataOffset));
            text.CopyTo((int)dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override int Depth => 0;
        public override bool HasRows => true;
        public override bool IsClosed => m_Closed;
        public override int RecordsAffected => -1;
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);

        public override void Close()
        {
            m_Closed = true;
        }
    }
}
