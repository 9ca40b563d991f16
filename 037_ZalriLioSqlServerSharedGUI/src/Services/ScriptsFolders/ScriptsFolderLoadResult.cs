/*
 * Holds what loading a scripts folder produced: the folder's data source, its display name, its
 * default collation and SQL Server version, and a status type and message describing what was
 * found. ScriptsFolderSourceLoaderService.Load builds one per call. All its properties are
 * get-only.
 */
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.SqlServer.ConnectionControl.Models;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Services.ScriptsFolders
{
    public class ScriptsFolderLoadResult
    {
        /// <summary>
        /// Arguments are stored as given with no checks, so null values pass straight through to
        /// the properties.
        /// </summary>
        public ScriptsFolderLoadResult(IDataSource folderSource, string folderName, string defaultCollation, SqlVersion sqlServerVersion, ErrorType statusType, string statusMessage)
        {
            FolderSource = folderSource;
            FolderName = folderName;
            DefaultCollation = defaultCollation;
            StatusMessage = statusMessage;
            StatusType = statusType;
            SqlServerVersion = sqlServerVersion;
        }

        public IDataSource FolderSource { get; }
        public string FolderName { get; }
        public string DefaultCollation { get; }
        public string StatusMessage { get; }
        public ErrorType StatusType { get; }
        public SqlVersion SqlServerVersion { get; }
    }
}
