using System.Data;
using Microsoft.Data.SqlClient;
using ZalriLio.DalbeBex.Engine.Deployment;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard
{
    /// <summary>
    /// Checks the backup folder and file name the user typed. The folder is on the target server,
    /// so it is looked up there when the query service has a connection; without one only its form
    /// is checked. Each check gives the message to show, or null when the value is fine.
    /// </summary>
    public class RemoteFolderValidator : IRemoteFolderValidator
    {
        // Characters a Windows file name can't hold; the server's rules, not this machine's.
        private static readonly char[] s_InvalidFileNameChars = "\\/:*?\"<>|".ToCharArray();
        private readonly DatabaseQueryService m_DatabaseQueryService;

        public RemoteFolderValidator(DatabaseQueryService databaseQueryService)
        {
            m_DatabaseQueryService = databaseQueryService;
        }

        public string ValidateFilename(string fileName, BackupProvider backupProvider)
        {
            if (string.IsNullOrWhiteSpace(fileName))
                return "Enter a file name to continue";
            if (fileName.IndexOfAny(s_InvalidFileNameChars) >= 0)
                return "The file name contains characters that are not allowed";
            return null;
        }

        public string ValidateFolder(string folder, BackupProvider backupProvider)
        {
            if (string.IsNullOrWhiteSpace(folder))
                return "Enter a folder to continue";
            return FolderExistsOnServer(folder) == false ? "The folder does not exist on the server" : null;
        }

        /// <summary>Null when the server can't be asked.</summary>
        private bool? FolderExistsOnServer(string folder)
        {
            var connection = m_DatabaseQueryService?.SqlConnection;
            if (connection == null || connection.State != ConnectionState.Open)
                return null;
            // The connection is shared with the folder browser, whose queries run on pool threads.
            lock (connection)
            {
                try
                {
                    using (var cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = "EXECUTE master.dbo.xp_fileexist @path";
                        cmd.Parameters.AddWithValue("@path", folder);
                        using (var reader = cmd.ExecuteReader())
                            return reader.Read() && reader.GetInt32(1) == 1;
                    }
                }
                catch (SqlException)
                {
                    return null;
                }
            }
        }
    }
}
