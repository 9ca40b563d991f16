/*
 * Appends rows of typed column values to a temporary file and reads them back by row index. Each
 * row is a null bitmap from NullColumnInformation followed by the non-null values in column order.
 * WriteObject encodes those values and ReadObject decodes them by the declared column type. Writer
 * and reader share one buffered stream, so WriteRow seeks to the end and ReadRow sets the position
 * from a recorded offset. Dispose closes the streams and removes the file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using Devart.Data.Oracle;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.IO;

namespace ZalriLio.Oracle.Utils
{
    /// <summary>
    /// Store a number of database rows on disk in a compressed format
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class RowStore : IDisposable
    {
        private static readonly TemporaryFileManager s_TempFiles = new TemporaryFileManager("RGORCL_ROWSTORE");

        private readonly string m_TempFile;
        private readonly IList<Type> m_FieldTypes;
        private readonly BinaryWriter m_Writer;
        private readonly BinaryReader m_Reader;
        private readonly NullColumnInformation m_NullCols;
        /// <summary>
        /// Start offsets of rows that begin at or below uint.MaxValue, kept as 4-byte values; rows
        /// starting later go into m_LongRowPositions.
        /// </summary>
        private readonly List<uint> m_RowPositions = new List<uint>();
        private readonly List<long> m_LongRowPositions = new List<long>();

        /// <summary>
        /// Opens the store with the specifed column types
        /// </summary>
        /// <param name="fieldTypes">The types of columns</param>
        public RowStore(IList<Type> fieldTypes)
        {
            if (fieldTypes == null)
                throw new ArgumentNullException("fieldTypes");

            m_FieldTypes = fieldTypes;
            m_NullCols = new NullColumnInformation(fieldTypes.Count);

            // Open a file stream and associated streams
            m_TempFile = s_TempFiles.GetNewTempFile();
            var stream = new BufferedStream(new FileStream(m_TempFile, FileMode.Create, FileAccess.ReadWrite));
            m_Writer = new BinaryWriter(stream, Encoding.UTF8);
            m_Reader = new BinaryReader(stream, Encoding.UTF8);
        }

        /// <summary>
        /// Write a row of data to the store
        /// </summary>
        /// <param name="data"></param>
        /// <returns>Index of the row just written</returns>
        public int WriteRow(object[] data)
        {
            if (data.Length != m_FieldTypes.Count)
                throw new ArgumentException("data does not have correct number of entries", "data");

            // Position at the end of the stream
            m_Writer.BaseStream.Seek(0, SeekOrigin.End);

            int index;
            // Rows are only appended, so offsets only grow: once one exceeds uint.MaxValue every
            // later row lands in the long list, indexed after all short ones. Example: with 3
            // short offsets, the first long row gets index 3 and sits in m_LongRowPositions[0].
            long pos = m_Writer.BaseStream.Position;
            if (pos > uint.MaxValue)
            {
                index = m_RowPositions.Count + m_LongRowPositions.Count;
                m_LongRowPositions.Add(pos);
            }
            else
            {
                index = m_RowPositions.Count;
                m_RowPositions.Add((uint)pos);
            }

            m_NullCols.Set(data);
            // The bitmap has a fixed size of fieldCount/8 rounded up bytes (10 columns give 2), so
            // ReadRow can read it before any values.
            m_NullCols.WriteTo(m_Writer);
            for (int i = 0; i < data.Length; i++)
            {
                // Null columns write no bytes; the bitmap alone records them.
                if (DatabaseUtils.IsNullOrDBNull(data[i]))
                    continue;

                // The runtime type must equal the declared column type exactly, since ReadObject
                // picks the decoder from the declared type, not from the data.
                if (data[i].GetType() != m_FieldTypes[i])
                    throw new ArgumentException("Column " + i + " field types do not match");

                WriteObject(data[i]);                        
            }

            return index;
        }

        /// <summary>
        /// Each branch has a matching read in ReadObject; OracleString and OracleNumber are written
        /// through their Value and read back as a string and a decimal.
        /// </summary>
        private void WriteObject(object o)
        {
            // Efficiently write common .NET types
            var s = o as String;
            if (s != null)
                m_Writer.Write(s);
            else if (o is decimal)
                m_Writer.Write((decimal)o);
            else if (o is OracleString)
                m_Writer.Write(((OracleString)o).Value);
            else if (o is OracleNumber)
                m_Writer.Write(((OracleNumber)o).Value);
            else if (o is OracleBinary)
            {
                var binary = (OracleBinary)o;
                // The length goes first so ReadObject can read it as a 32-bit count and then
                // exactly that many bytes.
                m_Writer.Write(binary.Length);
                m_Writer.Write(binary.Value);
            }
            else
                throw new ArgumentException("Unknown object type " + o.GetType());
        }

        /// <summary>
        /// Takes an index returned by WriteRow and maps it to its offset with the same split; with
        /// a StringCache, each string read is replaced by what cache.Cache returns.
        /// </summary>
        public object[] ReadRow(int row, StringCache cache = null)
        {
            // Seek to the row
            m_Reader.BaseStream.Position = row < m_RowPositions.Count ? 
                m_RowPositions[row] : 
                m_LongRowPositions[row - m_RowPositions.Count];

            // Read the null columns
            m_NullCols.ReadFrom(m_Reader);

            // Read the objects
            var ro = new object[m_FieldTypes.Count];
            for (int i = 0; i < ro.Length; i++)
            {
                // Any column flagged in the bitmap comes back as DBNull.Value.
                ro[i] = m_NullCols.IsNull(i) ? DBNull.Value : ReadObject(i, cache);
            }

            return ro;
        }

        private object ReadObject(int index, StringCache cache)
        {
            var t = m_FieldTypes[index];

            if (t == typeof(string))
                return ReadString(cache);
            if (t == typeof(decimal))
                return m_Reader.ReadDecimal();
            if (t == typeof(OracleString))
                return new OracleString(ReadString(cache));
            if (t == typeof(OracleNumber))
                return new OracleNumber(m_Reader.ReadDecimal());
            if (t == typeof(OracleBinary))
            {
                var count = m_Reader.ReadInt32();
                return new OracleBinary(m_Reader.ReadBytes(count));
            }

            throw new ArgumentException("Unknown object type " + t);
        }

        private string ReadString(StringCache cache)
        {
            var s = m_Reader.ReadString();
            return cache == null ? s : cache.Cache(s);
        }

        /// <summary>
        /// Reader and writer share one stream, and both are closed before the temporary file is
        /// deleted through the manager that created it.
        /// </summary>
        public void Dispose()
        {
            if (m_Reader != null)
                m_Reader.Close();
            if (m_Writer != null)
                m_Writer.Close();
            if (m_TempFile != null)
                s_TempFiles.DeleteFile(m_TempFile);
        }
    }
}
