/*
 * Builds T-SQL that backs up a database before a deployment script runs, and a commented-out
 * restore script to place after it. The backup uses either a native BACKUP DATABASE statement or a
 * call to the sqlbackup extended procedure in master. The constructor fixes the backup file name
 * once, from the options and the injected clock, so the backup batch and the restore comment share
 * one generated name. GetBackupSQL and GetPostSQL pick a builder by provider, and the
 * BuildBackupStatement and BuildRestoreComment overloads add that text as batches only when backup
 * is enabled. Escaping helpers double brackets and quotes once for each level of nesting the text
 * is placed in.
 */
using ZalriLio.Shared.SQL.ExecutionBlock;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.SmartAssembly;
using ZalriLio.DalbeBex.Engine.Deployment.SqlGenerators;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    /// <summary>
    /// Generates SQL backup scripts in T-SQL.
    /// </summary>
    public class BackupCommandGenerator
    {
        private readonly Canceler m_Canceler;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly BackupOptions m_BackupOptions;
        /// <summary>
        /// Set once in the constructor and holds a file name without its folder; PathCombine joins
        /// it with Folder wherever a disk path is written. For automatic SQB naming it holds the
        /// literal &lt;AUTO&gt;.sqb text.
        /// </summary>
        private readonly string m_FileNameGenerated; /* the calculated file path */
        /// <summary>
        /// Supplies the timestamp for automatic native file names. It defaults to
        /// BackupDateTimeProvider, which returns UTC time, and injecting another provider gives
        /// repeatable names.
        /// </summary>
        private readonly IDateTimeProvider m_DateTimeProvider;

        //constructor
        public BackupCommandGenerator(
            BackupOptions backupOptions, 
            Canceler canceler = null, 
            ProgressTracker progressTracker = null,
            IDateTimeProvider dateTimeProvider = null)
        {
            m_DateTimeProvider = dateTimeProvider ?? new BackupDateTimeProvider();
            m_Canceler = canceler;
            m_ProgressTracker = progressTracker;
            m_BackupOptions = backupOptions;

            // Must stay after the assignments above, because GetFileNameGenerated reads
            // m_BackupOptions and m_DateTimeProvider. Computing the name here means the timestamp
            // is taken once, at construction, not each time SQL is generated.
            m_FileNameGenerated = GetFileNameGenerated();
        }

        public string GetBackupSQL()
        {
            // Any provider other than Native or SQB yields an empty string, so callers receive no
            // backup text.
            switch (m_BackupOptions.ProviderOfBackup)
            {
                case BackupProvider.Native:
                    return GetNativeBackupSQL();
                case BackupProvider.SQB:
                    return GetSQBSQL();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Escapes [] in sqb commands.
        /// </summary>
        /// <param name="val">String to escape.</param>
        /// <returns>Escaped command.</returns>
        private static string EscapeForSqb(string val)
        {
            if (val == null)
            {
                return string.Empty;
            }
            // Doubles each closing bracket so the value can sit inside [ ] as a delimited
            // identifier, e.g. a]b becomes a]]b.
            return val.Replace("]", "]]");
        }

        /// <summary>
        /// Escapes '' in sqb commands.
        /// </summary>
        /// <param name="val">String to escape.</param>
        /// <returns>Escaped command.</returns>
        private static string EscapeForNestedQuotedSql(string val)
        {
            if (val == null)
            {
                return string.Empty;
            }
            // Each quote becomes four because the value sits in a quoted string inside the outer
            // N'...' literal. O'Brien becomes O''''Brien, which the outer literal reduces to
            // O''Brien, which the inner command reads as O'Brien.
            return val.Replace("'", "''''");
        }

        /// <summary>
        /// Escapes ' in sql commands.
        /// </summary>
        /// <param name="val">String to escape.</param>
        /// <returns>Escaped command.</returns>
        private static string EscapeForSql(string val)
        {
            if (val == null)
            {
                return string.Empty;
            }
            // Doubles quotes for a single level of T-SQL string literal, e.g. O'Brien becomes
            // O''Brien.
            return val.Replace("'", "''");
        }

        /// <summary>
        /// Joins the file name and the folder to make a file path.
        /// Uses trailing slash- if the folder does not have have one then it adds one. 
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="filename">The filename.</param>
        /// <returns></returns>
        private static string PathCombine(string folder, string filename)
        {
            if (folder == null)
                folder = string.Empty;

            if (filename == null)
                filename = string.Empty;

            // A separator is added only when the folder is non-empty and lacks a trailing
            // backslash. C:\Backups plus db.bak gives C:\Backups\db.bak, C:\Backups\ gives the
            // same result, and an empty folder gives just db.bak.
            if (!folder.EndsWith("\\") && !string.IsNullOrEmpty(folder))
            {
                return string.Format("{0}\\{1}", folder, filename);
            }

            return string.Format("{0}{1}", folder, filename);
            
        }

        /// <summary>
        /// Gets the name of a file based on the given name with an automatically generated .bak file path. 
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="dateTime"></param>
        internal static string DateToFileName(string prefix, DateTime dateTime)
        {
            // Produces the prefix, a dot, the time as year-month-day followed by hours, minutes
            // and seconds separated by spaces, a literal Z, and .bak. The Z is written whatever
            // the DateTime's kind, so it describes UTC only when the provider returns UTC.
            return string.Format("{0}.{1:yyyy-MM-dd HH mm ss}Z.bak", prefix, dateTime);
        }

        private string BackupDatabaseName
        {
            get
            {
                if (string.IsNullOrEmpty(m_BackupOptions.DatabaseName))
                {
                    // Placeholder written into the script when no database name is set, so the
                    // generated SQL must be edited before it can run.
                    return "<enter your database name here>";
                }
                return m_BackupOptions.DatabaseName;
            }
        }


        private string BackupDatabaseNameAsFileName
        {
            //the name without the [<enter your database name here>]
            get
            {
                if (string.IsNullOrEmpty(m_BackupOptions.DatabaseName))
                {
                    // File-name counterpart of BackupDatabaseName: it uses BACKUP instead of the
                    // placeholder, so an automatic file name contains no angle brackets.
                    return "BACKUP";
                }
                return m_BackupOptions.DatabaseName;
            }
        }

        /// <summary>
        /// Gets the SQL backup command to backup the database in T-SQL. 
        /// </summary>
        /// <returns></returns>
        private string GetNativeBackupSQL()
        {
            StringBuilder normalCommandBuilder = new StringBuilder();

            normalCommandBuilder.AppendLine("-- Backs up the target database using native SQL Server backup");
            normalCommandBuilder.Append("BACKUP DATABASE ");
            // use sqb specific escaping rather than the (upcoming) safe identifier escaping - our builder will use safe identifiers here, which triggers a bug in SQL Backup <= 5.1.
            normalCommandBuilder.AppendFormat("[{0}]", EscapeForSqb(BackupDatabaseName));
            // Folder and generated name are joined, then quotes are doubled once because the path
            // is a plain T-SQL string literal.
            normalCommandBuilder.AppendFormat(" TO DISK='{0}'", EscapeForSql(PathCombine(m_BackupOptions.Folder, m_FileNameGenerated)));

            // WITH INIT, which overwrites the destination
            List<string> withList = new List<string>();
            if (m_BackupOptions.OverwriteIfExists)
            {
                withList.Add("INIT");
            }
            if (m_BackupOptions.TypeOfBackup == TypeOfBackup.Differential)
            {
                withList.Add("DIFFERENTIAL");
            }

            // The WITH clause is emitted only when at least one option applies, and items are
            // joined with a bare comma. For example, overwrite plus differential gives WITH
            // INIT,DIFFERENTIAL.
            if (withList.Any())
            {
                normalCommandBuilder.Append(" WITH ");
                normalCommandBuilder.Append(string.Join(",", withList.ToArray()));
            }

            return normalCommandBuilder.ToString();
        }

        /// <summary>
        /// Gets the name of the file given the users choice. 
        /// </summary>
        /// <returns></returns>
        private string GetFileNameGenerated()
        {
            string temporyDesignatedName = m_BackupOptions.Filename;
            switch (m_BackupOptions.ProviderOfBackup)
            {
                case BackupProvider.Native:
                    // Automatic naming applies when it is requested or when no name was given; the
                    // name is then built from the database name and the provider's current time.
                    if (string.IsNullOrEmpty(temporyDesignatedName) || m_BackupOptions.NameFileAutomatically)
                    {
                        temporyDesignatedName = DateToFileName(BackupDatabaseNameAsFileName, m_DateTimeProvider.DateTime);
                    }
                    else
                    {
                        //fix it if the user has made an invalid bak
                        temporyDesignatedName = FixupExtension(temporyDesignatedName, ".bak");
                    }
                    break;
                case BackupProvider.SQB:
                    if (string.IsNullOrEmpty(temporyDesignatedName) || m_BackupOptions.NameFileAutomatically)
                    {
                        // The literal <AUTO> text is passed to the procedure in the file name. The
                        // SQB restore comment for automatic naming uses a *.sqb wildcard or a
                        // placeholder instead of this name.
                        temporyDesignatedName = "<AUTO>.sqb";
                    }
                    else
                    {
                        temporyDesignatedName = FixupExtension(temporyDesignatedName, ".sqb");
                    }
                    break;
            }
            // For a provider other than Native or SQB, the user's Filename is returned unchanged,
            // which may be null.
            return temporyDesignatedName;
        }

        private string FixupExtension(string file, string extension)
        {
            // Case-insensitive comparison of the last extension. db.BAK is kept, db becomes
            // db.bak, and db.bk becomes db.bk.bak, because a wrong extension is appended to rather
            // than replaced.
            if (string.Compare(Path.GetExtension(file), extension, StringComparison.CurrentCultureIgnoreCase) != 0)
            {
                file += extension;
            }
            return file;
        }

        /// <summary>
        /// Gets a SQB command to backup the database in T-SQL. 
        /// </summary>
        /// <returns></returns>
        [DoNotCaptureVariables]
        private string GetSQBSQL()
        {
            StringBuilder sqbCommandBuilder = new StringBuilder();

            sqbCommandBuilder.AppendLine("-- >Backs up the target database using ZalriLio SQL Backup");

            sqbCommandBuilder.AppendLine("DECLARE @sqlErrorCode int, @exitCode int");

            // Everything up to the closing quote is one N'...' literal holding a -SQL argument in
            // double quotes, so quoted values inside it need two rounds of escaping.
            sqbCommandBuilder.Append("EXECUTE master..sqlbackup N'-SQL \"");

            #region builds the BACKUP command
            // The database name gets bracket escaping and then quote escaping for the outer
            // literal. The path uses the four-quote form inside doubled quotes.
            sqbCommandBuilder.AppendFormat("BACKUP DATABASE [{0}] TO DISK=''{1}'' WITH ", 
                EscapeForSql(EscapeForSqb(BackupDatabaseName)),
                EscapeForNestedQuotedSql(PathCombine(m_BackupOptions.Folder, m_FileNameGenerated)));

            var withList = new List<string>();

            // COMPRESSION is always added, so unlike the native form the WITH keyword emitted
            // above is never left without items.
            withList.Add(string.Format("COMPRESSION={0}", m_BackupOptions.CompressionLevel));

            if (m_BackupOptions.EncryptionLevel != SqbEncryptionLevel.None)
            {
                // AES128 gives 128; any other level except None gives 256.
                withList.Add(string.Format("KEYSIZE={0}", m_BackupOptions.EncryptionLevel == SqbEncryptionLevel.AES128 ? 128 : 256));
                withList.Add(string.Format("PASSWORD=''{0}''", EscapeForNestedQuotedSql(m_BackupOptions.Password)));
            }
            // A thread count of 0 or 1 adds nothing. A cached version of 5 or later takes
            // THREADCOUNT, and earlier versions take THREADS.
            if (m_BackupOptions.ThreadCount > 1)
            {
                withList.Add(string.Format(
                    "{0}={1}",
                    m_BackupOptions.CachedSqbVersion >= 5 ? "THREADCOUNT" : "THREADS",
                    m_BackupOptions.ThreadCount));
            }

            if (m_BackupOptions.OverwriteIfExists)
            {
                withList.Add("INIT");
            }
            if (m_BackupOptions.TypeOfBackup == TypeOfBackup.Differential)
            {
                withList.Add("DIFFERENTIAL");
            }
            
            sqbCommandBuilder.Append(string.Join(", ", withList.ToArray()));
            // Closes the double-quoted argument and the N'...' literal, then passes the two
            // declared variables as outputs to capture the procedure's result codes.
            sqbCommandBuilder.AppendLine("\"', @exitCode OUTPUT, @sqlErrorCode OUTPUT");
            #endregion

            #region handle any error code
            // An exit code of 500 or more, or any SQL Server error, counts as failure. RAISERROR
            // at severity 16 reports both codes, and SET NOEXEC ON makes SQL Server compile but
            // not run the following statements in the session, so the deployment stops after a
            // failed backup.
            sqbCommandBuilder.AppendLine("IF @exitCode >= 500 OR @sqlErrorCode <> 0 BEGIN");
            sqbCommandBuilder.Append("\t");
            sqbCommandBuilder.AppendLine("RAISERROR ('Backup failed\r\nSQL Backup error: %d\r\nSQL Server error: %d\r\n\r\nFor more information see http://help.example/sqlbackup/latesthelp/errorcodes or the Microsoft SQL Server documentation.', 16, 1, @exitCode, @sqlErrorCode)");
            sqbCommandBuilder.AppendLine("\tSET NOEXEC ON");
            sqbCommandBuilder.AppendLine("END");
            #endregion

            return sqbCommandBuilder.ToString();
        }

        public string GetPostSQL()
        {
            var sqlText = new StringBuilder();
            // Unlike GetBackupSQL, an unknown provider here simply appends nothing. Every restore
            // line built below starts with -- so it stays commented out.
            switch (m_BackupOptions.ProviderOfBackup)
            {
                case BackupProvider.Native:
                    CreateRestoreCommandForNativeBackup(sqlText);
                    break;
                case BackupProvider.SQB:
                    CreateRestoreCommandForSqlBackup(sqlText);
                    break;
            }
            return sqlText.ToString();
        }

        #region native
        /// <summary>
        /// Creates the native restore command. 
        /// </summary>
        /// <param name="sqlText"></param>
        private void CreateRestoreCommandForNativeBackup(StringBuilder sqlText)
        {
            sqlText.AppendLine("--Native Backup Restore command start");
            sqlText.AppendLine("--To Restore the database uncomment the following line");

            var withList = new List<string>();
            // A differential restore needs the full backup first WITH NORECOVERY, which leaves the
            // database restoring so the differential can follow and finish WITH RECOVERY. A full
            // restore uses REPLACE to overwrite the existing database.
            if (m_BackupOptions.TypeOfBackup == TypeOfBackup.Differential)
            {
                sqlText.AppendFormat("--RESTORE DATABASE [{0}] FROM DISK='<enter your file name for full backup.bak>' WITH NORECOVERY", 
                    EscapeForSqb(BackupDatabaseName));
                sqlText.AppendLine();
                sqlText.AppendLine("--GO");
                withList.Add("RECOVERY");
            }
            else
            {
                withList.Add("REPLACE");
            }

            // Only bracket escaping is applied to the name here, and the path uses single-level
            // quote escaping because this is a direct RESTORE statement.
            sqlText.AppendFormat("--RESTORE DATABASE [{0}] FROM DISK='{1}' WITH ", 
                EscapeForSqb(BackupDatabaseName),
                EscapeForSql(PathCombine(m_BackupOptions.Folder, m_FileNameGenerated)));
            sqlText.AppendLine(string.Join(", ", withList.ToArray()));
            sqlText.AppendLine("--Native Backup Restore command finish");
        }
        #endregion

        #region sqb
        /// <summary>
        /// Adds a sqb command to a string in the style "EXECUTE master..sqlbackup N'-SQL "blah"";
        /// </summary>
        /// <param name="sqlText"></param>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        private void AddSQBCommand(StringBuilder sqlText, string sql, params object[] parameters)
        {
            sqlText.Append(@"--EXECUTE master..sqlbackup N'-SQL """);
            // sql is a format string, so literal braces in it would need doubling; parameter
            // values are inserted as text and are escaped by the callers. No exit codes are
            // captured in these commented commands.
            sqlText.AppendFormat(sql, parameters);
            sqlText.AppendLine(@"""'");
        }

        /// <summary>
        /// Creates the sqb restore command. 
        /// </summary>
        /// <param name="sqlText"></param>
        private void CreateRestoreCommandForSqlBackup(StringBuilder sqlText)
        {
            sqlText.AppendLine("--SQL Backup Restore command start");
            sqlText.AppendLine("--To Restore the database uncomment the following line");
            List<string> listWorkStub = ConstructWithListForRestore();
            // With automatic names the exact file is not available here. A cached version of 6 or
            // later uses the folder's *.sqb wildcard with LATEST_FULL or LATEST_DIFF, and older
            // versions get a wildcard placeholder to fill in.
            if (m_BackupOptions.NameFileAutomatically)
            {
                if (m_BackupOptions.TypeOfBackup == TypeOfBackup.Full)
                {
                    if (m_BackupOptions.CachedSqbVersion >= 6)
                    {
                        // LATEST_FULL picks the newest full backup matching the folder wildcard;
                        // listWorkStub adds REPLACE and any password.
                        AddSQBCommand(sqlText, "RESTORE DATABASE [{0}] FROM DISK=''{1}'' LATEST_FULL WITH {2}",
                            EscapeForSql(EscapeForSqb(BackupDatabaseName)),
                            EscapeForNestedQuotedSql(PathCombine(m_BackupOptions.Folder, "*.sqb")),
                            string.Join(", ", listWorkStub.ToArray())); 
                    }
                    else
                    {
                        // Without LATEST_FULL, the user must supply a wildcard that matches the
                        // wanted file.
                        AddSQBCommand(sqlText, "RESTORE DATABASE [{0}] FROM DISK=''{1}'' WITH {2}",
                            EscapeForSql(EscapeForSqb(BackupDatabaseName)),
                            EscapeForNestedQuotedSql(PathCombine(m_BackupOptions.Folder, "<enter matching wild card here*.sqb>")),
                            string.Join(", ", listWorkStub.ToArray()));                        
                    }
                }
                else
                {
                    if (m_BackupOptions.CachedSqbVersion >= 6)
                    {
                        // The full backup is restored WITH NORECOVERY from a folder the user
                        // supplies. The latest differential in the backup folder then finishes the
                        // restore with the RECOVERY option from listWorkStub.
                        AddSQBCommand(sqlText, "RESTORE DATABASE [{0}] FROM DISK=''<enter your folder for full backup>'' LATEST_FULL WITH NORECOVERY", EscapeForSql(EscapeForSqb(BackupDatabaseName)));
                        sqlText.AppendLine("-- GO");

                        AddSQBCommand(sqlText, "RESTORE DATABASE [{0}] FROM DISK=''{1}'' LATEST_DIFF WITH {2}",
                                      EscapeForSql(EscapeForSqb(BackupDatabaseName)), 
                                      EscapeForNestedQuotedSql(PathCombine(m_BackupOptions.Folder, "*.sqb")),
                                      string.Join(", ", listWorkStub.ToArray()));
                    }
                    else
                    {
                        AddSQBCommand(sqlText, "RESTORE DATABASE [{0}] FROM DISK=''<enter your file for full backup.sqb>'' WITH NORECOVERY", EscapeForSql(EscapeForSqb(BackupDatabaseName)));
                        sqlText.AppendLine("--GO");

                        AddSQBCommand(sqlText, "RESTORE DATABASE [{0}] FROM DISK=''<enter your file for differential backup.sqb>'' WITH {1}",
                                      EscapeForSql(EscapeForSqb(BackupDatabaseName)), string.Join(", ", listWorkStub.ToArray()));
                    }
                }
            }
            else
            {
                // With a user-chosen name, a differential restore again starts from a full backup
                // restored WITH NORECOVERY. Both versions then share the final restore below,
                // which names the generated file.
                if (m_BackupOptions.TypeOfBackup == TypeOfBackup.Differential)
                {
                    if (m_BackupOptions.CachedSqbVersion >= 6)
                    {
                        AddSQBCommand(sqlText, "RESTORE DATABASE [{0}] FROM DISK=''<enter your folder for full backup>'' LATEST_FULL WITH NORECOVERY", EscapeForSql(EscapeForSqb(BackupDatabaseName)));
                    }
                    else
                    {
                        AddSQBCommand(sqlText, "RESTORE DATABASE [{0}] FROM DISK=''<enter your file for full backup.sqb>'' WITH NORECOVERY", EscapeForSql(EscapeForSqb(BackupDatabaseName)));
                    }
                    sqlText.AppendLine("--GO");
                }

                AddSQBCommand(sqlText, "RESTORE DATABASE [{0}] FROM DISK=''{1}'' WITH {2}",
                              EscapeForSql(EscapeForSqb(BackupDatabaseName)), 
                              EscapeForNestedQuotedSql(PathCombine(m_BackupOptions.Folder, m_BackupOptions.NameFileAutomatically ? "" : m_FileNameGenerated)),
                              string.Join(", ", listWorkStub.ToArray()));
                sqlText.AppendLine("--GO");
            }
            sqlText.AppendLine("--SQL Backup Restore command finish");
        }

        /// <summary>
        /// REPLACE is used for a full restore and RECOVERY for the last step of a differential one.
        /// When the backup was encrypted, the same password is added with the nested quote escaping
        /// used by the backup command.
        /// </summary>
        private List<string> ConstructWithListForRestore()
        {
            var withList = new List<string>();
            if (m_BackupOptions.TypeOfBackup == TypeOfBackup.Full)
            {
                //first full backup
                withList.Add("REPLACE");
            }
            else
            {
                withList.Add("RECOVERY");
            }

            if (m_BackupOptions.EncryptionLevel != SqbEncryptionLevel.None)
            {
                withList.Add(string.Format("PASSWORD=''{0}''", EscapeForNestedQuotedSql(m_BackupOptions.Password)));
            }
            return withList;
        }
        #endregion

        /// <summary>
        /// Performs the sql backup command. 
        /// </summary>
        /// <param name="sqlBuilder">The sql builder.</param>
        /// <param name="options">The options.</param>
        internal void BuildBackupStatement(ISqlSectionBuilder sqlBuilder, Options options)
        {
            // Cancellation is checked before anything is added; the ExecutionBlock overloads below
            // make no such check.
            if (m_Canceler != null) m_Canceler.ThrowIfCancelled();

            if (m_BackupOptions.BackupEnabled)
            {
                // Added as a session-control batch and followed by the builder's error handling
                // for the options. Nothing is added when backup is disabled.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(GetBackupSQL(), BatchType.SessionControl, ObjectType.Undefined));

                //the backup has no owner.
                sqlBuilder.AddErrorHandling(options);
            }
        }

        /// <summary>
        /// Adds only the raw backup text, with no cancellation check and no error handling.
        /// </summary>
        internal void BuildBackupStatement(ExecutionBlock tsqlScriptBuilder)
        {
            if (m_BackupOptions.BackupEnabled)
            {
                tsqlScriptBuilder.AddBatch(GetBackupSQL());
            }
        }

        /// <summary>
        /// Adds the restore command as a comment. 
        /// </summary>
        /// <param name="sqlBuilder">The sql builder.</param>
        internal void BuildRestoreComment(ISqlSectionBuilder sqlBuilder)
        {
            if (m_Canceler != null) m_Canceler.ThrowIfCancelled();

            if (m_BackupOptions.BackupEnabled)
            {
                // The restore text goes in as a comment batch, so it is carried in the script
                // without being run.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(GetPostSQL(), BatchType.Comment, ObjectType.Undefined));
            }
        }

        internal void BuildRestoreComment(ExecutionBlock tsqlScriptBuilder)
        {
            if (m_BackupOptions.BackupEnabled)
            {
                tsqlScriptBuilder.AddBatch(GetPostSQL());
            }
        }
    }

    /// <summary>
    /// Default clock for automatic native file names; it returns the current UTC time, which
    /// matches the Z written by DateToFileName.
    /// </summary>
    class BackupDateTimeProvider : IDateTimeProvider
    {
        public DateTime DateTime
        {
            get { return DateTime.UtcNow; }
        }
    }
}
