/*
 * Builds one CREATE DATABASE statement from a DatabaseCreationInfo and runs it on the given
 * connection, and also passes requests for default creation settings to a shared generator. The
 * statement is assembled in this order: the database name, the PRIMARY data files, one FILEGROUP
 * clause for each other filegroup, the LOG ON files, then an optional COLLATE. AppendFileSpecs
 * writes each file spec ending in a comma, and the caller trims the comma where a list ends. The
 * file-name fix-up changes the DatabaseFile objects that are passed in, so callers see the
 * filled-in names afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using ZalriLio.DalbeBex.Engine.DatabaseCollaborators;
using ZalriLio.DalbeBex.Engine.SmartAssembly;

namespace ZalriLio.DalbeBex.Engine
{
    public static class DatabaseCreation
    {
        private const string CreateDatabaseStatement = "CREATE DATABASE {0}";
        /// <summary>
        /// Each spec ends in a comma so that specs can be chained, and the builder later removes
        /// the final one. Example: logical name Sales, path D:\Data and file Sales.mdf give ( NAME
        /// = N'Sales', FILENAME = N'D:\Data\Sales.mdf' ),
        /// </summary>
        private const string Filespec = @"( NAME = N'{0}', FILENAME = N'{1}\{2}' ),";
        /// <summary>
        /// Filestream specs use the path alone as FILENAME, with no file name joined onto it.
        /// </summary>
        private const string FilespecFilestream = @"CONTAINS FILESTREAM( NAME = N'{0}', FILENAME = N'{1}' ),";
        private const string Primary = "PRIMARY";

        /// <summary>
        /// Creates a database given DatabaseCreationInfo
        /// </summary>
        /// <param name="connection">Connection to the instance where the database will be created</param>
        /// <param name="databaseCreationInfo">The database creation info</param>
        public static void CreateDatabase(DbConnection connection, DatabaseCreationInfo databaseCreationInfo)
        {
            // Passes CancellationToken.None, so this overload gives no way to cancel the
            // statement.
            CreateDatabase(connection, databaseCreationInfo, CancellationToken.None);
        }

        /// <summary>
        /// Creates a database given DatabaseCreationInfo
        /// </summary>
        /// <param name="connection">Connection to the instance where the database will be created</param>
        /// <param name="databaseCreationInfo">The database creation info</param>
        /// <param name="cancel">Use a cancellation token to cancel this action</param>
        public static void CreateDatabase(DbConnection connection, DatabaseCreationInfo databaseCreationInfo, CancellationToken cancel)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");
            if (databaseCreationInfo == null)
                throw new ArgumentNullException("databaseCreationInfo");

            // Fix up the filenames based on the logical names with
            // either the .mdf or .ldf extensions, if they are missing from the filename
            foreach (var file in databaseCreationInfo.DatabaseFiles)
            {
                // Filestream entries are skipped because their FILENAME is just the path. Example:
                // a Log file with logical name Sales_log and no file name becomes Sales_log.ldf,
                // and a Rows file named Sales becomes Sales.mdf.
                if (string.IsNullOrEmpty(file.FileName) && file.FileType != DatabaseFile.FileTypeOption.Filestream)
                {
                    var fileExtension = file.FileType == DatabaseFile.FileTypeOption.Log ? "ldf" : "mdf";
                    file.FileName = string.Format("{0}.{1}", file.LogicalName, fileExtension);
                }
            }

            var commandText = new StringBuilder();

            // The database name goes through Utils.EncloseInSquareBrackets, not through the quote
            // doubling used for file specs.
            commandText.AppendFormat(CreateDatabaseStatement, Utils.EncloseInSquareBrackets(databaseCreationInfo.Name));

            //PRIMARY DATA FILE
            var primaryDataFileExists = false;
            // Only Rows files whose filegroup equals PRIMARY, compared without regard to case, go
            // under ON PRIMARY.
            var primaryDataFiles = databaseCreationInfo.DatabaseFiles.FindAll(f => (f.FileType == DatabaseFile.FileTypeOption.Rows) && String.Compare(f.FileGroup, Primary, true) == 0);
            if (primaryDataFiles.Count > 0)
            {
                primaryDataFileExists = true;
                commandText.AppendFormat("{0}ON {1}", Environment.NewLine, Primary);
                AppendFileSpecs(commandText, primaryDataFiles);
            }

            //SECONDARY DATA FILES
            var dataFiles = databaseCreationInfo.DatabaseFiles.Where(f => f.FileType != DatabaseFile.FileTypeOption.Log && String.Compare(f.FileGroup, Primary, true) != 0);
            // Every non-log file outside PRIMARY, filestream files included, is grouped by
            // filegroup name and written as its own FILEGROUP clause, in the order each group is
            // first seen.
            var fileGroups = dataFiles.GroupBy(f => f.FileGroup);
            foreach (var fileGroup in fileGroups)
            {
                // This flag records whether any data spec was written, so that the trailing comma
                // is trimmed below.
                primaryDataFileExists = true;
                commandText.AppendFormat("{0}FILEGROUP {1}", Environment.NewLine, Utils.EncloseInSquareBrackets(fileGroup.Key));
                AppendFileSpecs(commandText, fileGroup.ToList());
            }

            // Commas after earlier specs stay as separators, including the one before each
            // FILEGROUP, and only the last data spec's comma is dropped. If there are no data
            // files, nothing was written and nothing is trimmed.
            if (primaryDataFileExists)
                commandText.Length--; //remove the last comma

            //LOG FILES
            var logfiles = databaseCreationInfo.DatabaseFiles.FindAll(f => (f.FileType == DatabaseFile.FileTypeOption.Log));
            // Log specs follow LOG ON, and their final comma is trimmed in the same way.
            if (logfiles.Count > 0)
            {
                commandText.AppendFormat("{0}LOG ON", Environment.NewLine);
                AppendFileSpecs(commandText, logfiles);
                // remove the last comma
                commandText.Length--;
            }

            if (!string.IsNullOrEmpty(databaseCreationInfo.Collation))
            {
                // The collation is appended without quotes, so it may contain only letters, digits
                // and underscores. Anything else, such as a space or a bracket, throws
                // ArgumentException before any SQL runs.
                if (!Regex.IsMatch(databaseCreationInfo.Collation, @"^[A-Za-z0-9_]+$"))
                    throw new ArgumentException("Invalid collation name", "databaseCreationInfo");
                commandText.AppendFormat("{0}COLLATE {1}", Environment.NewLine, databaseCreationInfo.Collation);
            }
            commandText.Append(";");

            try
            {
                using (var sqlCmd = connection.CreateCommand())
                {
                    // Cancelling the token calls Cancel on the running command.
                    cancel.Register(sqlCmd.Cancel);
                    // A CommandTimeout of zero means no time limit, so a long file allocation is
                    // not cut off by the default timeout.
                    sqlCmd.CommandTimeout = 0;
                    sqlCmd.CommandText = commandText.ToString();
                    sqlCmd.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                // Only SqlException is wrapped, together with the full statement text; other
                // provider exceptions pass through unchanged.
                throw new SqlExceptionWithSql(commandText.ToString(), ex);
            }
        }

        private static void AppendFileSpecs(StringBuilder commandText, List<DatabaseFile> databaseFiles)
        {
            foreach (var databaseFile in databaseFiles)
            {
                commandText.AppendLine();
                // Each spec starts on its own line, and EscapeQuotes doubles any quotes in names
                // and paths so the N'...' literals stay closed.
                if (databaseFile.FileType == DatabaseFile.FileTypeOption.Filestream)
                {
                    commandText.AppendFormat(FilespecFilestream, EscapeQuotes(databaseFile.LogicalName), EscapeQuotes(databaseFile.Path));
                }
                else
                {
                    commandText.AppendFormat(Filespec, EscapeQuotes(databaseFile.LogicalName), EscapeQuotes(databaseFile.Path), EscapeQuotes(databaseFile.FileName));
                }
            }
        }

        private static string EscapeQuotes(string value)
        {
            // Doubles single quotes, so O'Brien becomes O''Brien. A null value stays null, which
            // AppendFormat writes as empty text.
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// One generator instance is shared by both CalculateDatabaseCreationInformation overloads.
        /// </summary>
        private static readonly DatabaseCreationInfoGenerator s_DatabaseCreationInfoGenerator = new DatabaseCreationInfoGenerator();

        public static void CalculateDatabaseCreationInformation(
            LiveConnectionInstructions target, LiveConnectionInstructions source, out string defaultDbName, out string defaultCollation, out List<DatabaseFile> defaultDbFiles,
            out string defaultDataPath, out string defaultLogPath)
        {
            // The arguments are handed on with source before target, the reverse of this method's
            // parameter order.
            s_DatabaseCreationInfoGenerator.CalculateDatabaseCreationInformation(source, target, out defaultDbName, out defaultCollation, out defaultDbFiles, out defaultDataPath, out defaultLogPath);
        }

        [DoNotCaptureVariables]
        public static void CalculateDatabaseCreationInformation(
            string targetConnectionString, string sourceConnectionString, out string defaultDbName, out string defaultCollation, out List<DatabaseFile> defaultDbFiles,
            out string defaultDataPath, out string defaultLogPath)
        {
            // Both connection strings are turned into LiveConnectionInstructions first, again with
            // source passed before target.
            s_DatabaseCreationInfoGenerator.CalculateDatabaseCreationInformation(LiveConnectionInstructions.FromConnectionString(sourceConnectionString), LiveConnectionInstructions.FromConnectionString(targetConnectionString), out defaultDbName, out defaultCollation, out defaultDbFiles, out defaultDataPath, out defaultLogPath);
        }
    }
}
