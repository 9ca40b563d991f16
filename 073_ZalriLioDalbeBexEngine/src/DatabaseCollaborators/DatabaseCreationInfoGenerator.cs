/*
 * Works out defaults for creating a database from a source and a target connection: a name, a
 * collation, data and log directories, and a list of database files.
 * CalculateDatabaseCreationInformation runs three steps in a fixed order, because the file list
 * copies the two directories found by the second step. Each lookup has fallbacks. Collation tries
 * four queries before a fixed value, each directory tries two registry reads before the SQL
 * install path, and the file list falls back to one data file plus one log file. Query failures
 * are logged or swallowed and answered by the next fallback, but a failure on the target's master
 * connection is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.Engine.SmartAssembly;

namespace ZalriLio.DalbeBex.Engine.DatabaseCollaborators
{
    internal class DatabaseCreationInfoGenerator
    {
        /// <summary>
        /// These registry reads run against the target server's master database; TryGetPath takes
        /// each answer from a result column named "data".
        /// </summary>
        private const string DEFAULT_LOG_PATH_CMD = "master.dbo.xp_instance_regread N'HKEY_LOCAL_MACHINE',N'Software\\Microsoft\\MSSQLServer\\MSSQLServer',N'DefaultLog'";
        private const string DEFAULT_DATA_PATH_CMD = "master.dbo.xp_instance_regread N'HKEY_LOCAL_MACHINE',N'Software\\Microsoft\\MSSQLServer\\MSSQLServer',N'DefaultData'";
        /// <summary>
        /// Reads the SqlArg2 value, drops its first two characters, then cuts at the last backslash
        /// to leave a directory. For example "-lC:\Data\mastlog.ldf" becomes "C:\Data\mastlog.ldf";
        /// the reversed string finds "\" at position 12, and 19 - 12 = 7 characters give "C:\Data".
        /// </summary>
        private const string MASTER_LOG_PATH_CMD =
            @"declare @MasterLog nvarchar(512)
exec master.dbo.xp_instance_regread N'HKEY_LOCAL_MACHINE', N'Software\Microsoft\MSSQLServer\MSSQLServer\Parameters', N'SqlArg2', @MasterLog output
select @MasterLog=substring(@MasterLog, 3, 255)
select @MasterLog=substring(@MasterLog, 1, len(@MasterLog) - charindex('\', reverse(@MasterLog)))
select @MasterLog as data";
        /// <summary>
        /// Same trimming as the log query, applied to the SqlArg0 value.
        /// </summary>
        private const string MASTER_DATA_PATH_CMD =
            @"declare @MasterData nvarchar(512)
exec master.dbo.xp_instance_regread N'HKEY_LOCAL_MACHINE', N'Software\Microsoft\MSSQLServer\MSSQLServer\Parameters', N'SqlArg0', @MasterData output
select @MasterData=substring(@MasterData, 3, 255)
select @MasterData=substring(@MasterData, 1, len(@MasterData) - charindex('\', reverse(@MasterData)))
select @MasterData as data";
        /// <summary>
        /// Its result is the last fallback for both the data and the log directory.
        /// </summary>
        private const string DEFAULT_SQL_PATH_CMD = "master.dbo.xp_instance_regread N'HKEY_LOCAL_MACHINE',N'Software\\Microsoft\\MSSQLServer\\Setup',N'SQLPath'";
        
        /// <summary>
        /// Any other type_desc, including null, throws; inside SetDatabaseFiles that exception
        /// switches to the fallback file list.
        /// </summary>
        private static DatabaseFile.FileTypeOption TypeDescToFileTypeOption(string typeDesc)
        {
            switch (typeDesc)
            {
                case "ROWS":
                    return DatabaseFile.FileTypeOption.Rows;
                case "LOG":
                    return DatabaseFile.FileTypeOption.Log;
                case "FILESTREAM":
                    return DatabaseFile.FileTypeOption.Filestream;
                default:
                    throw new ArgumentException("Unrecognised type_desc for file type", "typeDesc");
            }
        }

        [DoNotCaptureVariables]
        public void CalculateDatabaseCreationInformation(LiveConnectionInstructions source, LiveConnectionInstructions target, out string defaultDbName, out string defaultCollation, out List<DatabaseFile> defaultDbFiles, out string defaultDataPath, out string defaultLogPath)
        {
            // A null target name becomes empty, and that empty name is then used when building
            // file names and logical names.
            defaultDbName = target.DatabaseName ?? string.Empty;
            defaultDbFiles = new List<DatabaseFile>();

            defaultCollation = GetCollation(source, target);
            SetDataPaths(target, out defaultDataPath, out defaultLogPath);
            SetDatabaseFiles(source, defaultDbName, defaultDbFiles, defaultDataPath, defaultLogPath);
        }

        [DoNotCaptureVariables]
        private static string GetCollation(LiveConnectionInstructions source, LiveConnectionInstructions target)
        {
            // Sources are tried in this order: source database, source master, target database,
            // target master, then a fixed collation so that First always finds a value.
            var collationSources = new Func<string>[]
            {
                () => TryGetCollationFromDataSource(source),
                () => TryGetCollationFromDataSource(source, "master"),
                () => TryGetCollationFromDataSource(target),
                () => TryGetCollationFromDataSource(target, "master"),
                () => "Latin1_General_CS_AS_KS_WS"
            };

            // The query is lazy, so First stops at the first non-null collation and later sources
            // never open a connection.
            return (from collationSource in collationSources
                    select collationSource()
                    into collation
                    where collation != null
                    select collation).First();
        }

        /// <summary>
        /// Returns null instead of throwing: a null connection, any exception (logged at debug
        /// level) or a non-string result such as DBNull all give null, which moves GetCollation on
        /// to its next source. Without a database name, the connection's own database is queried.
        /// </summary>
        [DoNotCaptureVariables]
        private static string TryGetCollationFromDataSource(LiveConnectionInstructions lci, string databaseName = null)
        {
            if (lci == null)
                return null;
            databaseName = databaseName ?? lci.DatabaseName;
            try
            {
                using (var connection = lci.ConnectToDatabase(databaseName))
                using (var command = connection.CreateCommand())
                {
                    connection.OpenIfNecessary();
                    command.CommandText = "SELECT DATABASEPROPERTYEX(@databaseName, 'Collation')";
                    var parameter = command.CreateParameter();
                    parameter.ParameterName = "@databaseName";
                    parameter.Value = (object)databaseName ?? DBNull.Value;
                    command.Parameters.Add(parameter);
                    return (command.ExecuteScalar() as string);
                }
            }
            catch (Exception ex)
            {
                EngineLogger.Engine.LogDebug("Engine.Database", ex, "Error connecting to the data source.");
                return null;
            }
        }

        [DoNotCaptureVariables]
        private static void SetDataPaths(LiveConnectionInstructions lci, out string defaultDataPath, out string defaultLogPath)
        {
            defaultDataPath = string.Empty;
            defaultLogPath = string.Empty;

            if (lci == null)
                return;

            using (var connection = lci.ConnectToDatabase("master"))
            {
                // TryGetPath catches its own query errors, so this catch logs and rethrows what
                // escapes it, such as a failure in OpenIfNecessary.
                try
                {
                    connection.OpenIfNecessary();
                    var defaultSqlPath = string.Empty;

                    // The result is ignored; a failed read leaves defaultSqlPath empty, or null
                    // when the row held a null value, and that value becomes the last fallback
                    // below.
                    TryGetPath(connection, DEFAULT_SQL_PATH_CMD, out defaultSqlPath);

                    if (!TryGetPath(connection, DEFAULT_DATA_PATH_CMD, out defaultDataPath))
                    {
                        if (!TryGetPath(connection, MASTER_DATA_PATH_CMD, out defaultDataPath))
                        {
                            defaultDataPath = defaultSqlPath;
                        }
                    }

                    if (!TryGetPath(connection, DEFAULT_LOG_PATH_CMD, out defaultLogPath))
                    {
                        if (!TryGetPath(connection, MASTER_LOG_PATH_CMD, out defaultLogPath))
                        {
                            defaultLogPath = defaultSqlPath;
                        }
                    }
                }
                catch (Exception ex)
                {
                    EngineLogger.Engine.LogDebug("Engine.Database", ex, "Error connecting to the data source.");
                    throw;
                }
            }
        }

        [DoNotCaptureVariables]
        private static void SetDatabaseFiles(LiveConnectionInstructions lci, string defaultDbName, List<DatabaseFile> defaultDbFiles, string defaultDataPath, string defaultLogPath)
        {
            // With no source connection the files come straight from the target directories;
            // otherwise the source's file layout is copied.
            if (lci != null)
            {
                try
                {
                    SetDatabaseFilesUsingSourceFilesAndFilegroups(lci, defaultDbFiles, defaultDbName, defaultDataPath, defaultLogPath);
                }
                catch (Exception ex)
                {
                    // if we fail to read fileinfo directly, use target paths to make a new database with some mdf and ldf files
                    EngineLogger.Engine.LogDebug("Engine.Database", ex);
                    // Rows already added before the failure are discarded, so only the fallback
                    // pair remains.
                    defaultDbFiles.Clear();
                    SetDatabaseFilesUsingTargetInformation(defaultDbFiles, defaultDataPath, defaultLogPath, defaultDbName);
                }
            }
            else
            {
                SetDatabaseFilesUsingTargetInformation(defaultDbFiles, defaultDataPath, defaultLogPath, defaultDbName);
            }
        }

        /// <summary>
        /// Copies the source database's file layout. Each row of sys.database_files, with its
        /// filegroup name, becomes a DatabaseFile placed in the default data or log directory. It
        /// keeps the physical file name and logical name, with every occurrence of the source
        /// database name replaced by the new name. For example, with source "Sales" and new name
        /// "Sales2", a log file "D:\x\Sales_log.ldf" with logical name "Sales_log" becomes
        /// "Sales2_log.ldf" and "Sales2_log".
        /// </summary>
        [DoNotCaptureVariables]
        private static void SetDatabaseFilesUsingSourceFilesAndFilegroups(LiveConnectionInstructions lci, List<DatabaseFile> defaultDbFiles, string databaseName, string defaultDataPath, string defaultLogPath)
        {
            using (var connection = lci.ConnectToDatabase(lci.DatabaseName))
            {
                connection.OpenIfNecessary();
                using (var command = connection.CreateCommand())
                {
                    // Do not silence failures as this might suppress useful debugging info.
                    command.CommandText =
@"SELECT df.name as logical_name, 
df.physical_name as file_path, 
df.type_desc as file_type, 
f.name as file_group  
FROM sys.database_files df
LEFT OUTER JOIN sys.filegroups f ON f.data_space_id = df.data_space_id;";
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var fileType = TypeDescToFileTypeOption(reader["file_type"] as string);
                            // Log files carry no filegroup; data files keep the joined filegroup
                            // name, which is null when the left join finds none.
                            var fileGroup = fileType == DatabaseFile.FileTypeOption.Log ? null : (reader["file_group"] as string);
                            var filePath = reader["file_path"] as string;

                            // Filestream rows are skipped, so they have no entry in the result.
                            if (fileType != DatabaseFile.FileTypeOption.Filestream)
                            {
                                var defaultFilePath = fileType == DatabaseFile.FileTypeOption.Log ? defaultLogPath : defaultDataPath;
                                var extension = (fileType == DatabaseFile.FileTypeOption.Log ? ".ldf" : ".mdf"); //File extension
                                // Path.GetFileName returns null only for a null path, so a missing
                                // file_path falls back to the new database name plus .mdf or .ldf.
                                var fileName = Path.GetFileName(filePath) ?? (databaseName + extension);

                                var logicalName = reader["logical_name"] as string ?? databaseName;

                                // string.Replace throws on a null or empty old value, so a source
                                // without a database name ends in the fallback file list.
                                var dbNameFromState = lci.DatabaseName;

                                var databaseFile = new DatabaseFile
                                {
                                    FileGroup = fileGroup,
                                    Path = defaultFilePath,
                                    FileName = fileName.Replace(dbNameFromState, databaseName),
                                    FileType = fileType,
                                    LogicalName = logicalName.Replace(dbNameFromState, databaseName),
                                };


                                defaultDbFiles.Add(databaseFile);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fallback layout: one rows file in PRIMARY and one log file with no filegroup, both named
        /// from the database name. For example, "Sales" gives Sales.mdf with logical name Sales and
        /// Sales_log.ldf with logical name Sales_log.
        /// </summary>
        private static void SetDatabaseFilesUsingTargetInformation(List<DatabaseFile> defaultDbFiles, string defaultDataPath, string defaultLogPath, string databaseName)
        {
            var mdfFile = new DatabaseFile
                            {
                                FileGroup = "PRIMARY",
                                Path = defaultDataPath,
                                FileName = databaseName + ".mdf",
                                FileType = DatabaseFile.FileTypeOption.Rows,
                                LogicalName = databaseName,
                            };
            defaultDbFiles.Add(mdfFile);

            var ldfFile = new DatabaseFile
                            {
                                Path = defaultLogPath,
                                FileName = databaseName + "_log.ldf",
                                FileType = DatabaseFile.FileTypeOption.Log,
                                LogicalName = databaseName + "_log",
                            };
            defaultDbFiles.Add(ldfFile);
        }

        /// <summary>
        /// Returns true only when the query runs, yields a row and its "data" column holds a
        /// string; any exception, empty result or non-string value returns false. On false, path is
        /// empty, or null when the row's value was not a string, so callers overwrite it with the
        /// next fallback.
        /// </summary>
        private static bool TryGetPath(IDbConnection connection, string commandText, out string path)
        {
            path = string.Empty;
            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText = commandText;

                try
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (!reader.Read())
                        {
                            return false;
                        }
                        path = reader["data"] as string;
                        if (path == null)
                        {
                            return false;
                        }
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
