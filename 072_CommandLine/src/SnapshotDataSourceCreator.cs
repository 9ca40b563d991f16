using System;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.SQLToolsCommandLine;
using System.IO;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

/// <summary>
/// This class encabsulates the behaviour for creating snapshot files.
/// </summary>
internal sealed class SnapshotDataSourceCreator : DataSourceCreator
{
    /// <summary>
    /// Snapshot sources are loaded straight from disk; every other data source goes through the
    /// base registration.
    /// </summary>
    protected override Database RegisterDatabase(IDataSource dataSource, ZalriLio.DalbeBex.Engine.Options options)
    {
        // special handling for snapshot files
        SnapshotSource snapshotDataSource = dataSource as SnapshotSource;
        if (snapshotDataSource != null)
        {
            string fileName = snapshotDataSource.FileName;
            Database db = new Database();
            Logger.Verbose(string.Format(ZalriLio.DalbeBex.CommandLine.Strings.LogLoadSnapshot, fileName));
            // Each load failure maps to its own exit code; FatalExecutionExceptionHelper.Throw
            // ends the run, so db is only returned after a successful load.
            try
            {
                db.LoadFromDisk(fileName);
                Logger.Verbose(ZalriLio.SQLToolsCommandLine.Strings.LOG_OK);
            }
            catch (ArgumentException ex)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidArgument, ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.UnauthorizedAccessException_Failure, ex, ZalriLio.SQLToolsCommandLine.Strings.ERR_ACCESSDENIED, fileName, ex.Message);
            }
            catch (FileNotFoundException ex)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.FileNotFoundException_Failure, ex, ZalriLio.DalbeBex.CommandLine.Strings.ErrSnapshotNotExist, fileName, ex.Message);
            }
            catch (IOException ex)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.FileNotFoundException_Failure, ex, ZalriLio.DalbeBex.CommandLine.Strings.ErrCannotLoadSnapshot, fileName, ex.Message);
            }
            catch (ApplicationException ex)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.FILEVERSION, ex, ZalriLio.DalbeBex.CommandLine.Strings.ErrNewerSnapshotVersion, fileName);
            }
            return db;
        }

        return base.RegisterDatabase(dataSource, options);
    }

    /// <summary>
    /// Constructs a SQL Compare snapshot file using the supplied DataSource and Options.
    /// </summary>
    /// <param name="outputFile">The path to use to construct the snapshot file; if it is 
    /// empty then it will be constructed using the names of the server and database of the 
    /// data source.</param>
    /// <param name="dataSource">The source that should be registered when creating the 
    /// snapshot file.</param>
    /// <param name="options">The options that will eventually be used to compare the data
    /// sources.</param>
    public void SaveSnapshot(string outputFile, IDataSource dataSource, ZalriLio.DalbeBex.Engine.Options options)
    {
        // The database is registered before the output name is checked, and it is disposed when
        // saving finishes or fails.
        using (Database dataSourceDatabase = RegisterDatabase(dataSource, options))
        {
            // validate options:
            // * need an output file name, with .snp extension
            // * see if we're overwriting an existing snapshot, or creating a new one
            if (string.IsNullOrEmpty(outputFile))
            {
                // default name is <servername>_<databasename>_snapshot.snp
                outputFile = string.Format("{0}_{1}{2}", dataSource.ServerName, dataSource.DatabaseName, "_snapshot.snp");
                // Example: server "srv" and database "db" give the default name
                // "srv_db_snapshot.snp".
                Logger.Warn(string.Format(ZalriLio.DalbeBex.CommandLine.Strings.WarnNoSnapshot, outputFile));
            }

            // check for a valid extension, and if the file exists (if we're not overwriting) 
            string extension = null;
            try
            {
                // The extension is lowered, so ".SNP" passes; a name with no extension leaves it
                // null and is rejected below.
                if (Path.HasExtension(outputFile)) { extension = Path.GetExtension(outputFile).ToLower(); }
            }
            catch (ArgumentException ex)
            {
                // Path methods throw ArgumentException for invalid path characters.
                FatalExecutionExceptionHelper.Throw(ExitCodes.FileNotFoundException_Failure, ex);
            }
            if(extension != ".snp")
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.FileNotFoundException_Failure, ZalriLio.DalbeBex.CommandLine.Strings.ErrSnapshotExtnInvalidExtn, outputFile, ".snp");
            }

            FolderDataSource folder = dataSource as FolderDataSource;
            BackupDatabaseSource backup = dataSource as BackupDatabaseSource;
            // Only the log message depends on the source kind; other kinds are saved without a
            // message.
            if (dataSource is LiveDatabaseSource)
            {
                Logger.Log(string.Format(ZalriLio.DalbeBex.CommandLine.Strings.LogCreateSnapshot, outputFile, dataSource.DatabaseName, dataSource.ServerName));
            }
            else if (backup != null)
            {
                Logger.Log(string.Format(ZalriLio.DalbeBex.CommandLine.Strings.LogCreateSnapshotFromBackup, outputFile, backup.BackupSet.Name));
            }
            else if (folder != null)
            {
                Logger.Log(string.Format(ZalriLio.DalbeBex.CommandLine.Strings.LogCreateSnapshotFromScripts, outputFile, folder.Path));
            }
            try
            { 
                // An existing file is only overwritten when the command line forces file writes.
                if (!CommandLine.IsFileWriteForced && File.Exists(outputFile))
                {
                    FatalExecutionExceptionHelper.Throw(ExitCodes.FileNotFoundException_Failure, ZalriLio.DalbeBex.CommandLine.Strings.ErrSnapshotFileExists, outputFile);
                }

                // save to disk
                dataSourceDatabase.SaveToDisk(outputFile);
                Logger.Log(ZalriLio.SQLToolsCommandLine.Strings.LOG_OK);
            }
            catch (UnauthorizedAccessException ex)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.UnauthorizedAccessException_Failure, ex, ZalriLio.SQLToolsCommandLine.Strings.ERR_ACCESSDENIED, outputFile, ex.Message);
            }
            catch (DirectoryNotFoundException ex)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.FileNotFoundException_Failure, ex, ZalriLio.DalbeBex.CommandLine.Strings.ErrSnapshotCreate, outputFile, ex.Message);
            }
            catch (IOException ex)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.FileNotFoundException_Failure, ex, ZalriLio.DalbeBex.CommandLine.Strings.ErrSnapshotCreate, outputFile, ex.Message);
            }
            catch (NotSupportedException ex)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.FileNotFoundException_Failure, ex, ZalriLio.DalbeBex.CommandLine.Strings.ErrSnapshotCreate, outputFile, ex.Message);
            }
            catch (ArgumentException ex)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.FileNotFoundException_Failure, ex, ZalriLio.DalbeBex.CommandLine.Strings.ErrSnapshotCreate, outputFile, ex.Message);
            }
        }
    }
}
