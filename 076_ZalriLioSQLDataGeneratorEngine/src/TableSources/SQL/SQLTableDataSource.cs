/*
 * Maps a table or view in a live SQL Server database as a row source for data generation.
 * Construction or RefreshSchema reads the column layout with an empty query and stores it as an
 * SQLTableSchema. Load failures are caught into an error list that GetMessages exposes. Count and
 * ExecuteReader reach the database again through the same LiveDatabaseSource. Serialization stores
 * only the schema, the table name and the LiveDatabaseSource, so a deserialized instance has no
 * TableSchema until RefreshSchema runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ZalriLio.Legacy.Serialization;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;
using ZalriLio.SQLDataGenerator.Engine.Utils;

namespace ZalriLio.SQLDataGenerator.Engine.TableSources.SQL
{
    public class SQLTableDataSource : ITableDataSource, IZalriLioSerializable, IErrorsAndWarnings
    {
        private SQLTableSchema m_SQLTableSchema;
        /// <summary>
        /// Entries only accumulate across refreshes and are never removed, so an error from an
        /// earlier failed load still shows after a later success.
        /// </summary>
        private readonly List<GeneratorMessage> m_ErrorsAndWarnings = new List<GeneratorMessage>();
        
        /// <summary>
        /// Leaves all properties null until Deserialize sets them.
        /// </summary>
        public SQLTableDataSource()
        {
        }

        public SQLTableDataSource(LiveDatabaseSource liveDatabaseSource, string schema, string tableOrViewName)
        {
            LiveDatabaseSource = liveDatabaseSource;
            Schema = schema;
            TableOrViewName = tableOrViewName;
            RefreshSchema();
        }

        public IEnumerable<GeneratorMessage> GetMessages()
        {
            return m_ErrorsAndWarnings;
        }

        /// <summary>
        /// Returns true on a successful load. Any exception, such as a failed connection, a missing
        /// object, or two columns of the same name hitting Dictionary.Add, is recorded as an Error
        /// carrying its message and gives false. The previous schema stays in place in that case.
        /// </summary>
        public bool RefreshSchema()
        {
            try
            {
                return LoadSchema();
            }
            catch (Exception ex)
            {
                m_ErrorsAndWarnings.Add(new Error("Error connecting mapped table", ex.Message));
                return false;
            }
        }

        public long? Count
        {
            get
            {
                using (var conn = new SqlConnection(LiveDatabaseSource.ToConnectionProperties().ToString()))
                {
                    // COUNT_BIG returns bigint, which fits the cast to long. A CommandTimeout of 0
                    // lets the count run with no time limit.
                    string query = string.Format("SELECT COUNT_BIG(*) FROM {0}", SQLUtils.MakeFullyFullyQualifiedName(Schema, TableOrViewName));
                    conn.Open();
                    using (var comm = new SqlCommand(query, conn))
                    {
                        comm.CommandTimeout = 0;
                        return (long)comm.ExecuteScalar();
                    }
                }
            }
        }

        public IDataReader ExecuteReader(long rowCountHint)
        {
            // Each call returns a new SQLTableDataReader built from the connection properties,
            // schema and name, and passes rowCountHint on as given.
            return new SQLTableDataReader(LiveDatabaseSource.ToConnectionProperties(), Schema, TableOrViewName,
                                          rowCountHint);
        }

        public override string ToString()
        {
            // Brackets server, database, schema and name and doubles any ], so a schema a]b
            // appears as [a]]b]. Name returns this same string.
            return
                string.Format("[{0}].[{1}].[{2}].[{3}]",
                              LiveDatabaseSource.ToConnectionProperties().ServerName.Replace("]", "]]"),
                              LiveDatabaseSource.ToConnectionProperties().DatabaseName.Replace("]", "]]"),
                              Schema.Replace("]", "]]"), TableOrViewName.Replace("]", "]]"));
        }

        private bool LoadSchema()
        {
            using (var conn = new SqlConnection(LiveDatabaseSource.ToConnectionProperties().ToString()))
            {
                conn.Open();
                var serverNameToUse = LiveDatabaseSource.ServerName;
                var databaseNameToUse = LiveDatabaseSource.DatabaseName;
                var columns = new Dictionary<string, IColumn>();
                // Sends one batch with two result sets. SELECT TOP 0 returns no rows but full
                // column metadata. The second result set reports the machine name, followed by a
                // backslash and the instance name for named instances, or a dot if the whole
                // expression is null, together with the current database name.
                using (var comm = new SqlCommand(string.Format("SELECT TOP 0 * FROM {0}", SQLUtils.MakeFullyFullyQualifiedName(Schema, TableOrViewName)) + @"
SELECT COALESCE(CAST(SERVERPROPERTY ('MachineName') AS NVARCHAR) + (CASE WHEN SERVERPROPERTY ('InstanceName') IS NOT NULL THEN '\' +  CAST(SERVERPROPERTY ('InstanceName') AS NVARCHAR) ELSE '' END), '.'), db_name()", conn))
                using (var dr = comm.ExecuteReader())
                {
                    DataTable table = dr.GetSchemaTable();
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        string colName = (string)table.Rows[i]["ColumnName"];
                        // Holds a SqlTypes type such as SqlInt32, which SQLColumn.CanConvertTo
                        // later compares against.
                        var sqlDataType = table.Rows[i]["ProviderSpecificDataType"] as Type;
                        columns.Add(colName, new SQLColumn(colName, sqlDataType));
                    }
                    
                    // grab server info
                    if(dr.NextResult() && dr.Read())
                    {
                        serverNameToUse = dr.GetString(0);
                        databaseNameToUse = dr.GetString(1);
                    }
                    m_SQLTableSchema = new SQLTableSchema(serverNameToUse, databaseNameToUse, Schema, TableOrViewName,
                                                          columns);
                }
            }
            return true;
        }

        public LiveDatabaseSource LiveDatabaseSource { get; private set; }

        public ITableSchema TableSchema
        {
            get { return m_SQLTableSchema; }
        }

        public string Schema {get; private set; }
        public string TableOrViewName {get; private set; }

        public string Name
        {
            get
            {
                return ToString();
            }
        }

        public int Version
        {
            get
            {
                return 1;
            }
        }
      
        private static void AddTypes(ISerializeFormatter formatter)
        {
            formatter.AddType("LiveDatabaseSource", typeof(LiveDatabaseSource));
        }

        /// <summary>
        /// Only version 1 is read. Any other version returns false and leaves the properties
        /// unchanged.
        /// </summary>
        public bool Deserialize(int nVersionId, ISerializeFormatter formatter)
        {
            bool ret = false;
            AddTypes(formatter);
            if (nVersionId == 1)
            {
                ret = true;
                Schema = formatter.ReadString("Schema");
                TableOrViewName = formatter.ReadString("Table");
                LiveDatabaseSource = (LiveDatabaseSource)formatter.ReadObject("DataSource");
            }
            return ret;
        }

        /// <summary>
        /// Writes the same keys that Deserialize reads. AddTypes registers LiveDatabaseSource under
        /// its type name on both paths.
        /// </summary>
        public void Serialize(ISerializeFormatter formatter)
        {
            AddTypes(formatter);
            formatter.Write("Schema", Schema);
            formatter.Write("Table", TableOrViewName);
            formatter.Write("DataSource", typeof(LiveDatabaseSource), LiveDatabaseSource, LiveDatabaseSource.Version);
        }
    }
}
