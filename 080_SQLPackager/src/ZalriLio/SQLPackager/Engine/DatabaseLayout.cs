/*
 * Gathers facts about one SQL Server database over a single connection: the option names returned
 * by sp_dboption, and whether the full-text catalog procedure runs there. GetDatabaseOptions and
 * _HasFullTextSearchInternal return loaded values only after LoadDatabaseInfo has run. Any failure
 * leaves them at their defaults.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLPackager.Common;


class DatabaseOptions
{
    string[] booleanSettings;
    internal DatabaseOptions()
    {
    }
    /// <summary>
    /// Keeps the first column of each returned row. A value that is not a string, such as DBNull,
    /// is stored as null. Each call replaces the previous array.
    /// </summary>
    internal void LoadOptions(string database, SqlConnection connection)
    {
        using (SqlDataAdapter dataAdapter = new SqlDataAdapter("sp_dboption", connection))
        {
            dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
            dataAdapter.SelectCommand.Parameters.AddWithValue("@dbname", database);
            using (DataTable dataTable = new DataTable())
            {
                dataAdapter.Fill(dataTable);
                int numberOfSettings = dataTable.Rows.Count;
                this.booleanSettings = new string[numberOfSettings];
                for (int i = 0; i < numberOfSettings; i++)
                {
                    booleanSettings[i] = dataTable.Rows[i][0] as string;
                }
            }
        }
    }
    public override string ToString()
    {
        if (booleanSettings == null)
            return "";
        // Before LoadOptions has run this returns an empty string; afterwards, two rows give
        // "a;b".
        return string.Join(";", booleanSettings);
    }
}

namespace ZalriLio.SQLPackager.Engine
{
    public class DatabaseLayout
    {
        readonly string password;
        readonly ZalriLio.DalbeBex.Engine.Options schemaOptions;
        readonly string server;
        readonly string database;
        readonly string username;

        DatabaseOptions databaseOptions;
        bool hasFullTextSearch;

        public DatabaseLayout(string serverName, string database, string username, string password, ZalriLio.DalbeBex.Engine.Options schemaOptions)
        {
            this.password = password;
            this.schemaOptions = schemaOptions;

            this.server = serverName;
            this.database = database;
            // An empty user name is stored as null, so GetConnectionString receives null both for
            // an omitted name and for a blank one.
            if (username != null && username == string.Empty)
                username = null;
            this.username = username;

            databaseOptions = new DatabaseOptions();
        }

        internal DatabaseOptions GetDatabaseOptions()
        {
            return databaseOptions;
        }

        internal bool _HasFullTextSearchInternal
        {
            get { return hasFullTextSearch; }
        }

        bool HasFullTextSearch(SqlConnection connection)
        {
            bool result = false;
            try
            {
                // The procedure is named with the database as its first part, with ] doubled
                // inside the brackets, so a database named x]y becomes [x]]y].
                string query = string.Format("[{0}].[dbo].[sp_help_fulltext_catalogs]", database.Replace("]", "]]"));
                using (SqlDataAdapter dataAdapter = new SqlDataAdapter(query, connection))
                {
                    using (DataTable dataTable = new DataTable())
                    {
                        dataAdapter.Fill(dataTable);
                        int rows = dataTable.Rows.Count;
                        // Success alone sets true and the row count is not checked. A database
                        // with zero catalogs still reports true, while any exception leaves false.
                        result = true;
                    }
                }
            }
            catch { /* best effort */ }
            return result;
        }
        internal void LoadDatabaseInfo()
        {
            try
            {
                // A missing server or database returns before connecting, leaving the options
                // unloaded and full-text false.
                if (string.IsNullOrEmpty(server) ||
                    string.IsNullOrEmpty(database))
                {
                    return;
                }

                string connectionString = ZalriLio.Shared.SQL.Server.SQLServer.GetConnectionString(server, database, username, password);
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    // Options load first on the open connection. If that throws, the catch below
                    // skips the full-text check, and hasFullTextSearch keeps its previous value.
                    databaseOptions.LoadOptions(database, connection);
                    hasFullTextSearch = HasFullTextSearch(connection);
                    connection.Close();
                }
            }
            catch { /* best effort */ }
        }

    }

}
