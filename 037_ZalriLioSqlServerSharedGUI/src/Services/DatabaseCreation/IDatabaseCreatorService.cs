/*
 * Lists collations for a connection, derives creation information from a source and a target
 * connection, and asynchronously creates a database with a chosen name, collation and files.
 * Connection strings are passed as RedactedString values, and creation takes a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;

namespace ZalriLio.SqlServer.SharedGUI.Services.DatabaseCreation
{
    public interface IDatabaseCreatorService
    {
        List<string> ListCollations(RedactedString connectionString);

        DatabaseCreationInformation GenerateDatabaseCreationInformation(RedactedString sourceConnectionString,
            RedactedString targetConnectionString);

        Task CreateDatabase(RedactedString connectionString, string databaseName, string collationName,
            List<DatabaseFileToCreate> databaseFiles, CancellationToken token);
    }
}
