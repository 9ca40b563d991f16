/*
 * Lists the user tables and views of a live SQL Server database as DBObject records holding kind,
 * schema and name. Each call opens its own connection from the LiveDatabaseSource, reads
 * INFORMATION_SCHEMA.TABLES and closes the connection when done. The overload that takes a project
 * and a table leaves that table out of the list when it sits in the project's server and database.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Utils;

namespace ZalriLio.SQLDataGenerator.Engine.TableSources.SQL
{
    public class DBObject
    {
        public DBObject(DBObjectType dbObjectType, string schema, string name)
        {
            DBObjectType = dbObjectType;
            Schema = schema;
            Name = name;
        }

        public string FullyQualifiedName
        {
            get
            {
                return SQLUtils.MakeFullyFullyQualifiedName(Schema, Name);
            }
        }

        public DBObjectType DBObjectType { get; private set; }
        public string Schema { get; private set; }
        public string Name { get; private set; }
        /// <summary>
        /// Passes nulls for project and table, so the skip test in the read loop never fires and
        /// every row is returned.
        /// </summary>
        public static IList<DBObject> ListViewsAndTables(LiveDatabaseSource lds)
        {
            return ListViewsAndTables(lds, null, null);
        }

        public static IList<DBObject> ListViewsAndTables(LiveDatabaseSource lds, SDGProject project, SDGTable table)
        {
            List<DBObject> DBObjects = new List<DBObject>();
            using (SqlConnection sqlConnection = new SqlConnection(lds.ToConnectionProperties().ToString()))
            {
                sqlConnection.Open();

                string serverName, dbName;
                QueryUtils.GetConnectionDetails(sqlConnection, out serverName, out dbName);

                // Rebuilds each name as [schema].[table] with any ] doubled, so OBJECT_ID resolves
                // a table a]b as [a]]b]. Rows whose object has IsMSShipped set are dropped.
                using (SqlCommand sqlCommand = new SqlCommand("\r\nSELECT TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE FROM INFORMATION_SCHEMA.TABLES\r\n\tWHERE OBJECTPROPERTY(OBJECT_ID('[' + REPLACE(TABLE_SCHEMA, ']', ']]') + '].[' + REPLACE(TABLE_NAME, ']', ']]') + ']'), 'IsMSShipped') = 0", sqlConnection))
                using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
                {
                    int OrdinalSchema = sqlDataReader.GetOrdinal("TABLE_SCHEMA");
                    int OrdinalTable = sqlDataReader.GetOrdinal("TABLE_NAME");
                    int OrdinalTableType = sqlDataReader.GetOrdinal("TABLE_TYPE");
                    while (sqlDataReader.Read())
                    {
                        // The skip needs server, database, schema and name all to match as exact
                        // strings, so a table of the same name in another database is still
                        // listed.
                        if (project != null && table != null && project.ServerName == serverName && project.DatabaseName == dbName && table.Schema == sqlDataReader.GetString(OrdinalSchema) && table.Name == sqlDataReader.GetString(OrdinalTable))
                            continue;
                        // Only a TABLE_TYPE of exactly VIEW becomes a view; any other value, such
                        // as BASE TABLE, becomes a table.
                        DBObjects.Add(new DBObject((sqlDataReader.GetString(OrdinalTableType) == "VIEW" ? DBObjectType.View : DBObjectType.Table), sqlDataReader.GetString(OrdinalSchema), sqlDataReader.GetString(OrdinalTable)));
                    }
                }
            }
            return DBObjects;
        }
    }
}
