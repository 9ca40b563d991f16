/*
 * Builds T-SQL text that backs up the target database and a commented-out script that restores it.
 * It uses either native BACKUP DATABASE or the master..sqlbackup procedure, as chosen by
 * BackupOptions.ProviderOfBackup. The constructor fixes the backup file name once, so the backup
 * command and any restore comments built later refer to the same file. GetBackupSQL and GetPostSQL
 * switch on the provider. The internal Build methods add their text as batches, but only when
 * BackupEnabled is set. Each name, path or password goes through an escape helper that matches the
 * quoting depth where it is embedded.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.SmartAssembly;

#endregion

namespace ZalriLio.DalbeBex.Engine.Deployment.SqlGenerators
{
    /// <summary>
    /// Keeps a reference to one BackupOptions object. Every script re-reads those options when it
    /// is generated, except the file name, which is fixed at construction.
    /// </summary>
    public class BackupCommandGenerator
    {
        private readonly Canceler m_Canceler;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly BackupOptions m_BackupOptions;
        /// <summary>
        /// File name without folder, computed once in the constructor. The backup command and the
        /// restore comments both embed it, so a timestamped native name matches in both. For a
        /// provider other than Native or SQB it is Filename unchanged, possibly null.
        /// </summary>
        private readonly string m_FileNameGenerated;
        /// <summary>
        /// Clock read only when a native file name is generated automatically. It defaults to
        /// BackupDateTimeProvider.
        /// </summary>
        private readonly IDateTimeProvider m_DateTimeProvider;

        public BackupCommandGenerator(BackupOptions backupOptions, Canceler canceler = null, ProgressTracker progressTracker = null, IDateTimeProvider dateTimeProvider = null)
        {
            m_DateTimeProvider = dateTimeProvider ?? new BackupDateTimeProvider();
            m_Canceler = canceler;
            m_ProgressTracker = progressTracker;
            m_BackupOptions = backupOptions;
            // Has to run last, because GetFileNameGenerated reads both m_BackupOptions and
            // m_DateTimeProvider; called earlier it would find them unset.
            m_FileNameGenerated = GetFileNameGenerated();
        }

        /// <summary>
        /// Returns the backup command for the configured provider, or an empty string for any other
        /// provider value.
        /// </summary>
        public string GetBackupSQL()
        {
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
        /// Doubles closing brackets so the value can sit inside [ ], e.g. a]b becomes a]]b. Null
        /// yields an empty string.
        /// </summary>
        private static string EscapeForSqb(string val)
        {
            if (val == null)
            {
                return string.Empty;
            }

            return val.Replace("]", "]]");
        }

        /// <summary>
        /// Quadruples single quotes for text inside ''...'' that is itself inside the N'...'
        /// literal passed to master..sqlbackup. Each of the two quoting levels doubles the quote
        /// once, so it's becomes it''''s.
        /// </summary>
        private static string EscapeForNestedQuotedSql(string val)
        {
            if (val == null)
            {
                return string.Empty;
            }

            return val.Replace("'", "''''");
        }

        /// <summary>
        /// Doubles single quotes for a value inside one level of '...' literal, e.g. it's becomes
        /// it''s.
        /// </summary>
        private static string EscapeForSql(string val)
        {
            if (val == null)
            {
                return string.Empty;
            }

            return val.Replace("'", "''");
        }

        /// <summary>
        /// Adds a backslash only when the folder is non-empty and does not already end with one;
        /// null counts as empty. E.g. (C:\B, x.bak) and (C:\B\, x.bak) both give C:\B\x.bak, and
        /// (empty, x.bak) gives x.bak.
        /// </summary>
        private static string PathCombine(string folder, string filename)
        {
            if (folder == null)
            {
                folder = string.Empty;
            }

            if (filename == null)
            {
                filename = string.Empty;
            }

            if (!folder.EndsWith(@"\") && !string.IsNullOrEmpty(folder))
            {
                return string.Format(@"{0}\{1}", folder, filename);
            }

            return string.Format(@"{0}{1}", folder, filename);
        }

        /// <summary>
        /// Produces the prefix, a dot, the time as yyyy-MM-dd HH mm ss, then a literal Z and .bak.
        /// Prefix Sales gives Sales.&lt;yyyy-MM-dd HH mm ss&gt;Z.bak. The Z is written whatever the
        /// DateTime's Kind is.
        /// </summary>
        internal static string DateToFileName(string prefix, DateTime dateTime)
        {
            return string.Format("{0}.{1:yyyy-MM-dd HH mm ss}Z.bak", prefix, dateTime);
        }

        /// <summary>
        /// Database name used inside SQL text. A null or empty name is replaced by placeholder
        /// text.
        /// </summary>
        private string BackupDatabaseName
        {
            get
            {
                if (String.IsNullOrEmpty(m_BackupOptions.DatabaseName))
                {
                    return "<enter your database name here>";
                }
                return m_BackupOptions.DatabaseName;
            }
        }

        /// <summary>
        /// Prefix for automatic native file names. A null or empty database name falls back to
        /// BACKUP.
        /// </summary>
        private string BackupDatabaseNameAsFileName
        {
            get
            {
                if (String.IsNullOrEmpty(m_BackupOptions.DatabaseName))
                {
                    return "BACKUP";
                }
                return m_BackupOptions.DatabaseName;
            }
        }


        /// <summary>
        /// Builds one native statement: the bracket-escaped name and the quote-escaped full path in
        /// TO DISK='...'. Options are comma-joined without spaces, and WITH appears only if at
        /// least one applies. Overwrite plus differential gives WITH INIT,DIFFERENTIAL; a full
        /// backup without overwrite gets no WITH clause.
        /// </summary>
        private string GetNativeBackupSQL()
        {
            var backupCommandBuilder = new StringBuilder();

            backupCommandBuilder.AppendLine("-- Backs up the target database using native SQL Server backup");
            backupCommandBuilder.Append("BACKUP DATABASE ");
            backupCommandBuilder.AppendFormat("[{0}]", EscapeForSqb(BackupDatabaseName));
            backupCommandBuilder.AppendFormat(@" TO DISK='{0}'", EscapeForSql(PathCombine(m_BackupOptions.Folder, m_FileNameGenerated)));
            var optionList = new List<string>();
            if (m_BackupOptions.OverwriteIfExists)
            {
                optionList.Add("INIT");
            }

            if (m_BackupOptions.TypeOfBackup == TypeOfBackup.Differential)
            {
                optionList.Add("DIFFERENTIAL");
            }

            if (optionList.Any())
            {
                backupCommandBuilder.Append(" WITH ");
                backupCommandBuilder.Append(string.Join(",", optionList.ToArray()));
            }
            return backupCommandBuilder.ToString();
        }

        /// <summary>
        /// Native: an empty name or automatic naming gives a timestamped name from DateToFileName;
        /// otherwise the given name with .bak ensured. SQB: the same test gives the literal
        /// &lt;AUTO&gt;.sqb; otherwise .sqb is ensured. Any other provider keeps Filename as it is.
        /// </summary>
        private string GetFileNameGenerated()
        {
            var filename = m_BackupOptions.Filename;
            switch (m_BackupOptions.ProviderOfBackup)
            {
                case BackupProvider.Native:
                    if (String.IsNullOrEmpty(filename) || m_BackupOptions.NameFileAutomatically)
                    {
                        filename = DateToFileName(BackupDatabaseNameAsFileName, m_DateTimeProvider.DateTime);
                    }
                    else
                    {
                        filename = FixupExtension(filename, ".bak");
                    }
                    break;
                case BackupProvider.SQB:
                    if (String.IsNullOrEmpty(filename) || m_BackupOptions.NameFileAutomatically)
                    {
                        filename = "<AUTO>.sqb";
                    }
                    else
                    {
                        filename = FixupExtension(filename, ".sqb");
                    }
                    break;
            }
            return filename;
        }

        /// <summary>
        /// Appends the extension unless the current one already matches it, ignoring case. db.BAK
        /// stays as it is, db.sqb with .bak becomes db.sqb.bak, and db becomes db.bak.
        /// </summary>
        private string FixupExtension(string file, string extension)
        {
            if (String.Compare(System.IO.Path.GetExtension(file), extension, StringComparison.CurrentCultureIgnoreCase) != 0)
            {
                file = file + extension;
            }
            return file;
        }

        /// <summary>
        /// Emits three parts: variable declarations, an EXECUTE of master..sqlbackup whose -SQL
        /// argument carries a whole BACKUP statement inside N'...' and double quotes, and a result
        /// check. Because of that nesting, the database name is bracket-escaped and then
        /// quote-doubled, while the path and the password get quadrupled quotes.
        /// </summary>
        [DoNotCaptureVariables]
        private string GetSQBSQL()
        {
            var backupCommandBuilder = new StringBuilder();

            backupCommandBuilder.AppendLine("-- >Backs up the target database using ZalriLio SQL Backup");
            backupCommandBuilder.AppendLine("DECLARE @sqlErrorCode int, @exitCode int");

            backupCommandBuilder.Append(@"EXECUTE master..sqlbackup N'-SQL """);
            backupCommandBuilder.AppendFormat("BACKUP DATABASE [{0}] TO DISK=''{1}'' WITH ", EscapeForSql(EscapeForSqb(BackupDatabaseName)), EscapeForNestedQuotedSql(PathCombine(m_BackupOptions.Folder, m_FileNameGenerated)));
            var optionList = new List<String>();
            // COMPRESSION is always added first, so the WITH written above never ends up empty.
            // With nothing else set, the clause is just WITH COMPRESSION=<level>.
            optionList.Add(String.Format("COMPRESSION={0}", m_BackupOptions.CompressionLevel));
            if (m_BackupOptions.EncryptionLevel != SqbEncryptionLevel.None)
            {
                // AES128 maps to a key size of 128; every other level except None maps to 256.
                optionList.Add(String.Format("KEYSIZE={0}", m_BackupOptions.EncryptionLevel == SqbEncryptionLevel.AES128 ? 128 : 256));
                optionList.Add(String.Format("PASSWORD=''{0}''", EscapeForNestedQuotedSql(m_BackupOptions.Password)));
            }
            // A thread option is added only for more than one thread. A CachedSqbVersion of 5 or
            // more selects THREADCOUNT, and a lower one selects THREADS.
            if (m_BackupOptions.ThreadCount > 1)
            {
                var syntax = m_BackupOptions.CachedSqbVersion >= 5 ? "THREADCOUNT" : "THREADS";
                optionList.Add(String.Format("{0}={1}", syntax, m_BackupOptions.ThreadCount));
            }

            if (m_BackupOptions.OverwriteIfExists)
            {
                optionList.Add("INIT");
            }

            if (m_BackupOptions.TypeOfBackup == TypeOfBackup.Differential)
            {
                optionList.Add("DIFFERENTIAL");
            }

            backupCommandBuilder.Append(string.Join(", ", optionList.ToArray()));
            backupCommandBuilder.AppendLine(@"""', @exitCode OUTPUT, @sqlErrorCode OUTPUT");
            // An exit code of 500 or more, or any nonzero SQL error code, raises a severity 16
            // error and sets NOEXEC ON. Later batches in the session are then compiled but not
            // executed.
            backupCommandBuilder.AppendLine("IF @exitCode >= 500 OR @sqlErrorCode <> 0 BEGIN");
            backupCommandBuilder.Append("\t");
            backupCommandBuilder.AppendLine(@"RAISERROR ('Backup failed\r\nSQL Backup error: %d\r\nSQL Server error: %d\r\n\r\nFor more information see http://www.zalrilio.com/sqlbackup/latesthelp/errorcodes or the Microsoft SQL Server documentation.', 16, 1, @exitCode, @sqlErrorCode)");
            backupCommandBuilder.AppendLine("\tSET NOEXEC ON");
            backupCommandBuilder.AppendLine("END");
            return backupCommandBuilder.ToString();            
        }

        /// <summary>
        /// Returns the restore script, as commented-out lines, for the configured provider. It is
        /// empty for any other provider.
        /// </summary>
        public string GetPostSQL()
        {
            var backupCommandBuilder = new StringBuilder();
            switch (m_BackupOptions.ProviderOfBackup)
            {
                case BackupProvider.Native:
                    CreateRestoreCommandForNativeBackup(backupCommandBuilder);
                    break;
                case BackupProvider.SQB:
                    CreateRestoreCommandForSqlBackup(backupCommandBuilder);
                    break;
            }
            return backupCommandBuilder.ToString();
        }

        /// <summary>
        /// A full backup is restored WITH REPLACE. A differential first restores a placeholder full
        /// backup WITH NORECOVERY, then restores the generated file WITH RECOVERY. Every SQL line
        /// starts with -- so nothing runs until the user uncomments it.
        /// </summary>
        private void CreateRestoreCommandForNativeBackup(StringBuilder sqlText)
        {
            sqlText.AppendLine("--Native Backup Restore command start");
            sqlText.AppendLine("--To Restore the database uncomment the following line");

            var optionList = new List<String>();
            if (m_BackupOptions.TypeOfBackup == TypeOfBackup.Differential)
            {
                sqlText.AppendFormat(@"--RESTORE DATABASE [{0}] FROM DISK='<enter your file name for full backup.bak>' WITH NORECOVERY", EscapeForSqb(BackupDatabaseName));
                sqlText.AppendLine();
                sqlText.AppendLine("--GO");
                optionList.Add("RECOVERY");
            }
            else
            {
                optionList.Add("REPLACE");
            }
            sqlText.AppendFormat(@"--RESTORE DATABASE [{0}] FROM DISK='{1}' WITH ", EscapeForSqb(BackupDatabaseName), EscapeForSql(PathCombine(m_BackupOptions.Folder, m_FileNameGenerated)));
            sqlText.AppendLine(string.Join(", ", optionList.ToArray()));
            sqlText.AppendLine("--Native Backup Restore command finish");
        }

        /// <summary>
        /// Writes one commented EXECUTE master..sqlbackup line. sql is a composite format string;
        /// the callers pass paths already wrapped in ''...'' and escaped with quadrupled quotes.
        /// </summary>
        private void AddSQBCommand(StringBuilder sqlText, string sql, params object[] parameters)
        {
            sqlText.Append(@"--EXECUTE master..sqlbackup N'-SQL """);
            sqlText.AppendFormat(sql, parameters);
            sqlText.AppendLine(@"""'");
        }

        /// <summary>
        /// The restore shape depends on NameFileAutomatically, TypeOfBackup and CachedSqbVersion.
        /// With automatic names the generated &lt;AUTO&gt;.sqb is not used: a version of 6 or more
        /// restores from folder\*.sqb with LATEST_FULL or LATEST_DIFF, and lower versions emit
        /// placeholders. With explicit names the generated file is restored, preceded for a
        /// differential by a placeholder full restore WITH NORECOVERY.
        /// </summary>
        private void CreateRestoreCommandForSqlBackup(StringBuilder sqlText)
        {
            sqlText.AppendLine("--SQL Backup Restore command start");
            sqlText.AppendLine("--To Restore the database uncomment the following line");
            var optionList = ConstructWithListForRestore();
            if (m_BackupOptions.NameFileAutomatically)
            {
                if (m_BackupOptions.TypeOfBackup == TypeOfBackup.Full)
                {
                    if (m_BackupOptions.CachedSqbVersion >= 6)
                    {
                        AddSQBCommand(sqlText, @"RESTORE DATABASE [{0}] FROM DISK=''{1}'' LATEST_FULL WITH {2}",
                                      EscapeForSqb(BackupDatabaseName),
                                      EscapeForNestedQuotedSql(PathCombine(m_BackupOptions.Folder, @"*.sqb")),
                                      string.Join(", ", optionList.ToArray()));
                    }
                    else
                    {
                        AddSQBCommand(sqlText, @"RESTORE DATABASE [{0}] FROM DISK=''{1}'' WITH {2}",
                                      EscapeForSqb(BackupDatabaseName),
                                      EscapeForNestedQuotedSql(PathCombine(m_BackupOptions.Folder, @"<enter matching wild card here*.sqb>")),
                                      string.Join(", ", optionList.ToArray()));
                    }
                }
                else
                {
                    // The full backup is restored WITH NORECOVERY first, so the differential
                    // restore that follows can be applied on top of it.
                    if (m_BackupOptions.CachedSqbVersion >= 6)
                    {
                        AddSQBCommand(sqlText, @"RESTORE DATABASE [{0}] FROM DISK=''<enter your folder for full backup>'' LATEST_FULL WITH NORECOVERY", EscapeForSqb(BackupDatabaseName));
                        sqlText.AppendLine("-- GO");
                        AddSQBCommand(sqlText, @"RESTORE DATABASE [{0}] FROM DISK=''{1}'' LATEST_DIFF WITH {2}",
                                      EscapeForSqb(BackupDatabaseName),
                                      EscapeForNestedQuotedSql(PathCombine(m_BackupOptions.Folder, @"*.sqb")),
                                      string.Join(", ", optionList.ToArray()));
                    }
                    else
                    {
                        AddSQBCommand(sqlText, @"RESTORE DATABASE [{0}] FROM DISK=''<enter your file for full backup.sqb>'' WITH NORECOVERY", EscapeForSqb(BackupDatabaseName));
                        sqlText.AppendLine("--GO");
                        AddSQBCommand(sqlText, @"RESTORE DATABASE [{0}] FROM DISK=''<enter your file for differential backup.sqb>'' WITH {1}",
                                      EscapeForSqb(BackupDatabaseName),
                                      string.Join(", ", optionList.ToArray()));
                    }
                }
            }
            else
            {
                if (m_BackupOptions.TypeOfBackup == TypeOfBackup.Differential)
                {
                    if (m_BackupOptions.CachedSqbVersion >= 6)
                    {
                        AddSQBCommand(sqlText, @"RESTORE DATABASE [{0}] FROM DISK=''<enter your folder for full backup>'' LATEST_FULL WITH NORECOVERY", EscapeForSqb(BackupDatabaseName));
                    }
                    else
                    {
                        AddSQBCommand(sqlText, @"RESTORE DATABASE [{0}] FROM DISK=''<enter your file for full backup.sqb>'' WITH NORECOVERY", EscapeForSqb(BackupDatabaseName));
                    }
                    
                    sqlText.AppendLine("--GO");
                }
                AddSQBCommand(sqlText, @"RESTORE DATABASE [{0}] FROM DISK=''{1}'' WITH {2}",
                              EscapeForSqb(BackupDatabaseName),
                              EscapeForNestedQuotedSql(PathCombine(m_BackupOptions.Folder, m_BackupOptions.NameFileAutomatically ? "" : m_FileNameGenerated)),
                              string.Join(", ", optionList.ToArray()));
                sqlText.AppendLine("--GO");
            }
            sqlText.AppendLine("--SQL Backup Restore command finish");
        }

        /// <summary>
        /// Builds the WITH options for the final restore: REPLACE for Full, RECOVERY for any other
        /// type. When encryption is on, the password is added with quadrupled quotes, as in the
        /// backup's PASSWORD option.
        /// </summary>
        private List<String> ConstructWithListForRestore()
        {
            var optionList = new List<String>();
            if (m_BackupOptions.TypeOfBackup == TypeOfBackup.Full)
            {
                optionList.Add("REPLACE");
            }
            else
            {
                optionList.Add("RECOVERY");
            }
            if (m_BackupOptions.EncryptionLevel != SqbEncryptionLevel.None)
            {
                optionList.Add(String.Format("PASSWORD=''{0}''", EscapeForNestedQuotedSql(m_BackupOptions.Password)));
            }
            return optionList;
        }

        /// <summary>
        /// Checks for cancellation first. When backups are enabled it adds the backup as a
        /// SessionControl batch, followed by the error handling that options calls for.
        /// </summary>
        internal void BuildBackupStatement(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_Canceler != null)
            {
                m_Canceler.ThrowIfCancelled();
            }
            if (m_BackupOptions.BackupEnabled)
            {
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(GetBackupSQL(), BatchType.SessionControl));
                sqlBuilder.AddErrorHandling(options);
            }
        }

        /// <summary>
        /// Unlike the ISqlSectionBuilder overload, this one does no cancellation check and adds no
        /// error handling; it only adds the backup batch when enabled.
        /// </summary>
        internal void BuildBackupStatement(ExecutionBlock tsqlScriptBuilder)
        {
            if (m_BackupOptions.BackupEnabled)
            {
                tsqlScriptBuilder.AddBatch(GetBackupSQL());
            }
        }

        /// <summary>
        /// After checking for cancellation, adds the restore script as a Comment batch when backups
        /// are enabled.
        /// </summary>
        internal void BuildRestoreComment(ISqlSectionBuilder sqlBuilder)
        {
            if (m_Canceler != null)
            {
                m_Canceler.ThrowIfCancelled();
            }
            if (m_BackupOptions.BackupEnabled)
            {
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(GetPostSQL(), BatchType.Comment));
            }
        }

        /// <summary>
        /// Unlike the ISqlSectionBuilder overload, this one does no cancellation check.
        /// </summary>
        internal void BuildRestoreComment(ExecutionBlock tsqlScriptBuilder)
        {
            if (m_BackupOptions.BackupEnabled)
            {
                tsqlScriptBuilder.AddBatch(GetPostSQL());
            }
        }
    }
}
