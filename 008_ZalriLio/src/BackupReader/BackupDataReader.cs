/*
 * Exposes rows read from a backup through the standard IDataReader interface. The constructor
 * turns the requested column list into two maps keyed by output ordinal: one to the schema column,
 * and one to a zero-based index into each row's value array. A "*" entry expands to every schema
 * column with a positive ColNum. Read advances the row enumerator and records which selected
 * values are null. Getters then go through the ordinal map, and most nullable forms consult that
 * null map first. Read must succeed before any row getter, since the current row and null map are
 * set only there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.IO;
using System.Text;
using ZalriLio.BackupReader.Collation;
using ZalriLio.BackupReader.MTFReader;
using ZalriLio.BackupReader.MTFReader.Xml;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader
{
    ///<summary>
    ///The class is used internally by BackupReader to hold column data.
    ///Executing the ExecuteReader method on a BackupReader returns an
    ///instance of BackupDataReader, similar to:
    ///
    ///<code>
    ///  BackupDataReader d = BackupReader.ExecuteReader()
    ///</code>
    ///
    ///All of the interface members deriving from IDataRecord have been implemented
    /// with the non-implemented methods throwing Exceptions on use. The following
    /// IDataRecord items have been implemented and throw exceptions where applicable;
    ///<blockquote>
    ///<code>
    /// FieldCount
    /// GetBoolean()
    /// GetSqlBoolean()
    /// GetByte()
    /// GetSqlByte
    /// GetBytes()
    /// GetSqlBytes()
    /// GetSqlBinary()
    /// GetChar()
    /// GetChars()
    /// GetSqlChars()
    /// GetDataTypeName()
    /// GetDateTime()
    /// GetSqlDateTime()
    /// GetDecimal()
    /// GetSqlDecimal()
    /// GetDouble()
    /// GetSqlDouble()
    /// GetFieldType()
    /// GetFloat()
    /// GetSqlSingle()
    /// GetGuid()
    /// GetSqlGuid()
    /// GetInt16()
    /// GetSqlInt16()
    /// GetInt32()
    /// GetSqlInt32()
    /// GetInt64()
    /// GetSqlInt64()
    /// GetName()
    /// GetSqlMoney()
    /// GetOrdinal()
    /// GetString()
    /// GetSqlString()
    /// GetSqlXml()
    /// GetSqlVariant()
    /// GetValue()
    /// GetValues()
    /// GetDataStream()
    /// IsDBNull()
    /// indexers
    /// </code>
    ///</blockquote>
    ///</summary>
    public sealed class BackupDataReader :
        IBackupDataReader, IDataReader, IDataRecord, IDisposable
    {
        /// <summary>
        /// Taken once in the constructor and advanced only by Read, so the reader makes a single
        /// forward pass over the rows.
        /// </summary>
        private readonly IEnumerator<IRow> m_Rows;
        /// <summary>
        /// Replaced on every Read, including the call that returns false.
        /// </summary>
        private IRow m_CurrentRow;

        internal BackupDataReader(IEnumerable<IRow> rows,
                                  ISchema schema,
                                  IList<string> columns)
        {
            m_Rows = rows.GetEnumerator();

            if (schema == null)
            {
                Logger.Default.Log("Null schema passed to BackupDataReader ctor");
                throw new ArgumentException("Schema cannot be null");
            }

            // Shared with the string indexer, which looks columns up here directly and so can
            // reach any schema column, not only the selected ones.
            m_ColumnNameMap = schema.ColumnNameMap;

            // Both maps are keyed by pos, which counts ordinals as they are emitted. For example,
            // with columns ["id","*"], where id has ColNum 1 and the schema holds ColNum 1 and 2,
            // ordinal 0 maps to index 0, "*" adds ordinal 1 to index 0 and ordinal 2 to index 1,
            // and the same column appears twice.
            m_ColumnIDSchemaMap = new Dictionary<int, ITableColumn>(columns.Count);
            m_ColumnIDIDMap = new Dictionary<int, int>(columns.Count);
            int pos = 0;

            for (int i = 0; i < columns.Count; i++)
            {
                // Expands in schema order, skipping null entries and columns whose ColNum is zero
                // or less, so those never receive an ordinal.
                if (columns[i] == "*")
                {
                    foreach (ITableColumn col in schema.Columns)
                        if (col != null && col.ColNum > 0)
                        {
                            // ColNum is one-based while row Values are zero-based, so ColNum 3
                            // reads Values[2].
                            m_ColumnIDIDMap.Add(pos, col.ColNum - 1);
                            m_ColumnIDSchemaMap.Add(pos, col);
                            pos++;
                        }
                }
                else
                {
                    // An unknown name aborts construction, so a reader never exists with a partial
                    // column list.
                    if (!m_ColumnNameMap.ContainsKey(columns[i]))
                    {
                        throw new BackupReaderException(string.Format("Column name '{0}' not found", columns[i]));
                    }

                    ITableColumn col = m_ColumnNameMap[columns[i]];
                    m_ColumnIDIDMap.Add(pos, col.ColNum - 1);
                    m_ColumnIDSchemaMap.Add(pos, col);
                    pos++;
                }
            }
        }

        /// <summary>
        /// Does no work; the enumerator and current row are left as they are.
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// Nested result sets are not offered, so depth is fixed at zero.
        /// </summary>
        public int Depth => 0;

        public bool IsClosed => throw new Exception("The method or operation is not implemented.");

        /// <summary>
        /// Builds the null map only when MoveNext reports a row. For three selected columns it
        /// builds a three-element array, where entry k is true when Values[m_ColumnIDIDMap[k]] is
        /// null.
        /// </summary>
        public bool Read()
        {
            try
            {
                var b = m_Rows.MoveNext();
                m_CurrentRow = m_Rows.Current;
                if (b)
                {
                    m_NullMap = new bool[m_ColumnIDIDMap.Count];
                    for (int i = 0; i < m_NullMap.Length; i++)
                    {
                        m_NullMap[i] = (m_CurrentRow.Values[m_ColumnIDIDMap[i]] == null);
                    }
                }
                return b;
            }
            catch (Exception ex)
            {
                // Failures from the row source are logged, then rethrown with their original stack
                // trace.
                Logger.Default.Log(ex);
                throw;
            }

        }

        /// <summary>
        /// Indexed by output ordinal and rebuilt on each successful Read; it stays null until the
        /// first one.
        /// </summary>
        private bool[] m_NullMap;
        /// <summary>
        /// Ordinal to schema column; this is where names and field types come from, independent of
        /// the current row.
        /// </summary>
        private readonly IDictionary<int, ITableColumn> m_ColumnIDSchemaMap;
        /// <summary>
        /// Ordinal to zero-based index into the current row's Values.
        /// </summary>
        private readonly IDictionary<int, int> m_ColumnIDIDMap;
        private readonly IDictionary<string, ITableColumn> m_ColumnNameMap;

        public void Dispose()
        {
        }

        /// <summary>
        /// Counts output ordinals, so "*" expansions and repeated columns each add to the count.
        /// </summary>
        public int FieldCount => m_ColumnIDSchemaMap.Count;

        public bool GetBoolean(int i)
        {
            // Plain getters skip the null map, so a null value surfaces as a
            // NullReferenceException. Check IsDBNull first or use the Sql form.
            return m_CurrentRow.Values[m_ColumnIDIDMap[i]].BoolValue;
        }

        public SqlBoolean GetSqlBoolean(int i)
        {
            // Sql getters check the null map and return the type's Null instead of touching the
            // value.
            if (!m_NullMap[i])
                return new SqlBoolean(m_CurrentRow.Values[m_ColumnIDIDMap[i]].BoolValue);
            else
                return SqlBoolean.Null;
        }

        public byte GetByte(int i)
        {
            return m_CurrentRow.Values[m_ColumnIDIDMap[i]].ByteValue;
        }

        public SqlByte GetSqlByte(int i)
        {
            if (!m_NullMap[i])
                return new SqlByte(m_CurrentRow.Values[m_ColumnIDIDMap[i]].ByteValue);
            else
                return SqlByte.Null;
        }

        public long GetBytes(int i,
                             long fieldOffset,
                             byte[] buffer,
                             int bufferoffset,
                             int length)
        {
            // A null value returns -1 rather than throwing. Otherwise the value's own GetBytes
            // handles the offset, buffer and length, and supplies the count.
            if (m_NullMap[i])
                return -1;

            return m_CurrentRow.Values[m_ColumnIDIDMap[i]].GetBytes(fieldOffset,
                                                                    buffer,
                                                                    bufferoffset,
                                                                    length);
        }

        public SqlBytes GetSqlBytes(int i)
        {
            // SqlBytes here and SqlBinary below both wrap the same BytesValue.
            if (!m_NullMap[i])
                return new SqlBytes(m_CurrentRow.Values[m_ColumnIDIDMap[i]].BytesValue);
            else
                return SqlBytes.Null;
        }

        public SqlBinary GetSqlBinary(int i)
        {
            if (!m_NullMap[i])
                return new SqlBinary(m_CurrentRow.Values[m_ColumnIDIDMap[i]].BytesValue);
            else
                return SqlBinary.Null;
        }

        public char GetChar(int i)
        {
            return m_CurrentRow.Values[m_ColumnIDIDMap[i]].CharValue;
        }

        public long GetChars(int i,
                             long fieldOffset,
                             char[] buffer,
                             int bufferoffset,
                             int length)
        {
            // Mirrors GetBytes: -1 for null; otherwise the value handles offsets and counts.
            if (m_NullMap[i])
                return -1;

            return m_CurrentRow.Values[m_ColumnIDIDMap[i]].GetChars(fieldOffset,
                                                                    buffer,
                                                                    bufferoffset,
                                                                    length);
        }

        public SqlChars GetSqlChars(int i)
        {
            if (!m_NullMap[i])
            {
                // Built from the value's string form.
                return new SqlChars(m_CurrentRow.Values[m_ColumnIDIDMap[i]].StringValue);
            }
            else
                return SqlChars.Null;
        }

        public string GetDataTypeName(int i)
        {
            // Throws on every call.
            throw new Exception("The method or operation is not implemented.");
        }

        public DateTime GetDateTime(int i)
        {
            return m_CurrentRow.Values[m_ColumnIDIDMap[i]].DateTimeValue;
        }

        public SqlDateTime GetSqlDateTime(int i)
        {
            if (!m_NullMap[i])
            {
                var value = m_CurrentRow.Values[m_ColumnIDIDMap[i]];
                // Smalldatetime values are read through their own property; every other type goes
                // through DateTimeValue.
                if (value.Type == BackupSqlType.sqlSmalldatetime)
                    return new SqlDateTime(value.SmallDateTimeValue);
                return new SqlDateTime(value.DateTimeValue);
            }
            return SqlDateTime.Null;
        }

        public decimal GetDecimal(int i)
        {
            // DecimalValue is a SqlDecimal; reading its Value throws SqlNullValueException when it
            // holds Null.
            return m_CurrentRow.Values[m_ColumnIDIDMap[i]].DecimalValue.Value;
        }

        public SqlDecimal GetSqlDecimal(int i)
        {
            // Returns the stored SqlDecimal as it is, with no conversion.
            return !m_NullMap[i] ? m_CurrentRow.Values[m_ColumnIDIDMap[i]].DecimalValue : SqlDecimal.Null;
        }

        public double GetDouble(int i)
        {
            return m_CurrentRow.Values[m_ColumnIDIDMap[i]].DoubleValue;
        }

        public SqlDouble GetSqlDouble(int i)
        {
            if (!m_NullMap[i])
                return new SqlDouble(m_CurrentRow.Values[m_ColumnIDIDMap[i]].DoubleValue);
            else
                return SqlDouble.Null;
        }

        public Type GetFieldType(int i)
        {
            // Resolved from the schema's Xtype rather than the row, so it works before Read.
            return BackupSqlTypeHelper.BackupSqlTypeToType(m_ColumnIDSchemaMap[i].Xtype);
        }

        public float GetFloat(int i)
        {
            return m_CurrentRow.Values[m_ColumnIDIDMap[i]].FloatValue;
        }

        public SqlSingle GetSqlSingle(int i)
        {
            if (!m_NullMap[i])
                return new SqlSingle(m_CurrentRow.Values[m_ColumnIDIDMap[i]].FloatValue);
            else
                return SqlSingle.Null;
        }

        public Guid GetGuid(int i)
        {
            // Unlike the other plain getters, a null value yields Guid.Empty. The Guid byte-array
            // constructor needs exactly 16 bytes and throws ArgumentException otherwise.
            return !m_NullMap[i] ? new Guid(m_CurrentRow.Values[m_ColumnIDIDMap[i]].BytesValue) : Guid.Empty;
        }

        public SqlGuid GetSqlGuid(int i)
        {
            if (!m_NullMap[i])
                return new SqlGuid(m_CurrentRow.Values[m_ColumnIDIDMap[i]].BytesValue);
            else
                return SqlGuid.Null;
        }

        public short GetInt16(int i)
        {
            return m_CurrentRow.Values[m_ColumnIDIDMap[i]].ShortValue;
        }

        public SqlInt16 GetSqlInt16(int i)
        {
            if (!m_NullMap[i])
                return new SqlInt16(m_CurrentRow.Values[m_ColumnIDIDMap[i]].ShortValue);

            return SqlInt16.Null;
        }

        public int GetInt32(int i)
        {
            return m_CurrentRow.Values[m_ColumnIDIDMap[i]].IntValue;
        }

        public SqlInt32 GetSqlInt32(int i)
        {
            if (!m_NullMap[i])
                return new SqlInt32(m_CurrentRow.Values[m_ColumnIDIDMap[i]].IntValue);

            return SqlInt32.Null;
        }

        public long GetInt64(int i)
        {
            return m_CurrentRow.Values[m_ColumnIDIDMap[i]].LongValue;
        }

        public SqlInt64 GetSqlInt64(int i)
        {
            if (!m_NullMap[i])
                return new SqlInt64(m_CurrentRow.Values[m_ColumnIDIDMap[i]].LongValue);

            return SqlInt64.Null;
        }

        public string GetName(int i)
        {
            return m_ColumnIDSchemaMap[i].Name;
        }

        public SqlMoney GetSqlMoney(int i)
        {
            if (!m_NullMap[i])
            {
                var value = m_CurrentRow.Values[m_ColumnIDIDMap[i]];
                // Money and smallmoney each convert through their own value; a non-null value of
                // any other type also falls through to SqlMoney.Null.
                if (value.Type == BackupSqlType.sqlMoney)
                    return value.MoneyValue.ToSqlMoney();
                if (value.Type == BackupSqlType.sqlSmallmoney)
                    return value.SmallMoneyValue.ToSqlMoney();
            }
            return SqlMoney.Null;
        }

        public int GetOrdinal(string name)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public string GetString(int i)
        {
            // Null comes back as a null reference rather than DBNull.Value.
            if (!m_NullMap[i])
                return m_CurrentRow.Values[m_ColumnIDIDMap[i]].StringValue;

            return null;
        }

        public SqlString GetSqlString(int i)
        {
            if (!m_NullMap[i])
            {
                var value = m_CurrentRow.Values[m_ColumnIDIDMap[i]];
                // XML is read as a stream, parsed into a memory buffer and decoded as UTF-16. Both
                // streams are disposed when the method returns.
                if (value.Type == BackupSqlType.sqlXml)
                {
                    using var stream = value.GetDataStream();
                    if (stream == null)
                        return SqlString.Null;

                    using var ms = new MemoryStream();
                    MTFReader.Xml.Parser.Parse(stream, ms);
                    return new SqlString(Encoding.Unicode.GetString(ms.ToArray()));
                }
                // A non-null entry whose string form is null is also reported as SqlString.Null.
                string s = value.StringValue;
                return s != null ? new SqlString(s) : SqlString.Null;
            }
            return SqlString.Null;
        }

        public SqlXml GetSqlXml(int i)
        {
            if (!m_NullMap[i])
                return m_CurrentRow.Values[m_ColumnIDIDMap[i]].XmlValue;
            return SqlXml.Null;
        }

        public ISqlVariant GetSqlVariant(int i)
        {
            return !m_NullMap[i] ? m_CurrentRow.Values[m_ColumnIDIDMap[i]].VariantValue : null;
        }

        public string GetSqlTime(int i)
        {
            // The time, date, datetime2 and datetimeoffset getters return the value's string form,
            // or null for a null value.
            return !m_NullMap[i] ? m_CurrentRow.Values[m_ColumnIDIDMap[i]].TimeValue : null;
        }

        public string GetSqlDate(int i)
        {
            return !m_NullMap[i] ? m_CurrentRow.Values[m_ColumnIDIDMap[i]].DateValue : null;
        }

        public string GetSqlDateTime2(int i)
        {
            return !m_NullMap[i] ? m_CurrentRow.Values[m_ColumnIDIDMap[i]].DateTime2Value : null;
        }

        public string GetSqlDateTimeOffset(int i)
        {
           return !m_NullMap[i] ? m_CurrentRow.Values[m_ColumnIDIDMap[i]].DateTimeOffsetValue : null;
        }

        public Object GetValue(int i)
        {
            // Null values return a null reference rather than DBNull.Value.
            if (m_NullMap[i])
                return null;
            if (!m_ColumnIDIDMap.TryGetValue(i, out var columnIdValue))
                throw new BackupReaderException($"Column number {i} not found");
            return m_CurrentRow.Values[columnIdValue].GetValue();
        }

        public int GetValues(object[] values)
        {
            // Copies only as many values as both sides hold. With FieldCount 5 and a 3-slot array,
            // slots 0 to 2 are filled and 3 is returned. Nulls are detected on the row directly
            // rather than through the null map.
            int i = Math.Min(FieldCount, values.Length);
            for (int j = 0; j < i; j++)
            {
                values[j] = (m_CurrentRow.Values[m_ColumnIDIDMap[j]] == null) ? null : m_CurrentRow.Values[m_ColumnIDIDMap[j]].GetValue();
            }
            return i;
        }

        public Stream GetDataStream(int i)
        {
            // Gives stream access to the value's data, or null when the value is null.
            return !m_NullMap[i] ? m_CurrentRow.Values[m_ColumnIDIDMap[i]].GetDataStream() : null;
        }

        public bool IsDBNull(int i)
        {
            // Reads the row itself rather than m_NullMap; after a successful Read both give the
            // same answer.
            return m_CurrentRow.Values[m_ColumnIDIDMap[i]] == null;
        }

        public object this[string name]
        {
            get
            {
                // Bypasses the ordinal maps and turns ColNum into a zero-based index directly.
                if (!m_ColumnNameMap.ContainsKey(name))
                {
                    throw new BackupReaderException("Unknown column name in indexer");
                }
                ITableColumn col = m_ColumnNameMap[name];
                var v = m_CurrentRow.Values[col.ColNum - 1];
                if (v != null)
                    return v.GetValue();
                return null;
            }
        }

        /// <summary>
        /// Same path as GetValue, including null for null values.
        /// </summary>
        public Object this[int i] => GetValue(i);

        public string CollationNameFromId(int id)
        {
            // Independent of the current row; it resolves a collation id through the shared
            // collation table.
            return Collations.GetCollationInfo(id).Name;
        }

        public IDataReader GetData(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int RecordsAffected => throw new Exception("The method or operation is not implemented.");

        public DataTable GetSchemaTable()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Only one result set exists; this throws instead of returning false.
        /// </summary>
        public bool NextResult()
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
