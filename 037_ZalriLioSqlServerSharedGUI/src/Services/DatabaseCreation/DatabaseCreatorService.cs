/*
 * Talks to SQL Server to list collations, work out defaults for a new database, and create it.
 * ListCollations and GenerateDatabaseCreationInformation run synchronously on the calling thread.
 * CreateDatabase builds the engine's creation info and runs the blocking creation on a pool
 * thread. It wraps the whole operation in m_Fur.RunOperationWithFur, with DatabaseCreated and
 * DatabaseCreationFailed as the two event types. Connection strings arrive as redacted strings and
 * are unredacted only where a connection is opened or a value is handed to the engine.
 */
using Microsoft.Data.SqlClient;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;
using ZalriLio.SqlServer.SharedGUI.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ZalriLio.SqlServer.SharedGUI.Services.DatabaseCreation
{
    public class DatabaseCreatorService : IDatabaseCreatorService
    {
        private readonly IFur m_Fur;

        public DatabaseCreatorService(IFur fur)
        {
            m_Fur = fur;
        }

        /// <summary>
        /// Opens its own connection, reads the instance default and then the full collation list,
        /// and closes the connection before returning.
        /// </summary>
        [DoNotCaptureVariables]
        public List<string> ListCollations(RedactedString connectionProperties)
        {
            List<string> collations = new List<string>();

            using (SqlConnection connection = new SqlConnection(connectionProperties.UnredactedString()))
            {
                connection.Open();
                // Instance default
                using (SqlCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT CONVERT (varchar, SERVERPROPERTY('collation')) as default_collation";
                    // The instance default is always the first entry, and its " (instance
                    // default)" suffix is part of the entry text. If the scalar is not a string,
                    // the as-cast gives null and the entry is just the suffix.
                    collations.Add((command.ExecuteScalar() as string) + " (instance default)");
                }

                using (SqlCommand command = connection.CreateCommand())
                {
                    // Every name the server returns is then appended after the default entry, in
                    // reader order.
                    command.CommandText = "SELECT name FROM ::fn_helpcollations()";
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        while (dr.Read())
                            collations.Add(dr.GetString(0));
                    }
                }
            }

            return collations;
        }

        [DoNotCaptureVariables]
        public DatabaseCreationInformation GenerateDatabaseCreationInformation(RedactedString sourceConnectionString, RedactedString targetConnectionString)
        {
            // Throws only when both strings are null, empty or whitespace. If either one is set,
            // both are passed on to the engine.
            if (string.IsNullOrWhiteSpace(sourceConnectionString.UnredactedString())
                && string.IsNullOrWhiteSpace(targetConnectionString.UnredactedString()))
            {
                throw new UserProblemException("A server must be specified to create a database");
            }

            // The engine takes the target string first and the source second, which is the reverse
            // of this method's parameter order.
            DalbeBex.Engine.DatabaseCreation.CalculateDatabaseCreationInformation(targetConnectionString.UnredactedString(),
                                                                                    sourceConnectionString.UnredactedString(),
                                                                                    out var defaultDbName,
                                                                                    out var defaultCollation,
                                                                                    out var defaultDbFiles,
                                                                                    out var defaultDataPath,
                                                                                    out var defaultLogPath);

            return new DatabaseCreationInformation(defaultDbName, defaultCollation, defaultDbFiles, defaultDataPath, defaultLogPath);
        }

        public Task CreateDatabase(RedactedString connectionProperties, string databaseName, string collationName, List<DatabaseFileToCreate> databaseFiles, CancellationToken token)
        {
            return m_Fur.RunOperationWithFur<object>(FeatureEventType.DatabaseCreated,
                                             FeatureEventType.DatabaseCreationFailed,
                                             async () =>
                                             {
                                                 // Only the DatabaseFile of each entry is kept, and
                                                 // ToList builds the list before any work starts.
                                                 var databaseCreationInfo = new DalbeBex.Engine.DatabaseCreationInfo
                                                 {
                                                     Name = databaseName,
                                                     Collation = collationName,
                                                     DatabaseFiles = databaseFiles.Select(df => df.DatabaseFile).ToList()
                                                 };
                                                 // The synchronous engine call runs on a pool thread.
                                                 // The token is given to Task.Run and is also passed
                                                 // on to the engine call.
                                                 await Task.Run(() => CreateDatabase(connectionProperties, token, databaseCreationInfo), token);
                                                 // The payload records only the file count. For
                                                 // example, three database files give files-count 3.
                                                 return ResultWithFurData.Create(GetFurEventPayload(databaseCreationInfo));
                                             });
        }

        private static DalbeBex.Engine.Facts.FurPayload GetFurEventPayload(DalbeBex.Engine.DatabaseCreationInfo databaseCreationInfo)
        {
            var payload = new DalbeBex.Engine.Facts.FurPayload();
            payload.Add("files-count", databaseCreationInfo.DatabaseFiles.Count);
            return payload;
        }

        [DoNotCaptureVariables]
        private static void CreateDatabase(RedactedString connectionProperties,
                                           CancellationToken token,
                                           DalbeBex.Engine.DatabaseCreationInfo databaseCreationInfo)
        {
            // The connection is opened here and disposed when the engine call returns or throws.
            using (SqlConnection connection = new SqlConnection(connectionProperties.UnredactedString()))
            {
                connection.Open();
                DalbeBex.Engine.DatabaseCreation.CreateDatabase(connection, databaseCreationInfo, token);
            }
        }
    }
}
