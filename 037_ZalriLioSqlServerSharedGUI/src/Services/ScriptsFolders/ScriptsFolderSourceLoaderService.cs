/*
 * Inspects a folder on disk and reports what kind of schema source it holds. Load builds and
 * refreshes a FolderDataSource and reads its collation and SQL Server version. It then runs a
 * chain of checks that picks one status type and message, and wraps everything in a
 * ScriptsFolderLoadResult. HasAnyFilesOrFolders backs the emptiness check.
 */
using System;
using System.IO;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder;
using ZalriLio.SqlServer.ConnectionControl.Models;

namespace ZalriLio.SqlServer.SharedGUI.Services.ScriptsFolders
{
    public class ScriptsFolderSourceLoaderService : IScriptsFolderSourceLoaderService
    {
        public ScriptsFolderLoadResult Load(string pathToFolder)
        {
            // The data source is built and refreshed before any existence check, so the result
            // carries it even for a missing or empty folder.
            var folderDataSource = new FolderDataSource(pathToFolder);
            // This engine's folder source reads its folder only when asked to.
            folderDataSource.RefreshFromPath();
            // Only the last path segment is kept; for example, C:\Work\Sales gives Sales.
            var folderName = new DirectoryInfo(pathToFolder).Name;
            // Collation and version are read before the checks, so they come from the folder
            // source whichever status is chosen.
            var defaultCollation = folderDataSource.DatabaseInformation.DefaultCollation;
            var sqlVersion = folderDataSource.DatabaseInformation.GetSqlVersionDetails();

            ErrorType statusType;
            string statusMessage;
            // Checks run in order and the first match wins. A missing folder is a Warning and an
            // empty one is an Error. A database project gives Success, metadata errors give an
            // Error, and anything else gives Success.
            if (!Directory.Exists(pathToFolder))
            {
                statusType = ErrorType.Warning;
                statusMessage = "Folder doesn't exist";
            }
            else if (!HasAnyFilesOrFolders(pathToFolder))
            {
                statusType = ErrorType.Error;
                statusMessage = "Folder is empty";
            }
            else
            {
                IDatabaseProject databaseProject;
                // A database project is accepted even if the folder source reported errors. Only a
                // data tools project replaces the version read from the folder metadata.
                if (FolderUtils.TryLoadDatabaseProject(pathToFolder, out databaseProject))
                {
                    statusType = ErrorType.Success;
                    statusMessage = "Microsoft Database Project schema found.\r\nSSDT-compatible options will be used.";
                    var dataToolsProject = databaseProject as IDataToolsProject;
                    if (dataToolsProject!=null) sqlVersion = dataToolsProject.ServerVersion;
                }
                else if (folderDataSource.Errors != FolderInformationErrors.OK)
                {
                    statusType = ErrorType.Error;
                    // Flags are tested in this priority. With both UnsupportedSqlServerVersion and
                    // DatabaseInformationNotFound set, only the version message appears. Any other
                    // flag combination falls through to a message that includes the enum's text.
                    if (folderDataSource.Errors.HasFlag(FolderInformationErrors.UnsupportedSqlServerVersion)) statusMessage = "Scripts folder found with unsupported SQL Server version";
                    else if (folderDataSource.Errors.HasFlag(FolderInformationErrors.DatabaseInformationNotFound)) statusMessage = "Scripts folder found with missing metadata file";
                    else if (folderDataSource.Errors.HasFlag(FolderInformationErrors.DatabaseInformationPartialFile)) statusMessage = "Scripts folder found with partial metadata file";
                    else if (folderDataSource.Errors.HasFlag(FolderInformationErrors.DatabaseInformationBadFormat)) statusMessage = "Scripts folder found with invalid metadata file";
                    else statusMessage = $"Scripts folder found with incomplete metadata ({folderDataSource.Errors})";
                }
                else
                {
                    statusType = ErrorType.Success;
                    statusMessage = "Zalrilio database schema found";
                }
            }

            return new ScriptsFolderLoadResult(folderDataSource, folderName, defaultCollation, sqlVersion, statusType, statusMessage);
        }

        /// <summary>
        /// Looks at the top level only, and one file or one subfolder is enough; subfolders are
        /// listed only when there are no files. Access denied reads as empty, so Load reports
        /// "Folder is empty". Other exceptions are not caught and propagate out of Load.
        /// </summary>
        private static bool HasAnyFilesOrFolders(string scriptFolderFilename)
        {
            var hasAnyFilesOrFolders = false;
            try
            {
                hasAnyFilesOrFolders = Directory.GetFiles(scriptFolderFilename).Length >0
                                       || Directory.GetDirectories(scriptFolderFilename).Length >0;
            }
            catch (UnauthorizedAccessException)
            {
                // This will return false if we don't have permission to view what's in the folder.
            }
            return hasAnyFilesOrFolders;
        }
    }
}
