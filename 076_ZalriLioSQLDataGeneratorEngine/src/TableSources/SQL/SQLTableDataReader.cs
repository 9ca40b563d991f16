using System.Data;
using System.Data.SqlClient;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Utils;

namespace ZalriLio.SQLDataGenerator.Engine.TableSources.SQL
{
    /// <summary>
    /// Reads the rows of a mapped table or view over a connection of its own, closed with the
    /// reader. A positive row count hint reads only that many rows (TOP); zero or less reads all.
    /// </summary>
    internal class SQLTableDataReader : DataReaderBase
    {
        private readonly SqlConnection m_Connection;
        private readonly SqlDataReader m_Reader;

        public SQLTableDataReader(ConnectionProperties connectionProperties, string schema, string tableOrViewName, long rowCountHint)
        {
            var name = SQLUtils.MakeFullyFullyQualifiedName(schema, tableOrViewName);
            m_Connection = new SqlConnection(connectionProperties.ToString());
            m_Connection.Open();
            using (var command = new SqlCommand(rowCountHint > 0 ? "SELECT TOP (@rowCount) * FROM " + name : "SELECT * FROM " + name, m_Connection))
            {
                command.CommandTimeout = 0;
                command.Parameters.AddWithValue("@rowCount", rowCountHint);
                m_Reader = command.ExecuteReader();
            }
        }

        public override int FieldCount => m_Reader.FieldCount;

        public override bool Read()
        {
            return m_Reader.Read();
        }

        public override string GetName(int i)
        {
            return m_Reader.GetName(i);
        }

        public override object GetValue(int i)
        {
            return m_Reader.GetValue(i);
        }

        public override DataTable GetSchemaTable()
        {
            return m_Reader.GetSchemaTable();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Reader.Dispose();
                m_Connection.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
