/*
 * Adapts an IDataReader and the command that produced it to the DatabaseHelperResultSet interface.
 * Most members tolerate a null reader by returning false, 0, null or an empty string. Close shuts
 * the reader if it is still open and then disposes the command. NextResult clears the column-name
 * cache before advancing, so column lookups reflect the new result set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using ZalriLio.DalbeBex.Engine.Utilities;

namespace ZalriLio.DalbeBex.Engine
{
    internal class DatabaseHelperResultSetDataReader : DatabaseHelperResultSet
    {
        protected readonly IDataReader m_Reader;
        private readonly IDbCommand m_Command;

        /// <summary>
        /// Protected, so instances come from NewInstance or from subclasses; both arguments are
        /// stored as given.
        /// </summary>
        protected DatabaseHelperResultSetDataReader( IDbCommand command, IDataReader reader )
        {
            m_Reader = reader;
            m_Command = command;
        }

        public override string Description
        {
            get { return "SQL query: " + m_Command.CommandText; }
        }

        public override int FieldCount
        {
            get
            {
                if ( m_Reader == null )
                    return 0;

                return m_Reader.FieldCount;
            }
        }

        internal static DatabaseHelperResultSet NewInstance( IDbCommand command, IDataReader reader )
        {
            return new DatabaseHelperResultSetDataReader( command, reader );
        }

        public override bool Read()
        {
            if ( m_Reader == null )
                return false;
            return m_Reader.Read();
        }

        /// <summary>
        /// Caches each column lookup by name so repeated checks avoid scanning all fields; it
        /// is cleared when NextResult moves to the next result set.
        /// </summary>
        private readonly Dictionary<string, bool> m_KnownColumnNames = new Dictionary<string, bool>();

        public override bool HasColumn( string name )
        {
            if (!m_KnownColumnNames.ContainsKey(name))
            {
                // Only the first lookup of a name scans the reader's fields. The answer, true or
                // false, is stored, so later calls for that name within this result set are
                // dictionary hits.
                m_KnownColumnNames[name] = m_Reader.HasColumn(name);
            }

            return m_KnownColumnNames[name];
        }

        public override object GetValue( string name )
        {
            if ( m_Reader == null )
                return null;
            return m_Reader[name];
        }

        public override object GetValue( int i )
        {
            if ( m_Reader == null )
                return null;
            return m_Reader[i];
        }


        public override String GetFieldName( int i )
        {
            // An out-of-range index yields an empty string rather than an exception. With a null
            // reader FieldCount is 0, so every index already fails this range test.
            if ( i < 0 || i >= FieldCount )
                return "";
            if ( m_Reader == null )
                return "";
            return m_Reader.GetName( i );
        }

        public override SqlDecimal GetSqlDecimal( int i )
        {
            if ( m_Reader == null )
                return SqlDecimal.Null;
            var sqlReader = m_Reader as SqlDataReader;
            if (sqlReader != null)
            {
                // Integer and money SQL types are widened to SqlDecimal through their explicit
                // conversions, so a SqlInt32 of 42 becomes SqlDecimal 42. Any other value is
                // unboxed directly, which throws InvalidCastException unless it already is a
                // SqlDecimal.
                object sqlValue = sqlReader.GetSqlValue(i);
                if (sqlValue is SqlByte)
                {
                    return (SqlDecimal)(SqlByte)sqlValue;
                }
                if (sqlValue is SqlInt16)
                {
                    return (SqlDecimal)(SqlInt16)sqlValue;
                }
                if (sqlValue is SqlInt32)
                {
                    return (SqlDecimal)(SqlInt32)sqlValue;
                }
                if (sqlValue is SqlInt64)
                {
                    return (SqlDecimal)(SqlInt64)sqlValue;
                }
                if (sqlValue is SqlMoney)
                {
                    return (SqlDecimal)(SqlMoney)sqlValue;
                }
                return (SqlDecimal)sqlValue;
            }
            // Readers other than SqlDataReader are read through GetInt64 and then wrapped, so the
            // column must be readable as a 64-bit integer.
            return new SqlDecimal(m_Reader.GetInt64(i));
        }

        public override long GetBytes( int i, long dataIndex, byte[] buffer, int bufferIndex, int length )
        {
            if ( m_Reader == null )
                return 0;
            return m_Reader.GetBytes( i, dataIndex, buffer, bufferIndex, length );
        }

        public override void Close()
        {
            if ( m_Reader != null )
            {
                // Closing is skipped when the reader is already closed. The command is disposed
                // whether or not a reader exists.
                if ( m_Reader.IsClosed == false )
                    m_Reader.Close();
            }

            DisposableUtils.DisposeIfNotNull( m_Command );
        }

        public override int GetOrdinal( string name )
        {
            return m_Reader.GetOrdinal( name );
        }

        public override bool NextResult()
        {
            m_KnownColumnNames.Clear();
            return m_Reader.NextResult();
        }
    }
}
