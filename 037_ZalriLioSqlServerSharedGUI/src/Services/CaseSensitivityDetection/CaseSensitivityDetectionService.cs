/*
 * Decides from the data source's concrete type whether it treats names case-sensitively. Live
 * databases are queried on a background task. Folder, backup, snapshot, source-control and project
 * sources answer at once through completed tasks, and two of them do so by reading a default
 * collation name. An unhandled source type raises InvalidDataSourceException straight away, not
 * through the task.
 */
using System;
using System.Threading.Tasks;
using System.Data.SqlClient;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.UIProject.UIProject;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Services.CaseSensitivityDetection
{
    public class CaseSensitivityDetectionService : ICaseSensitivityDetectionService
    {
        private readonly IScaProjectReader m_ScaProjectReader;

        public CaseSensitivityDetectionService(IScaProjectReader scaProjectReader)
        {
            m_ScaProjectReader = scaProjectReader;
        }

        public Task<bool> IsDataSourceCaseSensitive(IDataSource dataSource)
        {
            if (dataSource is LiveDatabaseSource)
            {
                // Runs on a pool thread because it opens a connection; a connection or query
                // failure surfaces as a faulted task, not as an exception from this call.
                return Task<bool>.Factory.StartNew(() => IsLiveDatabaseCaseSensitive(dataSource as LiveDatabaseSource));
            }

            if (dataSource is FolderDataSource folderDataSource)
            {
                return Task.FromResult(IsDatabaseInfoCaseSensitive(folderDataSource.DatabaseInformation));
            }

            if (dataSource is BackupDatabaseSource backupDatabaseSource)
            {
                return Task.FromResult(backupDatabaseSource.IsCaseSensitive);
            }

            // Snapshots and source-control sources are always reported as case-insensitive.
            if (dataSource is SnapshotSource)
            {
                return Task.FromResult(false);
            }

            if (dataSource is SourceControlDataSource)
            {
                return Task.FromResult(false);
            }

            if (dataSource is ScaDataSource scaDataSource)
            {
                return Task.FromResult(IsDatabaseInfoCaseSensitive(
                    m_ScaProjectReader.ReadScriptDatabaseInformation(scaDataSource.ProjectFilePath)));
            }

            throw new InvalidDataSourceException(dataSource);
        }

        private static bool IsLiveDatabaseCaseSensitive(LiveDatabaseSource liveDatabaseSource)
        {
            bool isDatabaseCaseSensitive;
            using (var connection = new SqlConnection(liveDatabaseSource.ToConnectionString()))
            {
                // The connection is disposed before the method returns, so only the boolean result
                // is kept.
                connection.Open();
                isDatabaseCaseSensitive = Database.GetLiveDatabaseCaseSensitivity(connection);
            }

            return isDatabaseCaseSensitive;
        }

        private static bool IsDatabaseInfoCaseSensitive(ScriptDatabaseInformation databaseInfo)
        {
            // Only the _CI_ marker counts. Latin1_General_CI_AS gives false, while
            // Latin1_General_CS_AS, or any name without _CI_, gives true.
            return !databaseInfo.DefaultCollation.Contains("_CI_");
        }
    }

    public class InvalidDataSourceException : Exception
    {
        private readonly IDataSource m_DataSource;

        public InvalidDataSourceException(IDataSource dataSource)
        {
            m_DataSource = dataSource;
        }
    }
}
