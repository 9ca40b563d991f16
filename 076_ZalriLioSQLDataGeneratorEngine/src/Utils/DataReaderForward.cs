/*
 * Implements IDataReader by passing every member straight through to the reader held in Reference.
 * A caller can hand out one wrapper object and later point it at another reader by reassigning
 * Reference. Every member except Dispose dereferences Reference without a check, so those members
 * throw NullReferenceException while Reference is unset. Closing or disposing the wrapper closes
 * or disposes the referenced reader as well.
 */
using System;
using System.Data;

namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
    /// <summary>
    /// Forward all operations directly to contained instance
    /// </summary>
    internal class DataReaderForward : IDataReader
    {
        /// <summary>
        /// Forwarding to NULL reference is undefined
        /// </summary>
        internal IDataReader Reference { get; set; }

        /// <summary>
        /// Leaves Reference null, so it must be assigned before any member other than Dispose is
        /// called.
        /// </summary>
        public DataReaderForward()
        {

        }

        public DataReaderForward(IDataReader reference)
        {
            // Stores the reader reference itself; the wrapper and any other holder share one
            // cursor position.
            Reference = reference;
        }

        public void Dispose()
        {
            // The null-conditional makes Dispose the only member that tolerates an unset
            // Reference; otherwise the referenced reader is disposed, so the wrapper effectively
            // owns its lifetime.
            Reference?.Dispose();
        }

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
            // How many values are copied when the array and the field count differ is decided
            // entirely by the referenced reader.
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

        public bool IsDBNull(int i)
        {
            return Reference.IsDBNull(i);
        }

        public int FieldCount => Reference.FieldCount;

        /// <summary>
        /// Indexer reads go through the referenced reader's IDataRecord indexers, so the rules for
        /// name lookup, such as case and duplicate names, are the referenced reader's own.
        /// </summary>
        public object this[int i] => ((IDataRecord) Reference)[i];

        public object this[string column] => ((IDataRecord) Reference)[column];

        /// <summary>
        /// Closes the shared underlying reader; to reuse the wrapper afterwards, Reference has to
        /// be pointed at another reader.
        /// </summary>
        public void Close()
        {
            Reference.Close();
        }

        public DataTable GetSchemaTable()
        {
            return Reference.GetSchemaTable();
        }

        /// <summary>
        /// Moving to the next result set moves the underlying reader, so every holder of that
        /// reader sees the change.
        /// </summary>
        public bool NextResult()
        {
            return Reference.NextResult();
        }

        /// <summary>
        /// Advances the shared underlying reader, so any other code holding the same reader also
        /// sees the new row.
        /// </summary>
        public bool Read()
        {
            return Reference.Read();
        }

        public int Depth => Reference.Depth;

        public bool IsClosed => Reference.IsClosed;

        public int RecordsAffected => Reference.RecordsAffected;
    }
}
