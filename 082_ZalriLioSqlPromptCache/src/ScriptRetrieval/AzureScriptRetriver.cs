/*
 * Reads the stored definition text of a SQL module, looked up by object id in sys.all_sql_modules,
 * over a connection opened for each call. The trigger entry point reuses the same lookup, and all
 * matching rows are joined into one returned string.
 */
using System.Data;
using System.Data.SqlClient;
using System.Text;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Cache.ScriptRetrieval
{
    internal class AzureScriptRetriver : IScriptRetriever
    {
        private readonly IMetadataCacheOptions _cacheOptions;
        private readonly string _connectionString;

        public AzureScriptRetriver(IMetadataCacheOptions cacheOptions, string connectionString)
        {
            _cacheOptions = cacheOptions;
            _connectionString = connectionString;
        }

        public string GetScriptForDatabaseTrigger(int objectId)
        {
            return GetScript(objectId, string.Empty);
        }

        public string GetScript(int objectId, string commentsTable)
        {
            var sql = new StringBuilder();

            using (var conn = new SqlConnection(_connectionString))
            {
                conn.Open();

                // The object id is bound as a parameter rather than concatenated into the query
                // text.
                var sqlCommandText = "SELECT definition from sys.all_sql_modules WHERE object_id=@objectId;";
                using (var cmd = new SqlCommand(sqlCommandText, conn)
                {
                    CommandTimeout = _cacheOptions.CommandTimeout
                })
                {
                    cmd.Parameters.AddWithValue("@objectId", objectId);
                    // CloseConnection closes the connection when the reader is disposed, and the
                    // outer using disposes it as well.
                    using (var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        // Rows are appended with no separator; when no module matches, nothing is
                        // read and an empty string is returned.
                        while (reader != null && reader.Read())
                        {
                            sql.Append(reader[0]);
                        }
                    }
                }
            }

            return sql.ToString();
        }
    }
}
