/*
 * Wraps a backup result set so that chosen value columns are converted to a .NET type named by a
 * companion type-id column in the same row. The constructor pairs each value column with its type
 * column. Only GetValue by name applies the mapping; GetValue by index and every other member pass
 * straight through to the wrapped reader. Type ids are resolved through the supplied ITypeMapper.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class DatabaseHelperTypeMapper : DatabaseHelperResultSet
    {
        private readonly DatabaseHelperResultSet m_Reader;
        private readonly Dictionary<string, string> m_Mappings;
        private readonly ITypeMapper m_TypeMapper;

        private DatabaseHelperTypeMapper(DatabaseHelperResultSet reader, string[] paramsColumns, string[] typeColumns,
                                         ITypeMapper typeMapper)
        {
            m_Reader = reader;
            m_Mappings = new Dictionary<string, string>(typeColumns.Length);
            // Pairs the two arrays by position, so paramsColumns must not be longer than
            // typeColumns, and a repeated value column makes Dictionary.Add throw
            // ArgumentException.
            for (int i = 0; i < paramsColumns.Length; ++i)
            {
                m_Mappings.Add(paramsColumns[i], typeColumns[i]);
            }
            m_TypeMapper = typeMapper;
        }

        #region Overrides of DatabaseHelperResultSet

        public override string Description
        {
            get { return "[mapped] " + m_Reader.Description; }
        }

        public override int FieldCount
        {
            get { return m_Reader.FieldCount; }
        }

        public override bool HasColumn(string name)
        {
            return m_Reader.HasColumn(name);
        }

        public override string GetFieldName(int i)
        {
            return m_Reader.GetFieldName(i);
        }


        internal static DatabaseHelperResultSet NewInstance(DatabaseHelperResultSet reader, string[] paramsColumns,
                                                            string[] typeColumns, ITypeMapper typeMapper)
        {
            return new DatabaseHelperTypeMapper(reader, paramsColumns, typeColumns, typeMapper);
        }

        public override object GetValue(string name)
        {
            string mapName;
            if (m_Mappings.TryGetValue(name, out mapName))
            {
                var val = m_Reader.GetValue(name);
                if (val is DBNull) { return val; }
                // The type column must hold a boxed int; any other type makes this cast throw
                // InvalidCastException.
                var id = (int)m_Reader.GetValue(mapName);
                if (id == -1)
                {
                    return null; //Scale or precision values of -1 correspond to n/a or max
                }
                var type = m_TypeMapper.GetType(id);
                //is 99% sure, the things we got from the server, are stored an UTF8 encoded - 
                //so lets take any guess, it is an string
                if (type == typeof(byte[]) && val.GetType() == typeof(byte[])) { return val; }
                // Byte arrays become a Guid when that is the mapped type. For any other non-binary
                // type they are decoded as UTF-8 text on the next line before conversion.
                if (type == typeof(Guid) && val.GetType() == typeof(byte[])) { return new Guid((byte[])val); }
                if (val.GetType() == typeof(byte[])) { val = new System.Text.UTF8Encoding().GetString((byte[])val); }

                //additional sanitility check for bool's 
                //(we get all bits as strings in this case)
                if ((val is string) && (type == typeof(bool)))
                {
                    try
                    {
                        // Bits arrive as text, so the string goes through Int32 first: "1" becomes
                        // 1 and then true. Text such as "True" fails the Int32 step, the exception
                        // is swallowed, and the direct conversion below turns it into true.
                        return Convert.ChangeType(Convert.ChangeType(val, typeof(Int32/*its bits*/)), type);
                    }
                    catch (OutOfMemoryException)
                    {
                        // Out-of-memory is rethrown rather than swallowed along with the other
                        // conversion failures.
                        throw;
                    }
#pragma warning disable 168
                    catch (Exception ex)
#pragma warning restore 168
                    {
                    }
                }

                // Failures here reach the caller, for example text that is not a number mapped to
                // an integer type.
                return Convert.ChangeType(val, type);
            }
            else
            {
                return m_Reader.GetValue(name);
            }
        }

        public override object GetValue(int i)
        {
            return m_Reader.GetValue(i);
        }

        public override bool Read()
        {
            return m_Reader.Read();
        }

        public override int GetOrdinal(string name)
        {
            return m_Reader.GetOrdinal(name);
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

        #endregion
    }
}
