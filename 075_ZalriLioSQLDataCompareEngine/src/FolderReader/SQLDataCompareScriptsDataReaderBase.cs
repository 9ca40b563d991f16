/*
 * Implements IDCDataReader for rows read from script files. Derived classes supply raw field
 * values through the indexers, and this class converts them into IDataReader and SqlTypes results.
 * Numeric getters cast the stored object to SqlDecimal, or to SqlDouble for floating values, and
 * convert it. Binary getters decode hexadecimal text that starts with "0x", and a null stored
 * value counts as DBNull. Schema, nested-data, SqlValue, SqlXml and collation calls throw
 * NotImplementedException, NextResult always returns false, and Close runs the derived Dispose
 * before marking the reader closed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Text;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Errors;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ParseError = ZalriLio.DalbeBex.ASTParser.Errors.Error;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL.Server;
using Insert = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.Insert;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader
{
    internal abstract class SQLDataCompareScriptsDataReaderBase : IDCDataReader
    {
        /// <summary>
        /// Set only by Close and reported by IsClosed.
        /// </summary>
        private bool m_Closed;

        public abstract Type GetFieldType(int i);
        public abstract DataCompareVariant GetSqlVariant(ref int sqlIndex, ComparisonOptions comparisonOptions, SQLVersion version);
        public abstract string GetName(int i);
        public abstract int GetValues(Object[] values);
        public abstract int GetOrdinal(string name);
        public abstract object this[string colName] { get; }
        public abstract object this[int colNum] { get; }
        public abstract int GetStringFieldLength(int i);
        public abstract IEnumerable<ParseError> LastParseErrors();
        public abstract bool UseLargeDataTypeMemoryObject { get; }
        public abstract int FieldCount { get; }

        public DataTable GetSchemaTable()
        {
            throw new NotImplementedException();
        }

        public IDataReader GetData(int i)
        {
            throw new NotImplementedException();
        }

        public bool IsBackup
        {
            get { return false; }
        }

        public object GetSqlValue(int i)
        {
            throw new NotImplementedException();
        }

        public System.Data.SqlTypes.SqlXml GetSqlXml(int i)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The Sql getters share one pattern: a null stored value gives the type's Null, and
        /// otherwise the value must be a SqlDecimal, converted with its ToSqlXxx method; any other
        /// stored type makes the cast throw InvalidCastException.
        /// </summary>
        public System.Data.SqlTypes.SqlBoolean GetSqlBoolean(int i)
        {
            if (IsDBNull(i))
            {
                return SqlBoolean.Null;
            }
            return ((SqlDecimal)this[i]).ToSqlBoolean();
        }

        public System.Data.SqlTypes.SqlByte GetSqlByte(int i)
        {
            if (IsDBNull(i))
            {
                return SqlByte.Null;
            }
            return ((SqlDecimal)this[i]).ToSqlByte();
        }

        public System.Data.SqlTypes.SqlGuid GetSqlGuid(int i)
        {
            if (IsDBNull(i))
            {
                return SqlGuid.Null;
            }
            // Goes through GetGuid, so the value is parsed from its string form.
            return new SqlGuid(GetGuid(i));
        }

        public System.Data.SqlTypes.SqlInt16 GetSqlInt16(int i)
        {
            if (IsDBNull(i))
            {
                return SqlInt16.Null;
            }
            return ((SqlDecimal)this[i]).ToSqlInt16();
        }

        public System.Data.SqlTypes.SqlInt32 GetSqlInt32(int i)
        {
            if (IsDBNull(i))
            {
                return SqlInt32.Null;
            }
            return ((SqlDecimal)this[i]).ToSqlInt32();
        }

        public System.Data.SqlTypes.SqlInt64 GetSqlInt64(int i)
        {
            if (IsDBNull(i))
            {
                return SqlInt64.Null;
            }
            return ((SqlDecimal)this[i]).ToSqlInt64();
        }

        public System.Data.SqlTypes.SqlSingle GetSqlSingle(int i)
        {
            if (IsDBNull(i))
            {
                return SqlSingle.Null;
            }
            // Floating values may be stored as SqlDouble; anything else is treated as SqlDecimal.
            if (this[i] is SqlDouble)
            {
                return ((SqlDouble)this[i]).ToSqlSingle();
            }
            return ((SqlDecimal)this[i]).ToSqlSingle();
        }

        public System.Data.SqlTypes.SqlDouble GetSqlDouble(int i)
        {
            if (IsDBNull(i))
            {
                return SqlDouble.Null;
            }
            if (this[i] is SqlDouble)
            {
                return (SqlDouble)this[i];
            }

            return ((SqlDecimal)this[i]).ToSqlDouble();
        }

        public System.Data.SqlTypes.SqlMoney GetSqlMoney(int i)
        {
            if (IsDBNull(i))
            {
                return SqlMoney.Null;
            }
            return ((SqlDecimal)this[i]).ToSqlMoney();
        }

        public System.Data.SqlTypes.SqlDecimal GetSqlDecimal(int i)
        {
            if (IsDBNull(i))
            {
                return SqlDecimal.Null;
            }
            return (SqlDecimal)this[i];
        }

        public System.Data.SqlTypes.SqlDateTime GetSqlDateTime(int i)
        {
            if (IsDBNull(i))
            {
                return SqlDateTime.Null;
            }
            return new SqlDateTime(GetDateTime(i));
        }

        public System.Data.SqlTypes.SqlString GetSqlString(int i)
        {
            if (IsDBNull(i))
            {
                return SqlString.Null;
            }
            return new SqlString(GetString(i));
        }

        /// <summary>
        /// A string value is read as a literal of the form 0x followed by hex digits, a to f in
        /// either case. A missing value gives a null string and returns
        /// SqlBinary.Null.
        /// </summary>
        public System.Data.SqlTypes.SqlBinary GetSqlBinary(int i)
        {
            // A stored byte array is wrapped directly, with no hex decoding.
            if (this[i] is byte[])
            {
                return new SqlBinary((byte[])this[i]);
            }

            string hexString = GetString(i);
            if (string.IsNullOrEmpty(hexString))
            {
                return SqlBinary.Null;
            }

            // An odd digit count is read as SQL Server does, with a leading 0: "0xabc" is 0x0abc.
            if (hexString.Length > 2 && (hexString.Length & 1) == 1)
            {
                hexString = "0x0" + hexString.Substring(2);
            }
            // Example: "0xabc" is padded to "0x0abc", of length 6, giving byteLen 2. A
            // one-character string is not padded, gives byteLen -1 and throws, while "0x" alone
            // gives an empty array.
            int byteLen = (hexString.Length - 2) >> 1;
            if (byteLen < 0)
            {
                throw new InvalidOperationException("Failed to create binary value from string " + hexString);
            }
            var result = new byte[byteLen];
            int copyIndex = 0;
            // Each pair of digits after "0x" forms one byte, high nibble first: "1F" gives 0x1F,
            // which is 31.
            for (int i2 = 2; i2 < hexString.Length; i2 += 2)
            {
                char c1 = char.ToLowerInvariant(hexString[i2]);
                char c2 = char.ToLowerInvariant(hexString[i2 + 1]);
                result[copyIndex] = (byte)(((c1 >= 'a' && c1 <= 'f') ? c1 - 'a' + 10 : c1 - '0') << 4);
                result[copyIndex++] += (byte)((c2 >= 'a' && c2 <= 'f') ? c2 - 'a' + 10 : c2 - '0');
            }
            return new SqlBinary(result);
        }

        public string CollationNameFromId(int id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Unlike the Sql getters, these plain getters have no null check; the stored value must be
        /// a non-null SqlDecimal.
        /// </summary>
        public bool GetBoolean(int i)
        {
            return Convert.ToBoolean(((SqlDecimal)this[i]).ToSqlBoolean().Value);
        }

        public byte GetByte(int i)
        {
            return Convert.ToByte(((SqlDecimal)this[i]).ToSqlByte().Value);
        }

        public char GetChar(int i)
        {
            // The number is converted through a byte, so it must fit 0 to 255; for example, 65
            // gives 'A'.
            return Convert.ToChar(((SqlDecimal)this[i]).ToSqlByte().Value);
        }

        /// <summary>
        /// Follows the IDataReader convention: a null buffer returns the total byte count, and
        /// otherwise up to length bytes from fieldOffset are decoded into buffer at bufferoffset,
        /// with the count returned. Only StringBuilder values are read; anything else, or an empty
        /// value, returns 0.
        /// </summary>
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            var colvalue = this[i] as StringBuilder;
            //2 chars per byte
            if (colvalue == null || colvalue.Length == 0)
            {
                return 0;
            }
            //Assuming hexadecimal 
            long dataLength = (colvalue.Length - 2) / 2;
            if (buffer == null)
            {
                return dataLength;
            }

            long count = 0;
            // Positions past the data end or past the buffer end are skipped rather than thrown
            // on. Example: with dataLength 2, fieldOffset 1 and length 4, only byte 1 is written
            // and the result is 1.
            for (long dataIndex = fieldOffset; dataIndex < fieldOffset + length; dataIndex++)
            {
                // Step 1: Check for array limits (first for reading, then for writing)
                // Step 2: If within limits, do the processing
                // Step 3: increment the indices
                if (dataIndex < dataLength)
                {
                    if ((bufferoffset + (dataIndex - fieldOffset)) < buffer.Length)
                    {
                        //2 because of 0x
                        var c1 = char.ToLowerInvariant(colvalue[2 + (int)(dataIndex * 2)]);
                        var c2 = char.ToLowerInvariant(colvalue[2 + (int)(dataIndex * 2) + 1]);
                        buffer[dataIndex - fieldOffset + bufferoffset] = (byte)(((c1 >= 'a' && c1 <= 'f') ? c1 - 'a' + 10 : c1 - '0') << 4);
                        buffer[dataIndex - fieldOffset + bufferoffset] += (byte)((c2 >= 'a' && c2 <= 'f') ? c2 - 'a' + 10 : c2 - '0');
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// The sqlIndex column is read as binary. The geography and geometry type names give a
        /// SpatialCLRType carrying the geography flag, any other type gives a plain CLR, and a null
        /// value gives null.
        /// </summary>
        public CLR GetSqlClr(ref int sqlIndex, TableReaderHelper.TypeData td, int fieldIndex)
        {
            //Spatial types handled slightly differently than ordinary CLR types
            bool isGeography = (td.typeNames[fieldIndex] == "geography");
            bool isGeometry = (td.typeNames[fieldIndex] == "geometry");
            SqlBinary value = GetSqlBinary(sqlIndex);
            if (!value.IsNull)
            {
                if (isGeography || isGeometry)
                {
                    return new SpatialCLRType(isGeography, value.Value);
                }
                return new CLR(value.Value);
            }
            return null;
        }

        /// <summary>
        /// Copies characters from a StringBuilder value. A null buffer returns the full length, and
        /// an offset outside the value returns 0. Example: value "abc" with fieldoffset 1, length 5
        /// and a buffer of 10 copies "bc" and returns 2.
        /// </summary>
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            var colvalue = this[i] as StringBuilder;
            if (colvalue == null || colvalue.Length == 0)
            {
                return 0;
            }
            if (buffer == null)
            {
                return colvalue.Length;
            }
            if (fieldoffset < 0 || fieldoffset >= colvalue.Length)
            {
                return 0;
            }
            long count = 0;
            for (int dataIndex = (int)fieldoffset; dataIndex < fieldoffset + length; dataIndex++)
            {
                if (dataIndex < colvalue.Length)
                {
                    if ((bufferoffset + (dataIndex - fieldoffset)) < buffer.Length)
                    {
                        buffer[dataIndex - (int)fieldoffset + bufferoffset] = (char)colvalue[dataIndex];
                        count++;
                    }
                }
            }
            return count;
        }

        public Guid GetGuid(int i)
        {
            // A null value makes GetString return null, which the Guid constructor rejects with
            // ArgumentNullException.
            return new Guid(GetString(i));
        }

        public short GetInt16(int i)
        {
            return Convert.ToInt16(((SqlDecimal)this[i]).ToSqlInt16().Value);
        }

        public int GetInt32(int i)
        {
            return Convert.ToInt32(((SqlDecimal)this[i]).ToSqlInt32().Value);
        }

        public long GetInt64(int i)
        {
            return Convert.ToInt64(((SqlDecimal)this[i]).ToSqlInt64().Value);
        }

        public float GetFloat(int i)
        {
            if (this[i] is SqlDouble)
            {
                return ((SqlDouble)this[i]).ToSqlSingle().Value;
            }
            // Non-double values go through their SqlString text to Convert.ToSingle, which parses
            // using the current culture.
            return Convert.ToSingle(((SqlDecimal)this[i]).ToSqlString().Value);
        }

        public double GetDouble(int i)
        {
            if (this[i] is SqlDouble)
            {
                return ((SqlDouble)this[i]).Value;
            }
            return ((SqlDecimal)this[i]).ToSqlDouble().Value;
        }

        public decimal GetDecimal(int i)
        {
            // Tries SqlDecimal, then SqlDouble, and falls back to Convert.ToDecimal for any other
            // stored type.
            if (this[i] is SqlDecimal)
            {
                return ((SqlDecimal)this[i]).Value;
            }
            if (this[i] is SqlDouble)
            {
                return ((SqlDouble)this[i]).ToSqlDecimal().Value;
            }
            return Convert.ToDecimal(this[i]);
        }

        public DateTime GetDateTime(int i)
        {
            // A numeric value is taken as a count of DateTime ticks; anything else is parsed from
            // its text by Convert.ToDateTime.
            if (this[i] is SqlDecimal)
            {
                return new DateTime(Convert.ToInt64(((SqlDecimal)this[i]).Value));
            }
            return Convert.ToDateTime(GetString(i));
        }

        public string GetDataTypeName(int i)
        {
            // Returns the CLR type's short name from GetFieldType, such as "String", or null when
            // no type is known.
            var colSchemaType = GetFieldType(i);
            if (colSchemaType != null)
            {
                return colSchemaType.Name;
            }
            return null;
        }

        public string GetString(int i)
        {
            // Returns the stored object's ToString, which for a StringBuilder value is its text.
            if (!IsDBNull(i))
            {
                return GetValue(i).ToString();
            }
            return null;
        }

        public object GetValue(int colNum)
        {
            return this[colNum];
        }

        /// <summary>
        /// Only a null reference counts as null here; a DBNull.Value object would not.
        /// </summary>
        public bool IsDBNull(int colNum)
        {
            return this[colNum] == null;
        }

        public int Depth { get { return 0; } }

        public bool IsClosed { get { return m_Closed; } }

        public int RecordsAffected { get { return 0; } }

        public abstract void Dispose();

        public abstract bool Read();

        /// <summary>
        /// Dispose runs first, so IsClosed turns true only after Dispose returns without throwing.
        /// </summary>
        public void Close()
        {
            Dispose();
            m_Closed = true;
        }

        /// <summary>
        /// The reader exposes a single result set.
        /// </summary>
        public bool NextResult()
        {
            return false;
        }
    }
}
