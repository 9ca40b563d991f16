/*
 * Exposes the objects enumerated by a backup component queryer as a forward-only result set. The
 * queryer's table definition fixes the columns. Each Read advances the enumerator and asks the
 * current object to bind itself into one shared dictionary, and every value getter then reads from
 * that dictionary by column name. Objects that refuse to bind are skipped, so callers see only
 * rows that bound fully. Close releases both the queryer and the enumerator.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class DatabaseHelperResultSetQueryer : DatabaseHelperResultSet
    {
        private readonly TableDefinition m_Defn;
        private readonly IEnumerator<IBindable> m_Enum;
        private IBindable m_Obj;
        private readonly IDictionary<string, object> m_Dict;

        //For instantiation, always use NewInstance!!
        private DatabaseHelperResultSetQueryer(SCCTBComponentQueryer queryer)
        {
            m_Queryer = queryer;
            m_Defn = queryer.TableDefinition;
            // The enumerator is created once here, so the objects can be walked through only a
            // single time, starting at the first Read.
            m_Enum = queryer.EnumObjects().GetEnumerator();
            // One dictionary is reused for every row, and it holds whatever the last bind put into
            // it.
            m_Dict = new Dictionary<string, object>(m_Defn.Count);
        }

        internal static DatabaseHelperResultSet NewInstance(SCCTBComponentQueryer queryer)
        {
            return new DatabaseHelperResultSetQueryer(queryer);
        }

        #region Overrides of DatabaseHelperResultSet
        private readonly SCCTBComponentQueryer m_Queryer;

        public override string Description
        {
            get
            {
                return String.Format("Backup reader [{0}] with columns [{1}]", m_Queryer.GetType(),
                                     String.Join(", ", m_Defn.Select(c => c.Name).ToArray()));
            }
        }

        public override int FieldCount
        {
            get { return m_Defn.Count; }
        }

        public override string GetFieldName(int i)
        {
            return m_Defn[i].Name;
        }

        public override bool Read()
        {
            while (m_Enum.MoveNext())
            {
                m_Obj = m_Enum.Current;
                // A failed bind drops the object and the loop tries the next one, so Read returns
                // false only when the enumerator is exhausted.
                if (m_Obj.Bind(m_Defn, m_Dict))
                {
                    return true;
                }
            }
            return false;
        }

        public override int GetOrdinal(string name)
        {
            return m_Defn.FindIndex(x => x.Name == name);
        }

        public override bool NextResult()
        {
            return false;
        }

        public override object GetValue(string name)
        {
            object result;
            if (m_Dict.TryGetValue(name, out result))
            {
                return result;
            }
            // A name that the current row did not bind, including any name asked for before the
            // first Read, raises an exception instead of returning null.
            throw new IndexOutOfRangeException("Can't find element " + name);
        }

        public override object GetValue(int i)
        {
            return GetValue(m_Defn[i].Name);
        }

        public override bool HasColumn(string name)
        {
            // Checks the bound row rather than the table definition, so it is false for every
            // column until a Read has succeeded.
            return m_Dict.ContainsKey(name);
        }

        public override void Close()
        {
            m_Queryer.Dispose();
            m_Enum.Dispose();
        }

        public override SqlDecimal GetSqlDecimal(int i)
        {
            // Example: a byte[] holding the ASCII text 12.50 parses to 12.50, while any type not
            // listed here, such as a string, gives SqlDecimal.Null.
            object val = GetValue(m_Defn[i].Name);
            if (val == null || val == DBNull.Value) return SqlDecimal.Null;
            if (val is long) { return new SqlDecimal((long)val); }
            if (val is double) { return new SqlDecimal((double)val); }
            if (val is int) { return new SqlDecimal((int)val); }
            if (val.GetType() == typeof(byte[]))
            {
                var str = System.Text.Encoding.ASCII.GetString((byte[])val);
                return SqlDecimal.Parse(str);
            }
            else
            {
                return SqlDecimal.Null;
            }
        }

        public override long GetBytes(int i, long dataIndex, byte[] buffer, int bufferIndex, int length)
        {
            if (buffer == null || length == 0) return 0;
            byte[] columnArray = GetValue(i) as byte[];

            if (columnArray != null)
            {
                //finalise the actually size of the read
                if (length + dataIndex > columnArray.Length)
                {
                    // Trims the copy to the bytes left after dataIndex: reading a 10-byte column
                    // from dataIndex 6 with length 8 copies at most 4 bytes.
                    length = (int)(columnArray.Length - dataIndex);
                }

                //endsure we are not writing past the end of the array buffer
                if (buffer.Length - bufferIndex < length)
                {
                    // Then trims it to the room left in buffer: with a buffer of 5 and bufferIndex
                    // 3 only 2 bytes fit, so the call returns 2.
                    length = buffer.Length - bufferIndex;
                }
                //simply copy the bytes from teh rcolumn into the buffer 
                for (int i1 = bufferIndex, i2 = (int)dataIndex; i1 < bufferIndex + length; i1++, i2++)
                {
                    buffer[i1] = columnArray[i2];
                }

                return length;
            }
            //the read in the column failed - we should sinalate the failure
            return 0;
        }

        #endregion
    }
}
