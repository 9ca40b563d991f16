/*
 * IDataRecord counterpart of the reader forwarder: each member calls the same member on Reference,
 * and no member checks that Reference is set. There is no constructor that takes a record, so the
 * caller assigns Reference after construction and can repoint it at another record to reuse the
 * same wrapper. Unlike the reader forwarder it has no Close or Dispose, so it never ends the
 * referenced record's lifetime.
 */
using System;
using System.Data;

namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
    /// <summary>
    /// Forward all operations directly to contained instance
    /// </summary>
    internal class DataRecordForward : IDataRecord
    {
        /// <summary>
        /// Forwarding to NULL reference is undefined
        /// </summary>
        internal IDataRecord Reference { get; set; }

        /// <summary>
        /// Every member dereferences Reference directly and throws NullReferenceException while it
        /// is unset.
        /// </summary>
        public string GetName(int i)
        {
            return Reference.GetName(i);
        }

        public string GetDataTypeName(int i)
        {
            return Reference.GetDataTypeName(i);
        }

        public Type GetFieldType(int i)
        {
            return Reference.GetFieldType(i);
        }

        public object GetValue(int i)
        {
            return Reference.GetValue(i);
        }

        public int GetValues(object[] values)
        {
            // How many values are copied when the array is shorter or longer than the record is
            // left to the referenced record.
            return Reference.GetValues(values);
        }

        public int GetOrdinal(string name)
        {
            return Reference.GetOrdinal(name);
        }

        public bool GetBoolean(int i)
        {
            return Reference.GetBoolean(i);
        }

        public byte GetByte(int i)
        {
            return Reference.GetByte(i);
        }

        /// <summary>
        /// Offset clamping and buffer handling are the referenced record's; a DataRecordBase, for
        /// instance, copies only the bytes available after the offset.
        /// </summary>
        public long GetBytes(int i, long fieldoffset, byte[] buffer, int bufferoffset, int length)
        {
            return Reference.GetBytes(i, fieldoffset, buffer, bufferoffset, length);
        }

        public char GetChar(int i)
        {
            return Reference.GetChar(i);
        }

        public long GetChars(int i, long fieldOffset, char[] buffer, int bufferoffset, int length)
        {
            return Reference.GetChars(i, fieldOffset, buffer, bufferoffset, length);
        }

        public Guid GetGuid(int i)
        {
            return Reference.GetGuid(i);
        }

        public short GetInt16(int i)
        {
            return Reference.GetInt16(i);
        }

        public int GetInt32(int i)
        {
            return Reference.GetInt32(i);
        }

        public long GetInt64(int i)
        {
            return Reference.GetInt64(i);
        }

        public float GetFloat(int i)
        {
            return Reference.GetFloat(i);
        }

        public double GetDouble(int i)
        {
            return Reference.GetDouble(i);
        }
        /// <summary>
        /// If Reference is a DataRecordBase, values that are not strings are converted to text;
        /// other implementations may throw instead.
        /// </summary>
        public string GetString(int i)
        {
            return Reference.GetString(i);
        }

        public decimal GetDecimal(int i)
        {
            return Reference.GetDecimal(i);
        }

        public DateTime GetDateTime(int i)
        {
            return Reference.GetDateTime(i);
        }

        public IDataReader GetData(int i)
        {
            return Reference.GetData(i);
        }

        /// <summary>
        /// What counts as null is decided by the referenced record; DataRecordBase, for example,
        /// only treats DBNull as null.
        /// </summary>
        public bool IsDBNull(int i)
        {
            return Reference.IsDBNull(i);
        }

        public int FieldCount => Reference.FieldCount;

        /// <summary>
        /// Reference is already typed as IDataRecord, so its indexers are called directly, with its
        /// own name-matching rules.
        /// </summary>
        public object this[int i] => Reference[i];

        public object this[string column] => Reference[column];
    }
}
