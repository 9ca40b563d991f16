/*
 * Helpers for the folder database-information record. One derives a copy that carries the source
 * database's collation, version and Azure flag; the other writes a record to a folder with start
 * and finish log lines.
 */
using System.IO;
using ZalriLio.Shared.ComparisonInterfaces;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder
{
    internal static class DbInfoExtensions
    {
        /// <summary>
        /// Works on a clone, so readOnlyDbInfo is left unchanged. Collation and server version
        /// number are taken only when the source supplies them; otherwise the clone keeps its own.
        /// Owner, major version and Azure flag are always overwritten.
        /// </summary>
        internal static ScriptDatabaseInformation WithInfoFromSourceDatabase(this ScriptDatabaseInformation readOnlyDbInfo, Database sourceDatabase)
        {
            var dbInfo = readOnlyDbInfo.Clone();
            if (!string.IsNullOrEmpty(sourceDatabase.Collation))
                dbInfo.DefaultCollation = sourceDatabase.Collation;
            dbInfo.DefaultOwner = "dbo";
            dbInfo.SQLServerDBVersion = sourceDatabase.MajorVersion;
            dbInfo.IsAzure = sourceDatabase.IsAzure;
            if (sourceDatabase.ServerVersionNumber != null)
                dbInfo.ServerVersionNumber = sourceDatabase.ServerVersionNumber;
            return dbInfo;
        }

        internal static void WriteDbInfoWithLogging(this ScriptDatabaseInformation dbInfo, DirectoryInfo dirinfo)
        {
            try
            {
                EngineLogger.Engine.LogInformation("SaveToFolder XML Info write start.");
                FolderUtils.WriteDatabaseInformationFile(dbInfo, dirinfo.FullName);
            }
            finally
            {
                EngineLogger.Engine.LogInformation("SaveToFolder XML Info write finished.");
            }
        }
    }
}
