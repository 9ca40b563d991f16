/*
 * Wraps another backup result set and coerces each value read through GetValue to the .NET type
 * implied by the column's declared DBTypes entry. The declared types come from the list of table
 * definition components passed in at creation, matched either by column name or by the stored
 * index. All other members pass straight through to the wrapped reader. Null and DBNull both come
 * back as DBNull.Value. Values of an unexpected type fall back to a default such as 0, an empty
 * string or an empty Guid, except in the parsing cases noted below.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Text;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// This makes sure, all values you get through it, are typesafe!
    /// </summary>
    internal sealed class DatabaseHelperResultSetTypeSafe : DatabaseHelperResultSet
    {
        /// <summary>
        /// Pairs of column index and component, used only to look up a column's declared type; a
        /// column absent from this list keeps the value the wrapped reader returns.
        /// </summary>
        private readonly IList<TableDefinition.STableDefinitionComponents> m_UnsafeTabComp;
        private readonly DatabaseHelperResultSet m_Reader;

        /// <summary>
        /// For instantiation, always use NewInstance!!
        /// </summary>
        /// <param name="unsafeTabComp"></param>
        /// <param name="reader"></param>
        private DatabaseHelperResultSetTypeSafe(IList<TableDefinition.STableDefinitionComponents> unsafeTabComp,
                                                DatabaseHelperResultSet reader)
        {
            m_UnsafeTabComp = unsafeTabComp;
            m_Reader = reader;
        }

        internal static DatabaseHelperResultSet NewInstance(IList<TableDefinition.STableDefinitionComponents> unsafeTabComp,
                                                            DatabaseHelperResultSet reader)
        {
            return new DatabaseHelperResultSetTypeSafe(unsafeTabComp, reader);
        }

        #region Overrides of DatabaseHelperResultSet

        public override bool Read()
        {
            return m_Reader.Read();
        }

        public override string Description
        {
            get { return "[typesafe] " + m_Reader.Description; }
        }

        public override int FieldCount
        {
            get { return m_Reader.FieldCount; }
        }

        public override string GetFieldName(int i)
        {
            return m_Reader.GetFieldName(i);
        }

        public override int GetOrdinal(string name)
        {
            return m_Reader.GetOrdinal(name);
        }

        public override bool HasColumn(string name)
        {
            return m_Reader.HasColumn(name);
        }

        public override bool NextResult()
        {
            return m_Reader.NextResult();
        }

        public override void Close()
        {
            m_Reader.Close();
        }

        public override SqlDecimal GetSqlDecimal(int i)
        {
            return m_Reader.GetSqlDecimal(i);
        }

        public override long GetBytes(int i, long dataIndex, byte[] buffer, int bufferIndex, int length)
        {
            return m_Reader.GetBytes(i, dataIndex, buffer, bufferIndex, length);
        }

        public override object GetValue(string name)
        {
            var value = m_Reader.GetValue(name);
            // Normalises both null and DBNull so that callers only have to test for DBNull.Value.
            if (value == null || value is DBNull)
            {
                return DBNull.Value;
            }
            //we can do some type cleaning
            return GetValueInternal(value, GetFieldType(name));
        }

        /// <summary>
        /// Chooses the converter from the declared type. Byte arrays, unknown and unsupported
        /// types, and columns not found in the lookup all return the value unchanged.
        /// </summary>
        private static object GetValueInternal(object value, DBTypes t)
        {
            switch (t)
            {
                case DBTypes.TBool:
                    return HandleBoolSafely(value);

                case DBTypes.TByte:
                    return HandleByteSafely(value);

                case DBTypes.TInt:
                    return HandleIntSafely(value);

                case DBTypes.TGuid:
                    return HandleGuidSafely(value);

                case DBTypes.TDate:
                    return HandleDateSafely(value);

                case DBTypes.TVarchar:
                    return HandleStringSafely(value);

                case DBTypes.TDouble:
                    return HandleDoubleSafely(value);

                case DBTypes.TShort:
                    return HandleShortSafely(value);

                    //currently ignored all over the place (we return exactly the most likely type int this case)
                case DBTypes.TByteArray:
                case DBTypes.TUnknown:
                case DBTypes.TUnsupported:
                    break;
            }
            return value;
        }

        /// <summary>
        /// Applies the same coercion as the name overload, but finds the declared type through the
        /// component's stored index.
        /// </summary>
        public override object GetValue(int i)
        {
            var value = m_Reader.GetValue(i);
            if (value == null || value is DBNull)
            {
                return DBNull.Value;
            }
            //we can do some type cleaning
            return GetValueInternal(value, GetFieldType(i));
        }

        private DBTypes GetFieldType(string name)
        {
            var dbt = DBTypes.TUnknown;
            // Linear scan in which the first component with a matching name wins; no match yields
            // TUnknown.
            foreach (var tableDefinitionComponents in m_UnsafeTabComp)
            {
                if (tableDefinitionComponents.tabComp.Name == name)
                {
                    dbt = tableDefinitionComponents.tabComp.Type;
                    break;
                }
            }
            return dbt;
        }

        private DBTypes GetFieldType(int i)
        {
            var dbt = DBTypes.TUnknown;
            foreach (var tableDefinitionComponents in m_UnsafeTabComp)
            {
                // Matches on the stored index i rather than on position in the list, so the two
                // may differ.
                if (tableDefinitionComponents.i == i)
                {
                    dbt = tableDefinitionComponents.tabComp.Type;
                    break;
                }
            }
            return dbt;
        }

        #endregion

        //Below this point, are just methods for type safe conversion

        #region Methods for type safely converting data types

        private static Int16 HandleShortSafely(object o)
        {
            if (o is Int16) return (Int16)o;
            // Keeps the low 16 bits: Int32 70000 masked with 0xFFFF gives 4464.
            if (o is Int32) return (Int16)((Int32)o & 0xFFFF);
            if (o is Int64) return (Int16)((Int64)o & 0xFFFF);
            // Any other type, including a string, becomes 0.
            return 0;
        }

        private static double HandleDoubleSafely(object o)
        {
            if (o is double) { return (double)o; }
            if (o is float) { return Convert.ToDouble((float)o); }
            return 0;
        }

        private static string HandleStringSafely(object o)
        {
            if (o is string) { return (string)o; }
            if (o.GetType() == typeof(byte[]))
            {
                // Byte arrays are decoded with the shared SQL Server UTF-8 helper; any other type
                // becomes an empty string.
                return Utils.GetSqlServerUTF8String((byte[])o);
            }
            return "";
        }

        private static bool HandleBoolSafely(object o)
        {
            // Integral values are true when non-zero, so long 2 gives true; any other type, such
            // as the string "1", gives false.
            return (o is bool) ? (bool)o : (((o is long) || (o is int) || (o is short) || (o is byte)) && Convert.ToBoolean(o));
        }

        private static DateTime HandleDateSafely(object o)
        {
            if (o is DateTime) { return (DateTime)o; }
            // DateTime.Parse reads the text with the current culture and throws FormatException
            // when the text is not a date.
            if (o is string) { return DateTime.Parse((string)o); }

            //probably can not be here!!
            return new DateTime();
        }

        private static Guid HandleGuidSafely(object o)
        {
            if (o is Guid) { return (Guid)o; }
            // A byte array goes through the Guid(byte[]) constructor, which needs exactly 16
            // bytes; anything else gives Guid.Empty.
            return ((o.GetType() == typeof(byte[])) ? new Guid((byte[])o) : new Guid());
        }

        private static Int32 HandleIntSafely(object o)
        {
            if ((o is Int32) || (o is byte) || (o is short)) { return Convert.ToInt32(o); }
            // Keeps the low 32 bits: long 4294967297 masked with 0xFFFFFFFF gives 1.
            if (o is long) { return (Int32)((long)o & 0xFFFFFFFF); }
            //probably can not be here!!!
            return 0;
        }

        private static object HandleByteSafely(object o)
        {
            if (o is byte) { return o; }
            // Keeps the low 8 bits: int 300 masked with 0xFF gives 44.
            if (o is int) { return (byte)((int)o & 0xFF); }
            if (o is long) { return (byte)((long)o & 0xFF); }
            //probably can not be here!!!
            return 0;
        }

        #endregion
    }
}
