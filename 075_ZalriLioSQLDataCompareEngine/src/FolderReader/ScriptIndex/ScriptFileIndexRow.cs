/*
 * Represents one indexed script row: parallel arrays of column IDs and values, the row's position
 * in its script and the script's ordinal. Incoming values are reduced to a small set of storable
 * types: SqlDecimal for integers, booleans, dates and decimals, SqlDouble for floating-point
 * numbers, string for text and byte arrays for blobs. Write encodes the row into the cache format,
 * with type flags and lengths packed into 16-bit headers. DoCompare converts stored values back
 * through the field's SQL type with a one-row, one-column reader before comparing them.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using System.Text;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader.ScriptIndex
{
    class ScriptFileIndexRow
    {
        /// <summary>
        /// Parallel to the column-ID array: value i belongs to column ID i.
        /// </summary>
        private readonly object[] m_IndexValues;
        private readonly ushort[] m_IndexColumns;
        /// <summary>
        /// The position reported by the parser for the row, paired with the byte-sized ordinal of
        /// the script file.
        /// </summary>
        private readonly uint m_FileOffset;
        private readonly byte m_FileNumber;

        #region Public accessors

        internal uint FileOffset { get { return m_FileOffset; } }
        internal byte FileNumber { get { return m_FileNumber; } }

        #endregion

        #region Constructor that takes in an array of values and its index

        internal ScriptFileIndexRow(ushort[] indexColumns, object[] indexValues, uint fileOffset, byte fileNumber)
        {
            Aver.Equals(indexColumns.Length, indexValues.Length, "Corrupt Index. Mismatch between number of columns and number of values in the row");
            m_IndexColumns = indexColumns;

            #region Convert all of the column values to something safe that can be serialized

            // Keeps a converted copy; the caller's array is not stored.
            m_IndexValues = ConvertSafelyObjectValues(indexValues);
            #endregion

            m_FileOffset = fileOffset;
            m_FileNumber = fileNumber;
        }


        /// <summary>
        /// This function converts all utilized data types to its SafeSql type
        /// It reduces the number of unsafe types stored in the index and considerably increases the speed by which they can be written
        /// </summary>
        /// <param name="val">object that needs to be converted</param>
        private static object ConvertSafeObjectValue(object val)
        {
            // A null Sql* value becomes a plain null, so the writer only has to check for null.
            // For example, SqlInt32.Null gives null, and SqlInt32 7 gives SqlDecimal 7.
            if (val == null)
                return null;

            // Integer-like values all become SqlDecimal, so they share a single encoding when
            // written.
            if (val is decimal)
                return new SqlDecimal((decimal)val);
            if (val is SqlMoney)
            {
                if (((SqlMoney)val).IsNull)
                    return null;
                return ((SqlMoney)val).ToSqlDecimal();
            }
            if (val is SqlDecimal)
            {
                if (((SqlDecimal)val).IsNull)
                    return null;
                return val;
            }

            if (val is long || val is ulong)
                return new SqlDecimal((long)val);
            if (val is SqlInt64)
            {
                if (((SqlInt64)val).IsNull)
                    return null;
                return new SqlDecimal(((SqlInt64)val).Value);
            }

            if (val is int || val is uint)
                return new SqlDecimal((int)val);
            if (val is SqlInt32)
            {
                if (((SqlInt32)val).IsNull)
                    return null;
                return new SqlDecimal(((SqlInt32)val).Value);
            }

            if (val is short || val is ushort)
                return new SqlDecimal((int)(short)val);
            if (val is SqlInt16)
            {
                if (((SqlInt16)val).IsNull)
                    return null;
                return new SqlDecimal(((SqlInt16)val).Value);
            }

            if (val is byte || val is sbyte)
                return new SqlDecimal((int)(byte)val);
            if (val is SqlByte)
            {
                if (((SqlByte)val).IsNull)
                    return null;
                return new SqlDecimal(((SqlByte)val).Value);
            }

            // Booleans are stored as 1 or 0, so false sorts before true.
            if (val is bool)
                return new SqlDecimal((bool)val ? 1 : 0);
            if (val is SqlBoolean)
            {
                if (((SqlBoolean)val).IsNull)
                    return null;
                return new SqlDecimal(((SqlBoolean)val).Value ? 1 : 0);
            }

            // Dates are stored as their tick count. A null SqlDateTime is checked for IsNull
            // first, like the other Sql* types.
            if (val is SqlDateTime)
            {
                if (((SqlDateTime)val).IsNull)
                    return null;
                // Tick counts keep dates in chronological order. One day is 864000000000 ticks.
                return new SqlDecimal(((SqlDateTime)val).Value.Ticks);
            }
            if (val is DateTime)
                return new SqlDecimal(((DateTime)val).Ticks);

            // Floats are widened to double, so floating-point values share a single encoding.
            if (val is float)
                return new SqlDouble((float)val);
            if (val is double)
                return new SqlDouble((double)val);

            if (val is SqlSingle)
            {
                if (((SqlSingle)val).IsNull)
                    return null;
                return new SqlDouble(((SqlSingle)val).Value);
            }
            if (val is SqlDouble)
            {
                if (((SqlDouble)val).IsNull)
                    return null;
                return val;
            }

            // Text values stay as plain strings; the writer encodes them as UTF-8.
            if (val is string)
                return val;
            if (val is SqlString)
            {
                if (((SqlString)val).IsNull)
                    return null;
                return ((SqlString)val).Value;
            }
            if (val is SqlXml)
            {
                if (((SqlXml)val).IsNull)
                    return null;
                return ((SqlXml)val).Value;
            }

            // A Blob is reduced to its byte array, which the writer stores with a length limit.
            if (val is Blob)
                return ((Blob)val).ByteArray;

            //if its an object we don't recognise, fall back to its string representation
            return val.ToString();
        }

        /// <summary>
        /// Converts Array Of Objects to their safe equivalants.
        /// </summary>
        private static object[] ConvertSafelyObjectValues(object[] indexValues)
        {
            object[] indexValues2 = new object[indexValues.Length];
            for (int i = 0; i < indexValues.Length; i++)
                indexValues2[i] = ConvertSafeObjectValue(indexValues[i]);
            return indexValues2;
        }
        #endregion

        #region Get Value Information

        /// <summary>
        /// A linear scan over the column IDs. A column that is not present returns null, the same
        /// as a stored null.
        /// </summary>
        internal object GetValue(ushort columnOrdinal)
        {
            for (int i = 0; i < m_IndexColumns.Length; i++)
            {
                if (columnOrdinal == m_IndexColumns[i])
                    return m_IndexValues[i];
            }

            return null;
        }

        #endregion

        #region Writing out to file

        /// <summary>
        /// Writes little-endian, low byte first. For example, 0x1234 writes 0x34 and then 0x12.
        /// </summary>
        internal static void WriteInt16(FileStream fs, ushort value)
        {
            fs.WriteByte((byte)value);
            fs.WriteByte((byte)(value >> 8));
        }

        /// <summary>
        /// Writes four bytes, low byte first. For example, 0x01020304 writes 04 03 02 01.
        /// </summary>
        internal static void WriteInt32(FileStream fs, uint value)
        {
            fs.WriteByte((byte)value);
            fs.WriteByte((byte)(value >> 8));
            fs.WriteByte((byte)(value >> 16));
            fs.WriteByte((byte)(value >> 24));
        }

        /// <summary>
        /// Layout: a ushort column count, then for each column a ushort ID and a ushort header,
        /// with the type in the low 3 bits and a length or size above them, followed by any
        /// payload. The row ends with the uint file offset and the file-number byte.
        /// MappedFileReader.ReadScriptFileIndexRow decodes this layout.
        /// </summary>
        internal void Write(FileStream fs, ScriptFileIndex sfi)
        {
            unsafe
            {
                #region Write number of columns

                WriteInt16(fs, (ushort) m_IndexColumns.Length);

                #endregion

                for (int i = 0; i < m_IndexColumns.Length; i++)
                {
                    #region Write column id and then its value information

                    WriteInt16(fs, m_IndexColumns[i]);

                    ushort val = 0;
                    // A null value, or a column already forced to null, writes only the header and
                    // no payload.
                    if (m_IndexValues[i] == null || sfi.IsForceColumnNull(m_IndexColumns[i]))
                    {
                        val |= (ushort)IndexColumnType.Null;
                        WriteInt16(fs, val);
                    }
                    else if (m_IndexValues[i] is SqlDecimal)
                    {
                        val |= (ushort)IndexColumnType.SqlDecimal;
                        SqlDecimal sqldec = (SqlDecimal) m_IndexValues[i];
                        // Data gives four 32-bit words, 16 bytes in all.
                        int[] sqlDecdata = sqldec.Data;

                        // Each of the 16 data bytes has one mask bit, set when the byte is zero:
                        // mask0 covers bytes 0-7 and mask1 covers bytes 8-15. Size starts at 4 for
                        // the precision/sign, scale and two mask bytes, plus one for each non-zero
                        // byte. On a little-endian machine, 5 gives mask0 0xFE, mask1 0xFF and
                        // size 5.
                        byte mask0 = 0;
                        byte mask1 = 0;
                        byte size = 4;
                        for (int col = 0; col < 4; col++)
                        {
                            fixed (int *ptrStart = &sqlDecdata[col])
                            {
                                byte* ptr = (byte*)ptrStart;
                                for (int row = 0; row < 4; row++ )
                                {
                                    // value of 0
                                    if (ptr[row] == 0)
                                    {
                                        int bit = col * 4 + row;

                                        if (bit < 8)
                                            mask0 |= (byte)(1 << bit);
                                        else
                                            mask1 |= (byte)(1 << (bit - 8));
                                    }
                                    else // non-zero
                                        size++;
                                }
                            }
                        }

                        // The largest size is 4 + 16 = 20, so 20 << 3 fits easily alongside the 3
                        // type bits.
                        val |= (ushort)(size << 3);
                        WriteInt16(fs, val);

                        // Precision is at most 38, which fits in 7 bits, leaving the top bit for
                        // the sign.
                        fs.WriteByte((byte)(sqldec.Precision | ((sqldec.IsPositive ? 1 : 0) << 7)));
                        fs.WriteByte(sqldec.Scale);
                        fs.WriteByte(mask0);
                        fs.WriteByte(mask1);

                        // Only non-zero bytes are written, in the same order as the mask bits, so
                        // a reader can restore the zeros from the masks.
                        for (int col = 0; col < 4; col++)
                        {
                            fixed (int* ptrStart = &sqlDecdata[col])
                            {
                                byte* ptr = (byte*)ptrStart;
                                for (int row = 0; row < 4; row++)
                                {
                                    // only non-zero bytes are written
                                    if (ptr[row] != 0)
                                        fs.WriteByte(ptr[row]);
                                }
                            }
                        }
                    }
                    else if (m_IndexValues[i] is SqlDouble)
                    {
                        val |= (ushort)IndexColumnType.SqlDouble;
                        double d = ((SqlDouble) m_IndexValues[i]).Value;

                        val |= (ushort) IndexColumnType.DoubleZero;

                        WriteInt16(fs, val);

                        // Reinterprets the double's 64 bits as an integer, with no numeric
                        // conversion, and writes them as two halves, low half first.
                        ulong data = *( (ulong*) &d);

                        WriteInt32(fs, (uint) data);
                        WriteInt32(fs, (uint)(data >> 32));
                    }
                    else if (m_IndexValues[i] is StringBuilder || m_IndexValues[i] is string)
                    {
                        // Strings are stored as UTF-8. At the 1800-byte limit the header holds
                        // 1800 << 3 = 14400, which still fits in a ushort.
                        byte[] data = Encoding.UTF8.GetBytes((m_IndexValues[i]).ToString());
                        if (data.Length > 1800)
                        {
                            // An oversized value is written as Null and its column is marked, so
                            // the remaining rows written by this index also store that column as
                            // Null.
                            val = (ushort) IndexColumnType.Null;
                            sfi.SetForceColumnNull(m_IndexColumns[i]);
                            WriteInt16(fs, val);
                        }
                        else
                        {
                            val |= (ushort)IndexColumnType.String;
                            val |= (ushort)(data.Length << 3);

                            WriteInt16(fs, val);
                            fs.Write(data, 0, data.Length);
                        }
                    }
                    else if (m_IndexValues[i] is byte[])
                    {
                        byte[] data = (byte[])m_IndexValues[i];
                        // Byte arrays have a lower limit of 900 bytes. Anything larger is handled
                        // the same way as an oversized string.
                        if (data.Length > 900)
                        {
                            val = (ushort) IndexColumnType.Null;
                            sfi.SetForceColumnNull(m_IndexColumns[i]);
                            WriteInt16(fs, val);
                        }
                        else
                        {
                            val |= (ushort)IndexColumnType.ByteArray;
                            val |= (ushort)(data.Length << 3);

                            WriteInt16(fs, val);
                            fs.Write(data, 0, data.Length);
                        }
                    }

                    #endregion
                }

                #region Write file offset and file number

                // The file offset and file number close every row, after all of its columns.
                WriteInt32(fs, m_FileOffset);
                fs.WriteByte(m_FileNumber);

                #endregion
            }
        }

        #endregion

        /// <summary>
        /// Wraps the stored value in a one-column reader and runs it through ProcessRowDataEx with
        /// the chosen side's SQL type and type name, so index values are converted the same way as
        /// values read from scripts.
        /// </summary>
        static object HandleTyping(object o, FieldPair f, ComparisonOptions co, SQLVersion version, bool binaryNewDataTypes, bool runOnTwo)
        {
            int singleColumn = 0;

            FieldPairs fis = new FieldPairs();
            fis.Add(f);

            // runOnTwo selects the second field of the pair; otherwise the first field's type and
            // type name are used.
            ZalriLio.DalbeBex.Engine.SqlType typeOfField = runOnTwo ? f.SqlType2 : f.SqlType1;

            TableReaderHelper.TypeData xData = new TableReaderHelper.TypeData();
            xData.readerTypeCount = 1;
            xData.readerTypes = new[] {typeOfField};
            xData.typeInfo = null;
            xData.typeNames = new[]{runOnTwo ? f.Field2.Field.TypeName : f.Field1.Field.TypeName};
            
            object outval = TableReaderHelper.ProcessRowDataEx(
                new TypeConversionReader(o), ref singleColumn, 0, xData, co, version, binaryNewDataTypes, fis, runOnTwo);

            if (outval is string && typeOfField == ZalriLio.DalbeBex.Engine.SqlType.DateTimeOffset)
                outval = GetDateTimeOffset(outval as string);

            if (outval is CLR && xData.typeNames[0] == "hierarchyid")
                outval = new HeirachyIDEmulator(((CLR) outval).ByteArray);

            // Trailing spaces are trimmed and the text is Unicode-normalised, so "abc " and "abc"
            // compare as the same value.
            if (outval is string)
                outval = ((string) outval).TrimEnd(' ').Normalize();
            return outval;
        }

        static object GetDateTimeOffset(string val)
        {
            // Parses using the current culture and throws FormatException on text it cannot read.
            return DateTimeOffset.Parse(val);
        }

        /// <summary>
        /// Converts o1 with the first side's type and o2 with the second side's type. A null is
        /// passed through unconverted, and the result of CompareValues is returned unchanged.
        /// </summary>
        internal static int DoCompare(object o1, object o2, FieldPair fp, ComparisonOptions co, SQLVersion version, bool binaryNewDataTypes)
        {
            if (o1 != null)
                o1 = HandleTyping(o1, fp, co, version, binaryNewDataTypes, false);
            if (o2 != null)
                o2 = HandleTyping(o2, fp, co, version, binaryNewDataTypes, true);

            return Compare.CompareValues(o1, o2, fp);
        }

        #region TypeConversionReader

        /// <summary>
        /// A data reader holding exactly one row with one column, which is the wrapped object.
        /// Members the conversion does not use throw NotImplementedException.
        /// </summary>
        internal class TypeConversionReader : SQLDataCompareScriptsDataReaderBase
        {
            readonly object m_Object;
            bool m_FirstTime = true;

            internal TypeConversionReader(object o)
            {
                m_Object = o;
            }

            #region Overrides

            public override Type GetFieldType(int i)
            {
                throw new NotImplementedException();
            }

            public override DataCompareVariant GetSqlVariant(ref int sqlIndex, ComparisonOptions comparisonOptions, SQLVersion version)
            {
                throw new NotImplementedException();
            }

            public override void Dispose()
            {

            }

            #endregion

            #region Overrides of SQLDataCompareScriptsDataReaderBase

            public override int FieldCount
            {
                get { return 1; }
            }

            public override string GetName(int i)
            {
                return "Field1";
            }

            public override int GetOrdinal(string name)
            {
                return 0;
            }

            public override IEnumerable<ZalriLio.DalbeBex.ASTParser.Errors.Error> LastParseErrors()
            {
                throw new NotImplementedException();
            }

            public override bool UseLargeDataTypeMemoryObject
            {
                get { return false; }
            }

            public override int GetStringFieldLength(int i)
            {
                // Reports a string's length only for column 0. Any other column, or a value that
                // is not a string, gives -1.
                if (i>0)
                    return -1;

                if (m_Object is string)
                    return ((string) m_Object).Length;
                return -1;
            }

            public override int GetValues(object[] values)
            {
                if (values.Length < 1)
                    return 0;
                values[0] = m_Object;
                return 1;
            }

            public override bool Read()
            {
                // Returns true on the first call only, so the reader yields a single row.
                if (m_FirstTime)
                {
                    m_FirstTime = false;
                    return true;
                }
                return false;
            }

            public override object this[int colNum]
            {
                get
                {
                    // Any column at or above 1 throws, since the reader holds a single column.
                    if (colNum >= 1)
                        throw new IndexOutOfRangeException();
                    return m_Object;
                }
            }

            public override object this[string colName]
            {
                get
                {
                    throw new NotImplementedException();
                }
            }

            #endregion
        }
        #endregion
    }
}
