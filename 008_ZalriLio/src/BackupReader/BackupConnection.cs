/*
 * Exposes one or more backup files as an IDbConnection. The connection string supplies file names,
 * passwords and two flags. A caller may list the backup sets and pick one, then opens the
 * connection, after which commands, system-table access and version numbers become available.
 * Progress runs through a private SessionState enum whose order is compared with < and >, so calls
 * are gated by how far the connection has got. A BackupReaderSession does the parsing and reading;
 * this class builds it lazily from the parsed connection string, logs and rethrows failures, and
 * forwards cancellation to it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using ZalriLio.BackupReader.ConnectionString;
using ZalriLio.BackupReader.MTFReader;
using ZalriLio.BackupReader.SqbReader;
using ZalriLio.BackupReader.SqbReader.SmartAssemblyAttributes;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.BackupReader
{
    [DoNotObfuscate]
    public sealed class BackupConnection : IBackupConnection, IDbConnection, IDisposable, ICancellable, ICloneable
    {
        [DoNotCapture]
        private string m_ConnectionString = "";
        /// <summary>
        /// Created by OpenSession. It is disposed and cleared when the connection string changes,
        /// on Close and on Dispose, and is shared with clones.
        /// </summary>
        private BackupReaderSession m_Session;
        /// <summary>
        /// Set either by UseBackupSet or by OpenEx, which takes the last parsed set when none was
        /// chosen.
        /// </summary>
        private IBackupSet m_BackupSet;
        private SessionState m_State;
        /// <summary>
        /// Set at the start of OpenEx and cleared only after the session's OpenSession returns.
        /// While it is true, State reports Connecting and Close cancels first.
        /// </summary>
        private bool m_OpenInProgress;
        /// <summary>
        /// Once set, nothing in this class clears it, so every later OpenSession call on this
        /// instance throws OperationCanceledException.
        /// </summary>
        private bool m_Cancelled;
        /// <summary>
        /// This flag and the next are only ever switched on, as a side effect of
        /// ParseConnectionString finding the matching key.
        /// </summary>
        private bool m_AllowNoIndex;
        private bool m_IgnoreWrongPasswords;

        public BackupConnection()
        {
            m_AllowNoIndex = false;
            m_IgnoreWrongPasswords = false;
        }

        /// <summary>
        /// Copies the string, state and flags. The clone refers to the same session object after
        /// AddRef is called on it, but gets its own copy of the backup set.
        /// </summary>
        public object Clone()
        {
            var result = new BackupConnection();
            result.m_ConnectionString = m_ConnectionString;

            if (m_Session == null)
                result.m_Session = null;
            else
            {
                m_Session.AddRef();
                result.m_Session = m_Session;
            }

            // The cast requires the stored backup set to implement ICloneable; otherwise it throws
            // InvalidCastException.
            result.m_BackupSet = m_BackupSet == null ? null : (IBackupSet) ((ICloneable) m_BackupSet).Clone();

            result.m_State = m_State;
            result.m_OpenInProgress = m_OpenInProgress;
            result.m_Cancelled = m_Cancelled;
            result.m_AllowNoIndex = m_AllowNoIndex;
            result.m_IgnoreWrongPasswords = m_IgnoreWrongPasswords;

            return result;
        }

        internal bool AllowNoIndex
        {
            get { return m_AllowNoIndex; }
        }

        internal bool IgnoreWrongPasswords
        {
            get { return m_IgnoreWrongPasswords; }
        }

        public string ConnectionString
        {
            [DoNotCaptureVariables]
            get { return m_ConnectionString; }
            [DoNotCaptureVariables]
            set
            {
                // Only the Open state is rejected, so the string can be replaced after Close, or
                // after a backup set was chosen.
                if (m_State > SessionState.SelectedBackupSet)
                    throw new
                        InvalidOperationException(
                        "Cannot change connection string after opening connection");

                if (String.IsNullOrEmpty(value))
                    throw new
                        ArgumentException("Cannot use null or empty connection string");

                m_ConnectionString = value;
                // Always drops back to ConnectionStringSet, even from SelectedBackupSet, so OpenEx
                // will choose a backup set again instead of using the one stored earlier.
                m_State = SessionState.ConnectionStringSet;

                // The old session was built from the old file list, so it is disposed; the next
                // operation builds a fresh one.
                if (m_Session != null)
                {
                    m_Session.Dispose();
                    m_Session = null;
                }
            }
        }

        public void PopulateAdditionalSystemTables(List<ITableName> tables)
        {
            // Requires the state to be exactly Open.
            if (m_State != SessionState.Open)
                throw new
                    InvalidOperationException(
                    "BackupConnection must be open before populating additional system tables");

            m_Session.PopulateAdditionalTables(tables);
        }

        public void PopulateAdditionalSystemTables(params ITableName[] tables)
        {
            // Copies the params array into a list and defers to the list overload.
            PopulateAdditionalSystemTables(new List<ITableName>(tables));
        }

        [DoNotCaptureVariables]
        public bool IsPasswordRequired()
        {
            // Returns true for the first .sqb file that neither the empty password nor any
            // supplied password unlocks. Files with other extensions are never checked. For
            // example, with passwords ["a"], a first .sqb that opens with the empty password and a
            // second that needs another password, the result is true.
            if (m_State < SessionState.ConnectionStringSet)
                throw new
                    InvalidOperationException(
                    "Cannot determine if password is required before setting connection string");
            List<String> passwords;
            // Parsing also checks that each file exists and sets the AllowNoIndex and
            // IgnoreWrongPasswords flags, so even this query has those side effects.
            foreach (string filename in ParseConnectionString(m_ConnectionString, out passwords))
            {
                // The extension match ignores case, so "X.SQB" is treated as an .sqb file.
                if (filename.EndsWith(".sqb", StringComparison.InvariantCultureIgnoreCase))
                {
                    bool v = SqbFile.CheckPassword(filename, String.Empty);
                    if (!v)
                    {
                        foreach (string password in passwords)
                        {
                            if (SqbFile.CheckPassword(filename, password))
                            {
                                v = true;
                                break;
                            }
                        }
                    }
                    if (!v)
                        return true;
                }
            }

            return false;
        }

        [DoNotCaptureVariables]
        public IList<IBackupSet> GetBackupSets()
        {
            try
            {

                // The event is raised before the state check, so a handler sees it even when the
                // call then throws. It reads the field, so the default handler only exists if the
                // Status getter was read first.
                if (null != m_StatusEventHandler)
                    m_StatusEventHandler(this, new StatusEventArgs(Strings.Progress_GettingBackupSets, 0));

                if (m_State < SessionState.ConnectionStringSet)
                    throw new InvalidOperationException("Connection string must be set before backup sets can be retrieved");
                
                List<String> passwords;
                var files = ParseConnectionString(m_ConnectionString, out passwords);
                return BackupReaderSession.GetBackupSetsFast(this, files.ToArray(), passwords, this);
            }
            catch (Exception x)
            {
                Logger.Default.Log(x);
                throw;
            }
        }

        /// <summary>
        /// Builds the session first if needed, then checks state. Closed and Open are rejected.
        /// From ConnectionStringSet the sets are parsed, while GotBackupSets and SelectedBackupSet
        /// skip parsing, so a set can be chosen again.
        /// </summary>
        public void UseBackupSet(IBackupSet ibackupSet)
        {
            if (m_Session == null)
                OpenSession();
            try
            {
                // Only the concrete BackupSet type is accepted, not other IBackupSet
                // implementations.
                var backupSet = ibackupSet as BackupSet;
                if (backupSet == null)
                    throw new InvalidOperationException("Argument ibackupset is not a BackupSet");

                // If the backup sets have not been retrieved yet, parse them
                switch (m_State)
                {
                    case SessionState.Closed:
                    case SessionState.Open:
                        throw
                            new InvalidOperationException(
                            "Cannot set backup set after connection opened or before connection string set");

                    case SessionState.ConnectionStringSet:
                        m_Session.ParseBackupSets(100);
                        break;
                }

                // Check we can actually restore this
                switch (backupSet.BackupType)
                {
                    case BackupType.Log:
                        throw new BackupReaderException(Strings.Error_UnsupportedBackupType_Log);
                    case BackupType.Filegroup:
                        throw new BackupReaderException(Strings.Error_UnsupportedBackupType_Filegroup);
                    case BackupType.Partial:
                        throw new BackupReaderException(Strings.Error_UnsupportedBackupType_Partial);
                    case BackupType.Other:
                        throw new BackupReaderException(Strings.Error_UnsupportedBackupType_Other);
                }

                m_BackupSet = backupSet;
                // With this state, OpenEx skips its own selection and opens this set with progress
                // starting at 0.
                m_State = SessionState.SelectedBackupSet;
            }
            catch (Exception x)
            {
                Logger.Default.Log(x);
                throw;
            }
        }

        public IBackupSet CurrentBackupSet
        {
            get { return m_BackupSet; }
        }

        public BackupCommand CreateCommand()
        {
            // Routes through the explicit interface method so the Open check and logging apply,
            // then casts the result to BackupCommand.
            return (BackupCommand) ((IDbConnection) this).CreateCommand();
        }

        public IDbCommand CreateSysTableCommand()
        {
            // The state is checked before the session is touched. The session's system-table store
            // must also exist and be initialised.
            if (m_State < SessionState.Open || m_Session.SysTableStore == null || !m_Session.SysTableStore.Initialised)
                throw new ApplicationException("Connection not yet open or invalid");
            return m_Session.SysTableStore.CreateCommand();
        }

        public string BackupTemporaryDirectory
        {
            get
            {
                if (m_State < SessionState.Open || m_Session.SysTableStore == null ||
                    !m_Session.SysTableStore.Initialised)
                    throw new ApplicationException("Connection not yet open or invalid");
                return m_Session.SysTableStore.DataStoreDirectory;
            }
        }

        /// <summary>
        /// Gets the internal SQL server version number (8 for 2000, 9 for 2005, etc)
        /// </summary>
        public int SQLServerInternalVersionNumber
        {
            get
            {
                // Returns the session's DBIVersion unchanged, and only in the Open state.
                if (m_State == SessionState.Open)
                    return m_Session.DBIVersion;
                throw
                    new ApplicationException(
                    "Backup connection not yet opened - cannot determine version");
            }
        }

        /// <summary>
        /// Gets the version of the database - number indicates physical backup version
        /// </summary>
        public int Version
        {
            get
            {
                if (m_State == SessionState.Open)
                {
                    // Maps the session's physical version to the internal major number, e.g.
                    // SqlServer2008 gives 10 and SqlServer2022 gives 16. A version not listed
                    // throws.
                    switch (m_Session.Version)
                    {
                        case SQLVersion.SqlServer7:
                            return 7;
                        case SQLVersion.SqlServer2000:
                            return 8;
                        case SQLVersion.SqlServer2005:
                            return 9;
                        case SQLVersion.SqlServer2008:
                            return 10;
                        case SQLVersion.SqlServer2012:
                            return 11;
                        case SQLVersion.SqlServer2014:
                            return 12;
                        case SQLVersion.SqlServer2016:
                            return 13;
                        case SQLVersion.SqlServer2017:
                            return 14;
                        case SQLVersion.SqlServer2019:
                            return 15;
                        case SQLVersion.SqlServer2022:
                            return 16;
                        default:
                            throw new ApplicationException("Unknown database version");
                    }
                }
                throw
                    new ApplicationException(
                    "Backup connection not yet opened - cannot determine version");
            }
        }

        /// <summary>
        /// Gets the compatibility version of the database - number indicates database syntax version
        /// </summary>
        public int CompatibilityVersion
        {
            get
            {
                if (m_State == SessionState.Open)
                {
                    // Same mapping as Version but applied to the session's compatibility level, so
                    // a database restored at 2012 compatibility reports 11 even if its physical
                    // version is newer.
                    switch (m_Session.CompatibilityVersion)
                    {
                        case SQLVersion.SqlServer7:
                            return 7;
                        case SQLVersion.SqlServer2000:
                            return 8;
                        case SQLVersion.SqlServer2005:
                            return 9;
                        case SQLVersion.SqlServer2008:
                            return 10;
                        case SQLVersion.SqlServer2012:
                            return 11;
                        case SQLVersion.SqlServer2014:
                            return 12;
                        case SQLVersion.SqlServer2016:
                            return 13;
                        case SQLVersion.SqlServer2017:
                            return 14;
                        case SQLVersion.SqlServer2019:
                            return 15;
                        case SQLVersion.SqlServer2022:
                            return 16;
                        default:
                            throw new ApplicationException("Unknown database compatibility version");
                    }
                }
                throw
                    new ApplicationException(
                    "Backup connection not yet opened - cannot determine compatibility version");
            }
        }

        #region IDbConnection Members

        IDbCommand IDbConnection.CreateCommand()
        {
            try
            {
                // Any state below Open is refused.
                if (m_State < SessionState.Open)
                    throw new InvalidOperationException("Cannot create command until connection is opened");

                return new BackupCommand(this);
            }
            catch (Exception x)
            {
                Logger.Default.Log(x);
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Gets the database GUID, or Guid.Empty when no session is open.
        /// </summary>
        public Guid DatabaseGuid
        {
            get
            {
                // Available whenever a session exists, which includes after UseBackupSet and
                // before Open.
                if (m_Session == null)
                    return Guid.Empty;
                else
                    return m_Session.DatabaseGuid;
            }
        }

        /// <summary>
        /// Opens the connection, using basic parsing to access meta information only. Quicker than Open()
        /// </summary>
        public void OpenForMetaInformation()
        {
            OpenEx(true);
        }

        public void Open()
        {
            OpenEx(false);
        }

        /// <summary>
        /// Shared body of Open and OpenForMetaInformation; the flag is passed on to the session.
        /// Without a chosen set it builds the session, parses sets using the first
        /// BACKUPSET_PERCENTAGE (10) of progress and takes the last one. The session then opens
        /// starting from 10. With a set chosen by UseBackupSet, it reuses that session and starts
        /// from 0.
        /// </summary>
        private void OpenEx(bool onlyMetaInformation)
        {
            try
            {
                if (m_State < SessionState.ConnectionStringSet)
                    throw new
                        InvalidOperationException(
                        "Cannot open connection with no connection string set");

                m_OpenInProgress = true;


                int percentage = 0;
                // True for ConnectionStringSet and GotBackupSets, and for Closed-after-reset
                // states that passed the check above.
                if (m_State < SessionState.SelectedBackupSet)
                {
                    OpenSession();

                    // If the parse returns no sets, the indexing below throws
                    // ArgumentOutOfRangeException, which is logged and rethrown.
                    IList<IBackupSet> l = Session.ParseBackupSets(BACKUPSET_PERCENTAGE);

                    // use the last backup set
                    m_BackupSet = l[l.Count - 1];

                    // Check we can actually restore this
                    switch (m_BackupSet.BackupType)
                    {
                        case BackupType.Log:
                            throw new BackupReaderException(Strings.Error_UnsupportedBackupType_Log);
                        case BackupType.Filegroup:
                            throw new BackupReaderException(Strings.Error_UnsupportedBackupType_Filegroup);
                        case BackupType.Partial:
                            throw new BackupReaderException(Strings.Error_UnsupportedBackupType_Partial);
                        case BackupType.Other:
                            throw new BackupReaderException(Strings.Error_UnsupportedBackupType_Other);
                    }

                    percentage = BACKUPSET_PERCENTAGE;
                }

                // Run a background thread, prefetching the performance counter. The actual value
                // of the counter doesn't matter, it's the pre-fetch that we need.
                var backgroundPrefetch = new Thread(PreFetchPerformanceCounter);
                // The thread is started and never joined. A new Thread is a foreground thread by
                // default, so the process waits for it to finish.
                backgroundPrefetch.Start();

                // The state becomes Open before the session finishes opening; if OpenSession
                // throws, the state is left as Open.
                m_State = SessionState.Open;

                m_Session.OpenSession(m_BackupSet, percentage, onlyMetaInformation);

                m_OpenInProgress = false;
            }
            catch (Exception x)
            {
                Logger.Default.Log(x);
                throw;
            }
        }

        /// <summary>
        /// Reads the counter into a discarded local purely to trigger the fetch. Catching here
        /// matters because an unhandled exception on a worker thread would end the process.
        /// </summary>
        private static void PreFetchPerformanceCounter(object arg)
        {
            try
            {
                float evictedRAM = IndexPageCache.FreeRAMCounterValue;
            }
            catch (Exception ex)
            {
                // failures are only logged
                Logger.Default.Log(ex);
            }
        }

        [DoNotCaptureVariables]
        private void OpenSession()
        {
            List<String> passwords;
            var files = ParseConnectionString(m_ConnectionString, out passwords);

            if (files.Count < 1)
                throw new BackupReaderException("No filenames specified");

            if (m_Cancelled)
                throw new OperationCanceledException();

            m_Session = new BackupReaderSession(this, // Needed for cancellation

                                                files.ToArray(),
                                                passwords, this);
            if (m_Cancelled)
            {
                m_Session.Dispose();
                m_Session = null;
                throw new OperationCanceledException();
            }
        }

        [DoNotCaptureVariables]
        private List<string> ParseConnectionString(string connectionString, out List<string> passwords)
        {
            var filenames = new List<string>();
            passwords = new List<string>();
            var cs = new ConnectionString.ConnectionString(connectionString);
            foreach (Parameter p in cs.Parameters)
            {
                switch (p.Key)
                {
                    case "AttachFilename":
                        foreach (string filename in p.Values)
                        {
                            if (!File.Exists(filename))
                                throw new BackupReaderException(string.Format(Strings.Error_FileNotFound, filename));
                            filenames.Add(filename);
                        }
                        break;

                    case "Password":
                        foreach (string password in p.Values)
                            passwords.Add(password);
                        break;

                    case "AllowNoIndex":
                        m_AllowNoIndex = true;
                        break;

                    case "IgnoreWrongPasswords":
                        m_IgnoreWrongPasswords = true;
                        break;
                }
            }
            return filenames;
        }

        /// <summary>
        /// Cancels an open still in progress before disposing the session. Setting the state to
        /// Closed allows a new connection string afterwards.
        /// </summary>
        public void Close()
        {
            if (m_OpenInProgress)
                CancelOperation();

            if (m_Session != null)
                m_Session.Dispose();
            m_Session = null;
            m_State = SessionState.Closed;
        }

        /// <summary>
        /// Unlike Close, this neither cancels nor changes m_State.
        /// </summary>
        public void Dispose()
        {
            if (m_Session != null)
                m_Session.Dispose();
            m_Session = null;
        }

        public ConnectionState State
        {
            get
            {
                // Connecting takes precedence; otherwise only the Open state counts as open, and
                // every earlier state reports Closed.
                if (m_OpenInProgress)
                    return ConnectionState.Connecting;

                return m_State >= SessionState.Open ? ConnectionState.Open : ConnectionState.Closed;
            }
        }

        internal BackupReaderSession Session
        {
            get { return m_Session; }
        }

        #region ICancellable Members

        public void CancelOperation()
        {
            // The flag is set first so OpenSession sees it even when no session exists yet to
            // forward the cancellation to.
            m_Cancelled = true;
            if (m_Session != null)
                m_Session.CancelOperation();
        }

        #endregion

        /// <summary>
        /// The order of these members is relied on by every &lt; , &gt; and &gt;= comparison in
        /// this class, so inserting or reordering members changes which calls are allowed.
        /// </summary>
        private enum SessionState
        {
            Closed,
            ConnectionStringSet,
            GotBackupSets,
            SelectedBackupSet,
            Open
        }

        #region Other stuff

        private StatusEventHandler m_StatusEventHandler;
        /// <summary>
        /// Share of overall progress given to parsing backup sets in OpenEx; the session's open
        /// continues from this value.
        /// </summary>
        private const int BACKUPSET_PERCENTAGE = 10;
        private string m_StatusMessage;
        private int m_StatusPercentage;

        public StatusEventHandler Status
        {
            // Installs SimpleStatusHandler lazily on first read. The setter accepts null, which
            // turns status events off.
            get
            {
                if (m_StatusEventHandler == null)
                    m_StatusEventHandler = SimpleStatusHandler;

                return m_StatusEventHandler;
            }
            set { m_StatusEventHandler = value; }
        }

        /// <summary>
        /// Logs only changes, and ignores empty messages. For example, events ("X", 5) then ("X",
        /// 7) log the message once and both percentages.
        /// </summary>
        private void SimpleStatusHandler(object sender, StatusEventArgs ea)
        {
            if (ea.Message != m_StatusMessage && !String.IsNullOrEmpty(ea.Message))
            {
                Logger.Default.Log("Status message: {0}", ea.Message);
                m_StatusMessage = ea.Message;
            }
            if (ea.Percentage != m_StatusPercentage)
            {
                Logger.Default.Log("Status: {0}% complete", ea.Percentage);
                m_StatusPercentage = ea.Percentage;
            }
        }

        #endregion

        #region Unimplemented IDbConnection methods

        /// <summary>
        /// Timeout is reported as 0. The other members of this region throw a plain Exception on
        /// every call.
        /// </summary>
        public int ConnectionTimeout
        {
            get { return 0; }
        }

        public string Database
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public IDbTransaction BeginTransaction(IsolationLevel il)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IDbTransaction BeginTransaction()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void ChangeDatabase(string databaseName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
