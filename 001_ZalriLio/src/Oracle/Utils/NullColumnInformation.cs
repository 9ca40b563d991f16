using System;
using System.ComponentModel;
using System.Data;
using System.IO;

namespace ZalriLio.Oracle.Utils
{
    /// <summary>
    /// Class encapsulating null columns in an Oracle record
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class NullColumnInformation
    {
        private readonly byte[] m_Data;

        /// <summary>
        /// One bit per column, rounded up to whole bytes: 9 columns need 2 bytes, and 0 columns
        /// need 0 bytes.
        /// </summary>
        private static int GetArrayLength(int fieldCount)
        {
            return (int)Math.Ceiling(fieldCount / 8.0);
        }

        /// <summary>
        /// Create a new <see cref="NullColumnInformation"/>
        /// </summary>
        /// <param name="fieldCount">The number of columns in the target records</param>
        public NullColumnInformation(int fieldCount)
        {
            m_Data = new byte[GetArrayLength(fieldCount)];
        }

        /// <summary>
        /// Set the nullness information from the content of a record
        /// </summary>
        /// <param name="record"></param>
        public void Set(IDataRecord record)
        {
            // All bits are cleared first, because SetNull only ever sets bits and values from the
            // previous record would otherwise remain.
            Array.Clear(m_Data, 0, m_Data.Length);

            for (int i = 0; i < record.FieldCount; i++)
            {
                if (record.IsDBNull(i))
                    SetNull(i);
            }
        }

        /// <summary>
        /// Set the nullness information from the content of an object array
        /// </summary>
        /// <param name="row"></param>
        public void Set(object[] row)
        {
            Array.Clear(m_Data, 0, m_Data.Length);

            // The row must not have more entries than the field count given at construction, or
            // SetNull indexes past the array.
            for (int i = 0; i < row.Length; i++)
            {
                if (DatabaseUtils.IsNullOrDBNull(row[i]))
                    SetNull(i);
            }
        }

        private void SetNull(int index)
        {
            int bitNum;
            // For example column 10 is bit 2 of byte 1.
            var byteNum = Math.DivRem(index, 8, out bitNum);

            var value = m_Data[byteNum];
            value |= (byte)(1 << bitNum);
            m_Data[byteNum] = value;
        }

        /// <summary>
        /// Determine if a particular column is set to null
        /// </summary>
        /// <param name="index">The 0-based column index</param>
        public bool IsNull(int index)
        {
            int bitNum;
            var byteNum = Math.DivRem(index, 8, out bitNum);
            // The shift binds before the AND, so this tests the single bit for the column.
            return (m_Data[byteNum] & 1 << bitNum) != 0;
        }

        /// <summary>
        /// Read the null information from a stream
        /// </summary>
        /// <param name="reader">The stream to read the information from</param>
        public void ReadFrom(BinaryReader reader)
        {
            // The length is fixed by the field count, so the reader and the writer must use the
            // same column count for the data to line up.
            reader.Read(m_Data, 0, m_Data.Length);
        }

        /// <summary>
        /// Write the null information to a stream
        /// </summary>
        /// <param name="writer">The stream to write the information to</param>
        public void WriteTo(BinaryWriter writer)
        {
            writer.Write(m_Data);
        }
    }
}
