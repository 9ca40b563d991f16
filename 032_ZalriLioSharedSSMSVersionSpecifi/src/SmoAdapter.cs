/*
 * Scripts a named database object as script text using SQL Server Management Objects. A caller
 * passes either an already open SqlConnection or a connection string; both overloads wrap it in a
 * ServerConnection and reach the private overload, which opens the database, searches its
 * collections for the object, hands the found object to the ISmoScripter, and joins the returned
 * batches into one text. SmoAdapter builds the shared adapter with the 2012-and-later scripter and
 * forwards each call to it.
 */
using System;
using Microsoft.Data.SqlClient;
using System.Linq;
using System.Text;
using ZalriLio.SharedSSMS.Interface;
using SqlSmo = Microsoft.SqlServer.Management.Smo;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    /// <summary>
    /// Holds the scripting path common to all scripters; the object-specific scripting is delegated
    /// to the ISmoScripter passed in at construction.
    /// </summary>
    internal class SmoAdapterShared : ISmoAdapter
    {
        private readonly ISmoScripter m_SmoScripter;

        public SmoAdapterShared(ISmoScripter smoScripter)
        {
            m_SmoScripter = smoScripter;
        }

        /// <summary>
        /// This overload never disconnects or closes the caller's connection, so it stays the
        /// caller's to manage after the call.
        /// </summary>
        public string ScriptAsAlter(SqlConnection openSqlConnection, string databaseName, string schemaName,
                                    string scriptableObjectName)
        {
            var serverConnection = new Microsoft.SqlServer.Management.Common.ServerConnection(openSqlConnection);
            return ScriptAsAlter(serverConnection, databaseName, schemaName, scriptableObjectName);
        }

        public string ScriptAsAlter(string connectionString, string databaseName, string schemaName,
                                    string scriptableObjectName)
        {
            // The connection is built here from the string, so it is disconnected in the finally
            // block whether scripting returns or throws.
            var serverConnection = new Microsoft.SqlServer.Management.Common.ServerConnection();
            try
            {
                serverConnection.ConnectionString = connectionString;
                return ScriptAsAlter(serverConnection, databaseName, schemaName, scriptableObjectName);
            }
            finally
            {
                serverConnection.Disconnect();
            }
        }

        private string ScriptAsAlter(Microsoft.SqlServer.Management.Common.ServerConnection serverConnection,
                                     string databaseName, string schemaName,
                                     string scriptableObjectName)
        {
            // Looks up the database by name and then the object; when no collection holds the
            // object, an empty string is returned rather than text with only a USE line.
            var db = new SqlSmo.Server(serverConnection).Databases[databaseName];

            var toScript = FindObject(db, scriptableObjectName, schemaName);

            if (toScript == null)
                return string.Empty;

            var sc = m_SmoScripter.Script(toScript);

            var sb = new StringBuilder();
            // Closing brackets are doubled to keep the name a valid bracketed identifier, e.g. a]b
            // becomes USE [a]]b]; a null name gives USE [] because string.Format prints null as
            // empty.
            sb.AppendLine(string.Format("USE [{0}]", databaseName?.Replace("]", "]]")));
            // Each batch is preceded by GO so it runs as its own batch after the database switch;
            // two batches give USE, GO, batch one, GO, batch two.
            foreach (var batch in sc)
            {
                sb.AppendLine("GO");
                sb.AppendLine(batch);
            }

            return sb.ToString();
        }

        private SqlSmo.SqlSmoObject FindObject(SqlSmo.Database database,
                                               string scriptableObjectName,
                                               string schemaName)
        {
            // Lookups in priority order: the first ten collections are keyed by name and schema,
            // the rest by name alone, so schemaName plays no part for keys, roles, users and the
            // other database-level objects.
            var FindMethods =
                new Func<SqlSmo.Database, string, string, SqlSmo.SqlSmoObject>[]
                {
                    (db, name, schema) => db.StoredProcedures[name, schemaName],
                    (db, name, schema) => db.Tables[name, schemaName],
                    (db, name, schema) => db.Views[name, schemaName],
                    (db, name, schema) => db.ExtendedStoredProcedures[name, schemaName],
                    (db, name, schema) => db.Synonyms[name, schemaName],
                    (db, name, schema) => db.Rules[name, schemaName],
                    (db, name, schema) => db.UserDefinedAggregates[name, schemaName],
                    (db, name, schema) => db.UserDefinedDataTypes[name, schemaName],
                    (db, name, schema) => db.UserDefinedFunctions[name, schemaName],
                    (db, name, schema) => db.XmlSchemaCollections[name, schemaName],
                    (db, name, schema) => db.AsymmetricKeys[name],
                    (db, name, schema) => db.Assemblies[name],
                    (db, name, schema) => db.Certificates[name],
                    (db, name, schema) => db.ExtendedProperties[name],
                    (db, name, schema) => db.FileGroups[name],
                    (db, name, schema) => db.FullTextCatalogs[name],
                    (db, name, schema) => db.LogFiles[name],
                    (db, name, schema) => db.PartitionFunctions[name],
                    (db, name, schema) => db.PartitionSchemes[name],
                    (db, name, schema) => db.Roles[name],
                    (db, name, schema) => db.Schemas[name],
                    (db, name, schema) => db.SymmetricKeys[name],
                    (db, name, schema) => db.Triggers[name],
                    (db, name, schema) => db.Users[name]
                };

            // Select is lazy, so FirstOrDefault stops at the first lookup that returns an object;
            // if a stored procedure and a table share name and schema the procedure wins, and null
            // comes back when nothing matches.
            return FindMethods.Select(f => f(database, scriptableObjectName, schemaName))
                .FirstOrDefault(so => so != null);
        }
    }

    /// <summary>
    /// Public entry point that fixes the scripter to SmoScripter2012AndLater and forwards both
    /// overloads unchanged to the shared adapter.
    /// </summary>
    public class SmoAdapter : ISmoAdapter
    {
        private readonly ISmoAdapter m_SmoAdapter;

        public SmoAdapter()
        {
            var smoScripter = new Smo.SmoScripter2012AndLater();
            m_SmoAdapter = new SmoAdapterShared(smoScripter);
        }

        public string ScriptAsAlter(SqlConnection openSqlConnection, string databaseName, string schemaName, string scriptableObjectName)
        {
            return m_SmoAdapter.ScriptAsAlter(openSqlConnection, databaseName, schemaName, scriptableObjectName);
        }

        public string ScriptAsAlter(string connectionString, string databaseName, string schemaName, string scriptableObjectName)
        {
            return m_SmoAdapter.ScriptAsAlter(connectionString, databaseName, schemaName, scriptableObjectName);
        }
    }
}
