/*
 * Exposes a database's schema metadata by reading it straight from a backup file instead of a live
 * server. A connection string with the "C_T_B:" prefix is split into a backup path and an optional
 * backup-set identifier. The constructor stores both and defers all I/O to two Lazy values, the
 * backup views and the version information, which open the backup on first access through
 * PrepareConnection. Each metadata method builds a queryer over the backup views, passes it with a
 * minimum version to DoQuery, and hands the resulting rows to a query-result factory together with
 * the cancellation status. Dispose waits for any pending background open, closes the connection
 * and registers its temporary directory for deletion.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Security;
    using System.Threading;
    using ZalriLio.BackupReaderInterfaces;
    using ZalriLio.Shared.SQL;
    using ZalriLio.Shared.SQL.ExecutionBlock;
    using ZalriLio.Shared.SQL.Server;
    using ZalriLio.DalbeBex.Engine;
    using ZalriLio.DalbeBex.Engine.IO;
    using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
    using ZalriLio.DalbeBex.Engine.Registration.QueryResult;
    using ZalriLio.DalbeBex.Engine.Registration.QueryResult.XmlIndexes.Selective;
    using ZalriLio.DalbeBex.Engine.Registration.ReadFromSql;
    using ZalriLio.DalbeBex.Engine.SmartAssembly;

    /// <summary>
    /// Enables serialization of tables via means of reading them from backup
    /// </summary>
    internal sealed class BackupDMVModel : IDmvModel, IDisposable, IEncryptedTextReader
    {
        /// <summary>
        /// Polled by PrepareConnection's wait loop for cancellation, and passed into every result
        /// factory's CreateFrom.
        /// </summary>
        private readonly ICancellationStatus m_Database;
        /// <summary>
        /// Receives the backup reader's temporary directory on dispose so that the directory can be
        /// deleted later.
        /// </summary>
        private readonly ITemporaryFileManager m_TemporaryFileManager;
        /// <summary>
        /// Obtained from BackupReaderLoader in the constructor. Its ConnectionString holds only the
        /// backup path, with the "C_T_B:" prefix and any bracketed set identifier removed.
        /// </summary>
        private readonly IBackupConnection m_BackupConnection;
        /// <summary>
        /// Optional identifier of the backup set to read, in "FirstLsn+LastLsn" form, or null when
        /// the connection string had no bracketed part. An identifier that matches no set falls
        /// back to the last set in the list.
        /// </summary>
        private readonly string m_BackupSetID;
        /// <summary>
        /// When true, OpenConnection calls OpenForMetaInformation instead of Open.
        /// </summary>
        private readonly bool m_PopulateOnlyMetaInformation;
        /// <summary>
        /// Built on first access by InitializeBackupView, which opens the connection and rejects
        /// unsupported versions. Lazy caches an exception thrown by its factory, so a rejected
        /// backup fails the same way on every later access.
        /// </summary>
        private readonly Lazy<BackupViews> m_BackupView;
        /// <summary>
        /// Built on first access by PopulateVersionInformation. DoQuery and the per-object methods
        /// read its Build.Major and cast it to SQLVersion.
        /// </summary>
        private readonly Lazy<SqlVersion> m_VersionInformation;
        /// <summary>
        /// Handle of the background open started by PrepareConnection. It is volatile so that
        /// Dispose, possibly on another thread, sees the latest value and can wait for that open to
        /// finish before closing.
        /// </summary>
        private volatile IAsyncResult m_PendingOpen;

        /// <summary>
        /// The backup connection.
        /// </summary>
        internal IBackupConnection BackupConnection => m_BackupConnection;

        /// <summary>
        /// The source of the DMV model.
        /// </summary>
        public DatabaseSource DatabaseSource => DatabaseSource.Backup;

        /// <summary>
        /// (lazyloading!) Gets the backup viewdefs.
        /// </summary>
        /// <value>The backup view.</value>
        private BackupViews BackupView => m_BackupView.Value;

        /// <summary>
        /// (lazyloading!) Sql Server versioning helper.
        /// </summary>
        public SqlVersion VersionInformation => m_VersionInformation.Value;

        /// <summary>
        /// Backup cannot read expression dependencies.
        /// </summary>
        public bool CanReadExpressionDependencies => false;

        /// <summary>
        /// Reading this forces BackupView, so it opens the backup and runs the version check if
        /// that has not happened yet.
        /// </summary>
        public Guid EncryptionGuid => BackupView.DatabaseGuid;

        /// <summary>
        /// Gets the database/server information out of a given backup.
        /// </summary>
        /// <param name="connProp">The connection properties.</param>
        /// <param name="serverName">Name of the server.</param>
        /// <param name="databaseName">Name of the database.</param>
        /// <returns></returns>
        [DoNotCaptureVariables]
        internal static bool GetDatabaseInformation(ConnectionProperties connProp, out string serverName, out string databaseName)
        {
            // Delegates to the string overload, which does all the parsing and backup-set
            // selection.
            string conn = connProp.ConnectionString;
            return GetDatabaseInformation(conn, out serverName, out databaseName);
        }

        /// <summary>
        /// Gets the database/server information out of a given backup.
        /// </summary>
        /// <param name="connectionString">The path/server/rest of connection string.</param>
        /// <param name="serverName">Name of the server.</param>
        /// <param name="databaseName">Name of the database.</param>
        /// <returns></returns>
        [DoNotCaptureVariables]
        internal static bool GetDatabaseInformation(string connectionString, out string serverName, out string databaseName)
        {
            // Both outputs start as null, so every false return leaves them null.
            serverName = databaseName = null;

            string path;
            string backupSetId;
            // Splits "C_T_B:<path>[<set id>]" into a path and an optional set id. A string without
            // the prefix yields an empty path.
            HandleConnectionString(connectionString, out path, out backupSetId);

            // An empty path means the prefix was missing or nothing followed it, so there is no
            // backup to inspect.
            if (path == "")
            {
                return false;
            }
            IBackupConnection backupConnection = BackupReaderLoader.BackupConnection;
            // Only the set list is read in this method; no Open call is made on this connection
            // here.
            backupConnection.ConnectionString = path; 
            try
            {
                // A null or empty list falls through to the final false.
                IList<IBackupSet> backupSets = backupConnection.GetBackupSets();
                if (backupSets != null && backupSets.Count >= 1)
                {
                    IBackupSet backupSet = null;
                    // Selection mirrors OpenConnection: take the set whose "FirstLsn+LastLsn"
                    // equals the requested id, else the last set. For example, with id "100+200"
                    // and sets whose LSN pairs are 50/90 and 100/200, the second set is chosen.
                    // With id "1+2" neither set matches and the last set is used.
                    if (!string.IsNullOrEmpty(backupSetId))
                    {
                        foreach (IBackupSet bkpset in backupSets)
                        {
                            if (IsSameBackupSet(backupSetId, bkpset))
                            {
                                backupSet = bkpset;
                                break;
                            }
                        }
                        if (backupSet == null)
                        {
                            // No match is not an error; the last set in the list is used silently.
                            backupSet = backupSets[backupSets.Count - 1];
                        }
                    }
                    else
                    {
                        // Without an identifier, the last set in the list is taken.
                        backupSet = backupSets[backupSets.Count - 1];
                    }
                    serverName = backupSet.ServerName;
                    databaseName = backupSet.DatabaseName;
                    return true;
                }
            }
            catch (InvalidOperationException)
            {
                // A reader failure surfacing as InvalidOperationException is reported as false
                // instead of propagating. Other exception types still propagate.
                return false;
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified connection string is a backup connection string.
        /// </summary>
        /// <param name="connProp">The conn prop.</param>
        /// <returns>
        /// 	<c>true</c> if the specified connection string is backup connection string; otherwise, <c>false</c>.
        /// </returns>
        [DoNotCaptureVariables]
        internal static bool IsBackupConnectionString(ConnectionProperties connProp)
        {
            // Only the literal prefix is checked. "C_T_B:" with nothing after it passes here but
            // leaves an empty path, which the constructor rejects with ArgumentException.
            return connProp.ConnectionString.StartsWith("C_T_B:");
        }

        /// <summary>
        /// Stores settings and points the connection at the backup path without opening anything;
        /// the backup is first opened when BackupView or VersionInformation is read. Throws
        /// ArgumentException when the string lacks the prefix or has nothing after it.
        /// </summary>
        [DoNotCaptureVariables]
        internal BackupDMVModel(string connectionString, ICancellationStatus db, ITemporaryFileManager temporaryFileManager, bool populateMetaInformation = false)
        {
            m_PopulateOnlyMetaInformation = populateMetaInformation;
            string localBackupPath;
            // m_BackupSetID can be filled through an out argument here because readonly fields are
            // assignable inside a constructor.
            HandleConnectionString(connectionString, out localBackupPath, out m_BackupSetID);

            if (localBackupPath == "")
            {
                throw new ArgumentException("No Backup to read");
            }
            m_Database = db;
            m_TemporaryFileManager = temporaryFileManager;
            // Only the connection string is set at this point; set selection and opening happen
            // later in OpenConnection.
            m_BackupConnection = BackupReaderLoader.BackupConnection;
            m_BackupConnection.ConnectionString = localBackupPath;
            // The method-group factories run later, on whichever thread first reads Value. The
            // default Lazy mode lets only one thread run each factory.
            m_BackupView = new Lazy<BackupViews>(InitializeBackupView);
            m_VersionInformation = new Lazy<SqlVersion>(PopulateVersionInformation);
        }

        /// <summary>
        /// Parses "C_T_B:&lt;path&gt;[&lt;id&gt;]". Traced example: "C_T_B:D:\b.bak[100+200]"
        /// becomes "D:\b.bak[100+200]" after the prefix is dropped, with "[" at pos 8 and "]" at
        /// end 16. The span "[100+200]" (length 9) is trimmed to "100+200", and removing that span
        /// leaves "D:\b.bak".
        /// </summary>
        [DoNotCaptureVariables]
        private static void HandleConnectionString(string conn, out string mainBackup, out string backupSet)
        {
            // These defaults mean a missing prefix returns an empty path and no set id, which
            // callers treat as "no backup".
            mainBackup = "";
            backupSet = null;
            if (!conn.StartsWith("C_T_B:"))
            {
                return;
            }
            mainBackup = conn.Substring("C_T_B:".Length);
            int pos;
            // The "> 0" test skips a "[" at index 0, and a "]" found before the "[" leaves the
            // string untouched; such input is used whole as the path. Only the first "[" and the
            // first "]" are considered.
            if ((pos = mainBackup.IndexOf("[")) > 0)
            {
                int end = mainBackup.IndexOf("]");
                int nextPos = end;
                if (end > 0 && nextPos > pos)
                {
                    backupSet = mainBackup.Substring(pos, nextPos - pos + 1);
                    // Strips the surrounding brackets from the extracted span.
                    backupSet = backupSet.Substring(1, backupSet.Length - 2);
                    // Removes the bracketed part, brackets included, so the path keeps whatever
                    // followed "]".
                    mainBackup = mainBackup.Remove(pos, nextPos - pos + 1);
                }
            }
        }

        private static bool IsSameBackupSet(string backupSetID, IBackupSet backupSet)
        {
            // Identifiers match only as the exact string FirstLsn + "+" + LastLsn. For example,
            // FirstLsn 100 and LastLsn 200 match "100+200" but not "100 + 200".
            return backupSetID == backupSet.FirstLsn + "+" + backupSet.LastLsn;
        }

        /// <summary>
        /// Lets OpenConnection run through BeginInvoke, so PrepareConnection can poll for
        /// cancellation while the open is in progress.
        /// </summary>
        private delegate void ConnectionOpeningDelegateBkup(IBackupConnection connection);

        /// <summary>
        /// Runs on the background thread started by PrepareConnection. Any exception it throws is
        /// rethrown to the waiting caller by EndInvoke.
        /// </summary>
        private void OpenConnection(IBackupConnection connection)
        {
            // Uses the same selection rule as GetDatabaseInformation, but applies the chosen set
            // to the connection. With no sets, the connection is opened without choosing one.
            var backupSets = connection.GetBackupSets();
            if (backupSets != null && backupSets.Count >= 1)
            {
                IBackupSet backupSet = null;
                if (!String.IsNullOrEmpty(m_BackupSetID))
                {
                    foreach (IBackupSet bkpset in backupSets)
                    {
                        if (IsSameBackupSet(m_BackupSetID, bkpset))
                        {
                            backupSet = bkpset;
                            break;
                        }
                    }
                    if (backupSet == null)
                    {
                        backupSet = backupSets[backupSets.Count - 1];
                    }
                }
                else
                {
                    backupSet = backupSets[backupSets.Count - 1];
                }
                connection.UseBackupSet(backupSet);
            }

            // Nothing is opened when the connection string is empty; the constructor rejects an
            // empty path.
            if (connection.ConnectionString != "")
            {
                // Metadata-only mode is chosen by the populateMetaInformation constructor
                // argument.
                if (m_PopulateOnlyMetaInformation)
                {
                    connection.OpenForMetaInformation();
                }
                else
                {
                    connection.Open();
                }
            }
        }

        /// <summary>
        /// Opens the backup on a thread-pool thread via BeginInvoke and waits in 500 ms slices,
        /// checking the cancellation flag after each slice so that a long open can be abandoned.
        /// Returns at once if the connection is already open, so repeated calls from BackupView,
        /// VersionInformation and DoQuery do no work after the first successful open.
        /// </summary>
        private void PrepareConnection()
        {
            if (m_BackupConnection.State != ConnectionState.Open)
            {
                try
                {
                    var del = new ConnectionOpeningDelegateBkup(OpenConnection);
                    IAsyncResult connOpening = del.BeginInvoke(m_BackupConnection, null, null);
                    // Stored so that Dispose can wait for this open even when the wait below is
                    // abandoned by cancellation.
                    m_PendingOpen = connOpening;
                    do
                    {
                        // The do-while waits at least one slice even when cancellation is already
                        // set. IsCompleted is checked after each wait, so a completion between
                        // slices is not missed.
                        connOpening.AsyncWaitHandle.WaitOne(500, false);
                        if (connOpening.IsCompleted)
                        {
                            // EndInvoke rethrows any exception from OpenConnection here, so open
                            // failures reach the caller of BackupView, VersionInformation or
                            // DoQuery.
                            del.EndInvoke(connOpening);
                            return;
                        }
                    } while (!m_Database.Cancel);

                    // Cancellation abandons only the wait; the background open keeps running and
                    // is awaited later by Dispose through m_PendingOpen.
                    throw new OperationCanceledException();
                }
                catch (ThreadInterruptedException)
                {
                    // do nothing as this is raised simply if this thread is
                    // currently blocked waiting
                }
            }
        }

        /// <summary>
        /// Order matters: any background open is waited for first, so Close and Dispose do not run
        /// while OpenConnection is still using the connection.
        /// </summary>
        void IDisposable.Dispose()
        {
            string tempDirPath = null;
            // With no open ever started the handle is null and no wait happens.
            m_PendingOpen?.AsyncWaitHandle.WaitOne();
            if (m_BackupConnection.State == ConnectionState.Open)
            {
                // The temporary directory path is read before Close and only while the connection
                // is open; a connection that never opened yields no directory to register.
                tempDirPath = m_BackupConnection.BackupTemporaryDirectory;
                m_BackupConnection.Close();
            }
            // Disposed whether or not the connection was open.
            m_BackupConnection.Dispose();

            //register a directory for deletion -> allowed to fail silently (same as deleting all files or directories in one loop)
            try
            {
                // Any exception from the existence check or the registration is swallowed, so
                // disposal always completes.
                if (!String.IsNullOrEmpty(tempDirPath) && Directory.Exists(tempDirPath))
                {
                    m_TemporaryFileManager.RegisterFileOrDirectory(tempDirPath);
                }
            }
            catch { }
        }

        /// <summary>
        /// Forces BackupView, which opens the backup. Reports that decryption is possible only when
        /// the backup's database GUID differs from Guid.Empty.
        /// </summary>
        bool IEncryptedTextReader.CanDecrypt => BackupView.DatabaseGuid != Guid.Empty;

        /// <summary>
        /// Opens the backup first because the version is read from the open connection.
        /// </summary>
        private SqlVersion PopulateVersionInformation()
        {
            PrepareConnection();
            return WellKnownSqlVersions.CreateFromBackup(m_BackupConnection);
        }

        /// <summary>
        /// Opens the backup, then accepts only backups whose version is between SQL2005 and SQL2017
        /// and whose compatibility level is at most SQL2017. Anything else throws
        /// NotSupportedException, which the Lazy wrapper caches.
        /// </summary>
        private BackupViews InitializeBackupView()
        {
            PrepareConnection();

            // Version and CompatibilityVersion are cast directly to SQLVersion, so the enum
            // members are compared as version numbers.
            SQLVersion backupVersion = (SQLVersion)m_BackupConnection.Version;
            SQLVersion backupCompatibilityVersion = (SQLVersion)m_BackupConnection.CompatibilityVersion;
            if (backupVersion < SQLVersion.SQL2005 || backupCompatibilityVersion > SQLVersion.SQL2017 || backupVersion > SQLVersion.SQL2017)
            {
                throw new NotSupportedException(@"Compare2Backup does not support anything less than SQL Server 2005 or greater than SQL Server 2016");
            }

            return new BackupViews(backupVersion, backupCompatibilityVersion, m_BackupConnection);
        }

        /// <summary>
        /// Each metadata method has the same shape. Utils.GetPopulator picks the population named
        /// by the string for the backup's major version, SCSimplePopulationsQueryer wraps it over
        /// BackupView, and DoQuery skips it for backups older than the given minimum. The type's
        /// CreateFrom then turns the rows into results. Reading BackupView and VersionInformation
        /// while the arguments are built opens the backup before DoQuery runs.
        /// </summary>
        IEnumerable<AssemblyQueryResult> IDmvModel.Assemblies()
        {
            return AssemblyQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Assemblies", BackupView))));
        }

        IEnumerable<AssemblyDependencyQueryResult> IDmvModel.AssemblyDependencies()
        {
            return AssemblyDependencyQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "AssemblyDependencies", BackupView))));
        }

        IEnumerable<AssemblyFileQueryResult> IDmvModel.AssemblyFiles()
        {
            return AssemblyFileQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "AssemblyFile", BackupView))));
        }

        IEnumerable<AsymmetricKeyQueryResult> IDmvModel.AsymmetricKey()
        {
            return AsymmetricKeyQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "AsymmetricKey", BackupView))));
        }

        /// <summary>
        /// Uses a dedicated queryer instead of a named population, and returns a single collation
        /// string.
        /// </summary>
        public string CaseCheck()
        {
            return CollationResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new DatabaseCaseCheckQueryer(BackupView)));
        }

        IEnumerable<FullTextCatalogQueryResult> IDmvModel.Catalog()
        {
            return FullTextCatalogQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Catalog", BackupView))));
        }

        IEnumerable<CertificateQueryResult> IDmvModel.Certificate()
        {
            return CertificateQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Certificate", BackupView))));
        }

        /// <summary>
        /// Passes this model as the IEncryptedTextReader along with the decryptObjects flag, so
        /// CreateFrom receives GetEncryptedText and CanDecrypt for the comment rows.
        /// </summary>
        IEnumerable<CommentQueryResult> IDmvModel.Comment(bool decryptObjects)
        {
            return CommentQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Comment", BackupView))), this, decryptObjects);
        }

        /// <summary>
        /// Same as Comment, but with the "CommentsForDataCompare" population.
        /// </summary>
        IEnumerable<CommentQueryResult> IDmvModel.CommentForDataCompare(bool decryptObjects)
        {
            return CommentQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "CommentsForDataCompare", BackupView))), this, decryptObjects);
        }

        IEnumerable<ConstraintQueryResult> IDmvModel.Constraint()
        {
            return ConstraintQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Constraints", BackupView))));
        }

        IEnumerable<ContractMessageQueryResult> IDmvModel.ContractMessage()
        {
            return ContractMessageQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "ContractMessage", BackupView))));
        }

        IEnumerable<ContractQueryResult> IDmvModel.Contract()
        {
            return ContractQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Contracts", BackupView))));
        }

        /// <summary>
        /// Returns a single count instead of a sequence.
        /// </summary>
        long IDmvModel.Count()
        {
            return CountResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Counts", BackupView))));
        }

        IEnumerable<DdlTriggerQueryResult> IDmvModel.DdlTrigger()
        {
            return DdlTriggerQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "DdlTriggers", BackupView))));
        }

        IEnumerable<DefaultQueryResult> IDmvModel.Default()
        {
            return DefaultQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Default", BackupView))));
        }

        /// <summary>
        /// Has a minimum of SQL2008, so older backups get an empty result set from DoQuery without
        /// the population running.
        /// </summary>
        IEnumerable<ExpressionDependencyQueryResult> IDmvModel.Dependency()
        {
            return ExpressionDependencyQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2008, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Dependencies", BackupView))));
        }

        IEnumerable<EventNotificationQueryResult> IDmvModel.EventNotification()
        {
            return EventNotificationQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "EventNotification", BackupView))));
        }

        /// <summary>
        /// The serverMajorVersion argument is not read; the backup's own major version picks the
        /// queryer. Any version outside SQL2005 to SQL2017 throws ArgumentException.
        /// </summary>
        IEnumerable<ExtendedPropertyQueryResult> IDmvModel.ExtendedProperty(SQLVersion serverMajorVersion)
        {
            SCCTBComponentQueryer queryer;
            var v = (SQLVersion)VersionInformation.Build.Major;
            switch (v)
            {
                case SQLVersion.SQL2005:
                case SQLVersion.SQL2008:
                case SQLVersion.SQL2012:
                case SQLVersion.SQL2014:
                case SQLVersion.SQL2016:
                case SQLVersion.SQL2017:
                    queryer = new SCExtendedPropertiesQueryer(BackupView);
                    break;
                default:
                    throw new ArgumentException("Invalid Backup Version");
            }
            // The SQL2000 minimum never filters here, because the switch above already rejects
            // every version below SQL2005.
            return ExtendedPropertyQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, queryer));
        }

        IEnumerable<FieldQueryResult> IDmvModel.Field()
        {
            return FieldQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Field", BackupView))));
        }

        /// <summary>
        /// Returns results built over an empty result set, without touching the backup.
        /// </summary>
        public IEnumerable<FileTableSystemDefinedObjectQueryResult> FileTableSystemDefinedObjects()
        {
            return FileTableSystemDefinedObjectQueryResult.CreateFrom(m_Database, DatabaseHelperResultSetEmpty.NewInstance());
        }

        IEnumerable<FunctionQueryResult> IDmvModel.Function()
        {
            return FunctionQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Function", BackupView))));
        }

        IEnumerable<ObjectNameQueryResult> IDmvModel.ID()
        {
            return ObjectNameQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "ID", BackupView))));
        }

        IEnumerable<IndexQueryResult> IDmvModel.Index()
        {
            var iq = new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Index", BackupView));
            return IndexQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, iq));
        }

        /// <summary>
        /// Reads the "Keys" population into ForeignKeyQueryResult objects.
        /// </summary>
        IEnumerable<ForeignKeyQueryResult> IDmvModel.ExecuteSqlKey()
        {
            return ForeignKeyQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Keys", BackupView))));
        }

        IEnumerable<RoleMemberQueryResult> IDmvModel.Member()
        {
            return RoleMemberQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Members", BackupView))));
        }

        IEnumerable<MessageTypeQueryResult> IDmvModel.MessageType()
        {
            return MessageTypeQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "MessageType", BackupView))));
        }

        /// <summary>
        /// Uses the lowest minimum version of any method here, SQL7.
        /// </summary>
        IEnumerable<ParameterQueryResult> IDmvModel.Parameter()
        {
            return ParameterQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL7, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Parameter", BackupView))));
        }

        IEnumerable<PartitionFunctionQueryResult> IDmvModel.PartitionFunction()
        {
            return PartitionFunctionQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "PartitionFunction", BackupView))));
        }

        IEnumerable<PartitionParameterQueryResult> IDmvModel.PartitionParameter()
        {
            return PartitionParameterQueryResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "PartitionParameter", BackupView))));
        }

        IEnumerable<PartitionRangeValueSqlResult> IDmvModel.PartitionRangeValue()
        {
            return PartitionRangeValueSqlResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "PartitionRangeValue", BackupView))));
        }

        IEnumerable<SqlPartitionSchemeResult> IDmvModel.PartitionScheme()
        {
            return SqlPartitionSchemeResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "PartitionScheme", BackupView))));
        }

        /// <summary>
        /// SQL7 backups use the "Permissions" population, while SQL2005 to SQL2017 use
        /// SCPermissionsQueryer. Any other version, including SQL2000, throws ArgumentException
        /// before a query runs.
        /// </summary>
        IEnumerable<SqlPermissionResult> IDmvModel.Permission()
        {
            SCCTBComponentQueryer queryer;
            switch ((SQLVersion)VersionInformation.Build.Major)
            {
                case SQLVersion.SQL7:
                    queryer = new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Permissions", BackupView));
                    break;
                case SQLVersion.SQL2005:
                case SQLVersion.SQL2008:
               case SQLVersion.SQL2012:
                case SQLVersion.SQL2014:
                case SQLVersion.SQL2016:
                case SQLVersion.SQL2017:
                    queryer = new SCPermissionsQueryer(BackupView);
                    break;
                default:
                    throw new ArgumentException("Invalid BackupVersion");
            }
            return SqlPermissionResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, queryer));
        }

        IEnumerable<SqlProcedureResult> IDmvModel.Procedure()
        {
            return SqlProcedureResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "StoredProcedures", BackupView))));
        }

        IEnumerable<SqlQueueResult> IDmvModel.Queue()
        {
            return SqlQueueResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Queue", BackupView))));
        }

        IEnumerable<SqlRemoteServiceBindingResult> IDmvModel.RemoteServiceBinding()
        {
            return SqlRemoteServiceBindingResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "RemoteServiceBinding", BackupView))));
        }

        IEnumerable<SqlRoleResult> IDmvModel.Role()
        {
            return SqlRoleResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Role", BackupView))));
        }

        IEnumerable<SqlRouteResult> IDmvModel.Route()
        {
            return SqlRouteResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Route", BackupView))));
        }

        IEnumerable<SqlRuleResult> IDmvModel.Rule()
        {
            return SqlRuleResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Rule", BackupView))));
        }

        IEnumerable<SqlSchemasResult> IDmvModel.Schema()
        {
            return SqlSchemasResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Schema", BackupView))));
        }

        /// <summary>
        /// Sequences, search property lists and security policies are not read from backups. Each
        /// of these methods returns a new empty list without opening the backup.
        /// </summary>
        public IEnumerable<SqlSequencesResult> Sequence()
        {
            return new List<SqlSequencesResult>();
        }

        public IEnumerable<SqlSearchPropertyListResult> SearchPropertyList()
        {
            return new List<SqlSearchPropertyListResult>();
        }

        public IEnumerable<SecurityPolicyQueryResult> SecurityPolicy()
        {
            return new List<SecurityPolicyQueryResult>();
        }

        IEnumerable<SqlServiceContractResult> IDmvModel.ServiceContract()
        {
            return SqlServiceContractResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "ServiceContract", BackupView))));
        }

        IEnumerable<SqlServiceResult> IDmvModel.Service()
        {
            return SqlServiceResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Service", BackupView))));
        }

        /// <summary>
        /// Reads database settings through DBSettingsQueryer and returns one result instead of a
        /// sequence.
        /// </summary>
        SqlSettingResult IDmvModel.Setting()
        {
            return SqlSettingResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new DBSettingsQueryer(BackupView)));
        }

        IEnumerable<SqlStatisticsResult> IDmvModel.Statistic()
        {
            return SqlStatisticsResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Statistics", BackupView))));
        }

        /// <summary>
        /// Stoplists and stopwords need SQL2008 or later; older backups yield empty results.
        /// </summary>
        IEnumerable<SqlStoplistResult> IDmvModel.Stoplist()
        {
            return SqlStoplistResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2008, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "SqlStoplist", BackupView))));
        }

        IEnumerable<SqlStopwordResult> IDmvModel.Stopword()
        {
            return SqlStopwordResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2008, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "SqlStopword", BackupView))));
        }

        IEnumerable<SqlSymmetricKeyResult> IDmvModel.SymmetricKey()
        {
            return SqlSymmetricKeyResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "SymmetricKey", BackupView))));
        }

        IEnumerable<SqlSynonymResult> IDmvModel.Synonym()
        {
            return SqlSynonymResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Synonyms", BackupView))));
        }

        IEnumerable<SqlTableResult> IDmvModel.Table()
        {
            return SqlTableResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Tables", BackupView))));
        }

        IEnumerable<SqlTableUdtResult> IDmvModel.TableUdt()
        {
            return SqlTableUdtResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2008, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "TableUDT", BackupView))));
        }

        IEnumerable<SqlTriggerResult> IDmvModel.Trigger()
        {
            return SqlTriggerResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "Trigger", BackupView))));
        }

        IEnumerable<UdtDependencyResult> IDmvModel.UdtDependency()
        {
            return UdtDependencyResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "UDTDependency", BackupView))));
        }

        IEnumerable<SqlUdtResult> IDmvModel.Udt()
        {
            return SqlUdtResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "UDT", BackupView))));
        }

        IEnumerable<SqlUserResult> IDmvModel.User()
        {
            return SqlUserResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "User", BackupView))));
        }

        IEnumerable<SqlViewColumnWithDetailsResult> IDmvModel.ViewColumn()
        {
            return SqlViewColumnWithDetailsResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "ViewColumn", BackupView))));
        }

        IEnumerable<SqlViewColumnWithDetailsResult> IDmvModel.ViewColumnWithDetails()
        {
            return SqlViewColumnWithDetailsResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "ViewColumnWithDetails", BackupView))));
        }

        IEnumerable<SqlViewResult> IDmvModel.View()
        {
            return SqlViewResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2000, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "View", BackupView))));
        }

        IEnumerable<XmlCollectionDependencyResult> IDmvModel.XmlCollectionDependencies()
        {
            return XmlCollectionDependencyResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, new SCSimplePopulationsQueryer(BackupView, Utils.GetPopulator((SQLVersion)VersionInformation.Build.Major, "XmlDependencies", BackupView))));
        }

        /// <summary>
        /// Uses Utils.GetSchemaCollectionQueryer, given the major version and BackupView, instead
        /// of a named population.
        /// </summary>
        IEnumerable<XmlCollectionResult> IDmvModel.XmlCollection()
        {
            return XmlCollectionResult.CreateFrom(m_Database, DoQuery(SQLVersion.SQL2005, Utils.GetSchemaCollectionQueryer((SQLVersion)VersionInformation.Build.Major, BackupView)));
        }

        /// <summary>
        /// Selective XML index data is not read from backups; both properties return empty
        /// sequences.
        /// </summary>
        public IEnumerable<SelectiveXmlIndexPathsQueryResult> SelectiveXmlIndexPaths => Enumerable.Empty<SelectiveXmlIndexPathsQueryResult>();

        public IEnumerable<SelectiveXmlIndexNamespacesQueryResult> SelectiveXmlIndexNamespaces => Enumerable.Empty<SelectiveXmlIndexNamespacesQueryResult>();
        /// <summary>
        /// Returns null instead of a result, so callers get no feature-usage data for backups.
        /// </summary>
        public SqlFeatureUsageResult SqlFeatureUsage() {
            return null;
        }

        /// <summary>
        /// Acts as the gate for every population. If the backup's major version is below
        /// minVersion, it returns an empty result set; otherwise it makes sure the connection is
        /// open and reads rows through the queryer's table definition. For example, a SQL2005
        /// backup asked for "Dependencies" with a minimum of SQL2008 returns empty results.
        /// </summary>
        private DatabaseHelperResultSet DoQuery(SQLVersion minVersion, SCCTBComponentQueryer queryer)
        {
            // This is the same version source the per-object methods use to pick populators, so
            // the filter and the population choice agree.
            var backupVersion = (SQLVersion)VersionInformation.Build.Major;
            if (backupVersion < minVersion)
            {
                // Reading VersionInformation above has already opened the backup on first use, so
                // this skips only the query, not the open.
                return DatabaseHelperResultSetEmpty.NewInstance();
            }
            PrepareConnection();
            return queryer.GetSpecialReader(queryer.TableDefinition.GetSafeResultSetForOutput(queryer));
        }

        /// <summary>
        /// Supplies encrypted object text for the comment results. objectID is not used; the bytes
        /// come from the "imageval" column of resultSet.
        /// </summary>
        byte[] IEncryptedTextReader.GetEncryptedText(IResultSet resultSet, int objectID)
        {
            // A fresh empty array is returned when the column is missing, and it is also passed to
            // GetByteArray as that call's default.
            byte[] defaultValue = new byte[0];

            if (!resultSet.HasColumn("imageval"))
            {
                return defaultValue;
            }

            return DatabaseHelperResultSet.GetByteArray(resultSet, "imageval", false, defaultValue);
        }
    }
}
