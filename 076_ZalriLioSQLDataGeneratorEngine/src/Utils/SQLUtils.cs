/*
 * Builds bracket-quoted object names and lists the tables that a SQL batch would touch.
 * ListTableDependencies asks the server for its name and turns on SHOWPLAN_TEXT, so the batch is
 * compiled into text plans instead of being run. It then pulls database, schema and table names
 * out of the plans with a regular expression.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
    public static class SQLUtils
    {
        /// <summary>
        /// Make a fully qualified name. This ensures things quoted with spaces etc are correctly qouted/escaped
        /// </summary>
        /// <param name="schema">the schema of the table</param>
        /// <param name="tableName">the name of the table</param>
        /// <returns>the fully qualified name</returns>
        public static string MakeFullyFullyQualifiedName(string schema, string tableName)
        {
            StringBuilder sb = new StringBuilder();
            // A null schema yields a one-part name; closing brackets are doubled, so dbo and
            // Order]Items give [dbo].[Order]]Items].
            if (schema != null)
            {
                sb.Append("[");
                sb.Append(schema.Replace("]", "]]"));
                sb.Append("].");
            }
            sb.Append("[");
            sb.Append(tableName.Replace("]", "]]"));
            sb.Append("]");

            return sb.ToString();
        }

        /// <summary>
        /// Matches OBJECT:([db].[schema].[table] and captures the three names, so
        /// OBJECT:([Sales].[dbo].[Orders].[PK_Orders]) gives Sales, dbo and Orders.
        /// </summary>
        private static readonly Regex m_ParseDependecies = new Regex(@"OBJECT:\(\[([^\]]*)\]\.\[([^\]]*)\]\.\[([^\]]*)\]");

        public class Dependency
        {
            public Dependency(string server, string database, string schema, string table)
            {
                Database = database;
                Server = server;
                Schema = schema;
                Table = table;
            }

            public string Server { get; }
            public string Database { get; }
            public string Schema { get; }
            public string Table { get; }
        }

        public static List<Dependency> ListTableDependencies(SqlConnection connection, string sql)
        {
            var retVal = new List<Dependency>();

            string serverName;
            // Returns the machine name, plus a backslash and the instance name when there is one,
            // or a single dot when the machine name is null.
            using (var serverCommand = new SqlCommand("SELECT COALESCE(CAST(SERVERPROPERTY ('MachineName') AS NVARCHAR) + (CASE WHEN SERVERPROPERTY ('InstanceName') IS NOT NULL THEN '\\' +  CAST(SERVERPROPERTY ('InstanceName') AS NVARCHAR) ELSE '' END), '.')", connection))
                serverName = (string)serverCommand.ExecuteScalar();

            // SHOWPLAN_TEXT is switched on for this connection and switched off again before the
            // method returns.
            using (SqlCommand command = new SqlCommand("SET SHOWPLAN_TEXT ON", connection))
            {
                // SET SHOWPLAN_TEXT runs in its own command because SQL Server requires it to be
                // the only statement in its batch.
                command.ExecuteNonQuery();
            }

            try
            {
                using (SqlCommand command = new SqlCommand(sql, connection))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // each statement yields its text first and then its plan; only the plans are parsed
                        while (reader.NextResult())
                        {
                            StringBuilder text = new StringBuilder();
                            while (reader.Read())
                            {
                                text.AppendLine(reader.GetString(0));
                            }

                            var outp = text.ToString();
                            foreach (Match match in m_ParseDependecies.Matches(outp))
                            {
                                // Every match is added, so a table that appears in several plan
                                // rows or statements is listed more than once.
                                retVal.Add(new Dependency(serverName, match.Groups[1].Value, match.Groups[2].Value, match.Groups[3].Value));
                            }

                            // Skips the next statement's text result; when no result is left, the
                            // loop ends.
                            if (!reader.NextResult())
                                break;
                        }
                    }
                }
            }
            finally
            {
                // Runs even when the batch fails, so the connection goes back to executing
                // statements.
                using (SqlCommand command = new SqlCommand("SET SHOWPLAN_TEXT OFF", connection))
                {
                    command.ExecuteNonQuery();
                }
            }
            return retVal;
        }
    }
}
