/*
 * Opens a snapshot file and wraps the outcome in a result object that carries either the loaded
 * source with its database and server names, or an error message.
 */
using ZalriLio.DalbeBex.Engine;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Services.DataSources
{
    public class SnapshotSourceLoaderService : ISnapshotSourceLoaderService
    {
        public SnapshotLoadResult Load(string snapshotPath)
        {
            var sshshot = new SnapshotSource(snapshotPath);
            // File existence is checked only after the snapshot reports itself invalid, and it
            // decides which message to return. A missing path gives "not found", while an existing
            // but unreadable file gives "could not be opened".
            if (!sshshot.IsValid)
            {
                if (!System.IO.File.Exists(snapshotPath))
                    return SnapshotLoadResult.Failure("Snapshot file not found");
                else // file exists but invalid
                    return SnapshotLoadResult.Failure("Snapshot file could not be opened");
            }

            return SnapshotLoadResult.Success(sshshot, sshshot.DatabaseName, sshshot.ServerName);
        }
    }

    /// <summary>
    /// Success passes a null message, and Failure sets the source and both names to null, so
    /// checking ErrorMessage or SnapshotSource for null tells the two cases apart.
    /// </summary>
    public class SnapshotLoadResult
    {
        private SnapshotLoadResult(IDataSource snapshotSource, string databaseName, string serverName, string errorMessage)
        {
            SnapshotSource = snapshotSource;
            ErrorMessage = errorMessage;
            DatabaseName = databaseName;
            ServerName = serverName;
        }

        public IDataSource SnapshotSource { get; }

        public string DatabaseName { get; }

        public string ServerName { get; }

        public string ErrorMessage { get; }

        public static SnapshotLoadResult Success(IDataSource snapshotSource, string databaseName, string serverName)
        {
            return new SnapshotLoadResult(snapshotSource, databaseName, serverName, null);
        }

        public static SnapshotLoadResult Failure(string errorMessage)
        {
            return new SnapshotLoadResult(null, null, null, errorMessage);
        }
    }
}
