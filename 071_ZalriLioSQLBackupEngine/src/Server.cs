using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using ZalriLio.SQLBackup.Engine;
using ZalriLio.SQLBackup.Engine.Commands;
using ZalriLio.SQLBackup.Engine.Commands.TSQL;
using ZalriLio.SQLBackup.Engine.Functional;
using ZalriLio.SQLBackup.Engine.HostedStorage;
using ZalriLio.SQLBackup.Engine.Jobs;
using ZalriLio.SQLBackup.Engine.Progress;
using ZalriLio.SQLBackup.Engine.Restrictions;
using ZalriLio.Shared.SQL.Server;
using log4backup;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.SQL.SmartAssemblyAttributes;
using ITask=ZalriLio.SQLBackup.Engine.Progress.ITask;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// A server with one or more instances of SQL Server running on it.
    /// Allows you to set configuration information on the SQL backup commands and create/delete jobs.
    /// </summary>
    public class Server : PhysicalHierarchyItem, IJobInformationProvider, IPersistable, IDataManagerUpdateCallback, IServer
    {
        public enum FolderAction
        {
            Create,
            Delete
        }

        public enum UpdatingType
        {
            None,
            Partial,
            Full
        }

        private class SQLDatabaseDescription
        {
            public readonly string DatabaseName;
            public readonly SQLDatabaseStatus Status;

            private bool m_isDistributor;

            public SQLDatabaseDescription(string name, SQLDatabaseStatus status)
            {
                DatabaseName = name;
                Status = status;
            }

            public bool IsDistributor
            {
                get { return m_isDistributor; }
                set { m_isDistributor = value; }
            }
        }

        private static readonly double CLOCK_SKEW_THRESHOLD_SECONDS = 1;
        private static readonly ILog s_Log = LogManager.GetLogger("Server");
        private readonly object m_Jobs_Lock = new object();
        private bool? m_IsLocal;
        private bool m_SSAuthRestriction;
        private int m_ConnectionCount;
        private int m_ConnectionCountMax;
        private int m_ConnectionCountRunningTotal;
        private ConnectionInformation m_connectionInformation;
        private IList<Database> m_databases;
        private int m_gmtOffset;
        private string m_collation;
        private ConnectionState m_connectionState;
        private Hashtable m_serverSettings;
        private EmailSettings m_emailSettings;
        protected IList<Job> m_Jobs;
        private bool m_inBatchUpdate;
        private bool m_caseSensitive;
        private bool m_cluster;
        private EngineEdition m_engineEdition;
        private Dictionary<string, Command> m_templates;
        private UpdatingType m_updating;
        private ServerInProgressItems m_InProgress;
        private DateTime m_LastUpdatedAsClientTime;
        private DateTime m_LastUpdatedAsServerTime;
        private TimeSpan m_ClockOrNetworkSkew;
        private string m_defaultDataDirectory;
        private string m_defaultLogDirectory;
        private ServiceState m_agentState;
        private List<string> m_clusterMachineNames;
        private bool m_mostRecentBackupDurationsDirty;
        private bool m_haveRefreshedJobInformationAtLeastOnce;
        private bool m_haveUpdatedServerAtLeastOnce;
        private string m_fullInstanceNameAsFromServer;
        protected IDatabasePropertyCache m_databasePropertyCache;
        protected ProcessorType m_ProcessorType;
        private WindowsVersion m_WindowsVersion;
        private DotNetVersion m_InstalledDotNetVersions;
        private int m_processorCount;
        private int m_maxDataBlockDefault;
        private int m_maxTransferSizeDefault;
        private bool m_S3CloudUploadClientAvaialble;

        internal Server(ConnectionInformation connectionInformation)
            : base(connectionInformation.ServerName, null)
        {
            ConnectionInformation = connectionInformation;
            Construct();
        }

        /// <summary>
        /// Checks whether history and server information is ready
        /// </summary>
        public bool IsHistoryAndJobsReady
        {
            get { return m_haveRefreshedJobInformationAtLeastOnce && m_haveUpdatedServerAtLeastOnce; }
        }

        /// <summary>
        /// Last time information the server was updated. Based on client time.
        /// </summary>
        public DateTime LastUpdatedAsClientTime
        {
            get { return m_LastUpdatedAsClientTime; }
        }

        public DateTime LatestRetrivedTimeSoFar
        {
            get { return m_LatestRetrivedTimeSoFar; }
        }

        /// <summary>
        /// Last time the server was updated. Based on server time.
        /// </summary>
        public DateTime LastUpdatedAsServerTime
        {
            get { return m_LastUpdatedAsServerTime; }
        }

        /// <summary>
        /// The difference between Client time and server time.
        /// </summary>
        public TimeSpan ClockSkew
        {
            get { return m_ClockOrNetworkSkew; }
        }

        /// <summary>
        /// Gets a value indicating whether the clock skew between the server and client is over a second
        /// </summary>
        public bool IsClockSkewSignificant
        {
            // Compares the absolute value, so both positive and negative skews of one second or
            // more count as significant.
            get { return Math.Abs(m_ClockOrNetworkSkew.TotalSeconds) >= CLOCK_SKEW_THRESHOLD_SECONDS; }
        }

        /// <summary>
        /// Gets the TimeZone info for the server.
        /// Checks to see if an account has been linked, otherwise returns UTC
        /// </summary>
        public virtual TimeZoneInfo TimeZone
        {
            get
            {
                TabHierarchyItem account = AncestralTab;
                if (account != null) return account.TimeZone;
                return TimeZoneInfo.Utc;
            }
        }

        public int S3Authenticate(S3Authentication s3Authentication, out string output)
        {
            return ServerUtilities.S3Authenticate(this, s3Authentication, out output);
        }

        /// <summary>
        /// List all the sql servers
        /// </summary>
        /// <param name="b">Not used!</param>
        /// <returns>Firs all the servers</returns>
        public static string[] ListServers(bool b)
        {
            return SQLServerInstances.GetAvailable(true);
        }

        /// <summary>
        /// Converts a client side time that is on the local time for the client to a client side time on the servers time zone.
        /// </summary>
        /// <param name="clientLocalTime">A client time that is on the client's time zone.</param>
        /// <returns>A client time that is on the server's time zone.</returns>
        public DateTime ClientLocalTimeToServerTimeZoneTime(DateTime clientLocalTime)
        {
            return TimeZoneInfo.ConvertTime(clientLocalTime, TimeZone);
        }

        /// <summary>
        /// <para>
        /// Converts a client side time that is on the local time for the client to a server side time.
        /// </para>
        /// <para>
        /// This takes into account the server time zone and clock skew.
        /// </para>
        /// </summary>
        /// <param name="clientLocalTime">A client time that is on the client's time zone.</param>
        /// <returns>A time that is on the server's time zone and uses the server's clock.</returns>
        public DateTime ClientLocalTimeToServerTime(DateTime clientLocalTime)
        {
            return ServerTimeZoneTimeToServerTime(ClientLocalTimeToServerTimeZoneTime(clientLocalTime));
        }

        /// <summary>
        /// Converts a time that is on the server's time zone to a time that uses the server's clock.
        /// This applies clock skew.
        /// </summary>
        /// <param name="timeZoneTime">A time that is on the server's time zone.</param>
        /// <returns>A time that is on the server's time zone and uses the server's clock.</returns>
        public DateTime ServerTimeZoneTimeToServerTime(DateTime timeZoneTime)
        {
            //
            // If it's not significant, don't apply it - improves accuracy
            //
            try
            {
                // Skew below CLOCK_SKEW_THRESHOLD_SECONDS (1 s) is ignored, so small measurement
                // noise does not shift times. The addition can overflow near DateTime.MinValue or
                // MaxValue, which is why ArgumentOutOfRangeException is caught and rethrown.
                return timeZoneTime + (IsClockSkewSignificant ? ClockSkew : TimeSpan.Zero);
            }
            catch (ArgumentOutOfRangeException)
            {
                throw;
            }
        }

        /// <summary>
        /// Fires the updated event to indicate that an update from DataManager has finished
        /// </summary>
        /// <param name="timeUpdatedTo">The time that the server has now been updated to</param>
        public void FireUpdated(DateTime timeUpdatedTo)
        {
            try
            {
                m_LastUpdatedAsServerTime = ServerUtilities.GetServerTime(this);
                m_LastUpdatedAsClientTime = DateTime.Now;

                //
                // Retain the estimate of how skewed the client and server clocks are.
                //
                m_ClockOrNetworkSkew = m_LastUpdatedAsServerTime -
                                       ClientLocalTimeToServerTimeZoneTime(m_LastUpdatedAsClientTime);
                m_haveUpdatedServerAtLeastOnce = true;
                // MaxValue means "up to now", so the server's own time is stored instead. This
                // keeps the latest retrieved time bounded by the real server clock.
                m_LatestRetrivedTimeSoFar = (timeUpdatedTo == DateTime.MaxValue)
                    ? m_LastUpdatedAsServerTime
                    : timeUpdatedTo;
            }
            catch (SqlException e)
            {
                HandleException(e);
            }

            if (Updated != null)
            {
                Updated(this, EventArgs.Empty);
            }

            RouteEventUpwards(this, HierarchyItemEventType.ServerUpdated, EventArgs.Empty);
        }

        /// <summary>
        /// Connects to get activity history. Beings the open connection process if the server is not already connected (returns straight away)
        /// </summary>
        /// <param name="startTime">Start time for activity history (inclusive)</param>
        /// <param name="endTime">End time for the activity history (exclusive)</param>
        /// <param name="callback">The callback to recieve the events when they are parsed</param>
        /// <returns>Id of the callback, used to clear later</returns>
        public override Guid GetActivityHistory(DateTime startTime, DateTime endTime, ProcessDataDelegate callback)
        {
            // A server in Error is not reconnected automatically here, but history is still
            // requested.
            if (NeedsConnecting && ConnectionState.State != ConnectionStates.Error)
            {
                BeginOpenConnection();
            }

            return DataManager.Get(this, startTime, endTime, callback);
        }

        /// <summary>
        /// Checks to see if any jobs are currently expected to execute soon
        /// </summary>
        /// <returns>True if there are some jobs executing soon</returns>
        public bool IsJobExpectedToExecuteSoon()
        {
            DateTime now = DateTime.Now;

            //Connection not confirmed, check is pending, or done before
            if (ConnectionState.State == ConnectionStates.Successful)
            {
                foreach (Job job in GetJobInformation())
                {
                    if (job.Enabled)
                    {
                        foreach (Schedule schedule in job.Schedules)
                        {
                            if (schedule.Enabled)
                            {
                                //Look 30 seconds into the future and past
                                TimeSpan SomeWhatLagLead = TimeSpan.FromSeconds(30);
                                DateTime lag = now - SomeWhatLagLead;
                                DateTime lead = now + SomeWhatLagLead;

                                // Any occurrence within a 60-second window centred on now (±30 s)
                                // counts as "soon". The loop returns on the first occurrence it
                                // finds.
                                foreach (DateTime date in schedule.Occurrences[lag, lead])
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Executes a given SQL string
        /// </summary>
        /// <param name="commandText">The string to execute</param>
        /// <param name="commandTimeout">The time used as the timeout</param>
        public void ExecuteSQL(string commandText, int commandTimeout)
        {
            using (SqlConnection connection = GetConnection())
            {
                using (SqlCommand command = new SqlCommand(commandText, connection))
                {
                    command.CommandTimeout = commandTimeout;
                    command.ExecuteNonQuery();
                }
            }
        }

        public void RunBackups(Server server, IList<string> stepTitles, IList<string> commands, RetryDelegate dele)
        {
            ITask task = GetBackupTask(server, stepTitles, commands);

            // Retry is only enabled when a retry delegate is given. GetBackupOrRestoreTask sets
            // CanRetry to false.
            if (dele != null)
            {
                task.RetryDelegate = dele;
                task.CanRetry = true;
            }
            TaskManager.DefaultTaskManager.ExecuteTaskAsync(task);
        }

        public void RunRestores(Server server, IList<string> stepTitles, IList<string> commands, RetryDelegate dele)
        {
            ITask task = GetRestoreTask(server, stepTitles, commands);

            if (dele != null)
            {
                task.RetryDelegate = dele;
                task.CanRetry = true;
            }
            TaskManager.DefaultTaskManager.ExecuteTaskAsync(task);
        }


        public ITask GetBackupTask(Server server, IList<string> stepTitles, IList<string> commands)
        {
            return GetBackupOrRestoreTask(
                stepTitles,
                commands,
                string.Format(ZalriLio.SQLBackup.Engine.Properties.Resources.Operation_PerformingBackup, server.Name),
                "Backup failed",
                "Backup successful",
                "Backup successful with warnings",
                ExecutorAction.NextStep
                );
        }

        public ITask GetRestoreTask(Server server, IList<string> stepTitles, IList<string> commands)
        {
            return GetBackupOrRestoreTask(
                stepTitles,
                commands,
                string.Format("{0}: Restore", server.Name),
                "Restore failed",
                "Restore successful",
                "Restore successful with warnings",
                ExecutorAction.FailTask
                );
        }

        /// <summary>
        /// Requests an update from the DataManager - used when we want a faster update than wait of the data retrival timer
        /// </summary>
        public override void RequestUpdate()
        {
            DataManager.RequestUpdate(this);
        }
        
        public void RunBackupOrRestoreCommand(ITaskStep step, string commandText, string failed, string successful, string successfulWithWarnings)
        {
            //
            // Execute command, display output and check for errors at the end
            //
            using (SqlConnection connection = GetConnection())
            {
                int errors = 0;
                int warnings = 0;

                using (SqlCommand command = new SqlCommand(commandText, connection))
                {
                    command.CommandTimeout = LongCommandTimeout;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        //
                        // Print the messages
                        //
                        StringBuilder messages = new StringBuilder();
                        // Only the first column of each row is used, and only when it is a
                        // non-null string. Whitespace-only lines are dropped.
                        while (reader != null && reader.Read())
                        {
                            if (reader.FieldCount >= 1 &&
                                !reader.IsDBNull(0) &&
                                reader.GetFieldType(0) == typeof(string))
                            {
                                string msg = reader.GetString(0);
                                if (!string.IsNullOrEmpty(msg.Trim()))
                                {
                                    messages.AppendLine(msg.Trim());
                                }
                            }
                        }

                        //
                        // Now read the error status
                        //
                        if (reader.NextResult())
                        {
                            try
                            {
                                reader.Read();
                                errors = Convert.ToInt32(reader.GetString(1));
                                reader.Read();
                                warnings = Convert.ToInt32(reader.GetString(1));
                            }
                            catch (Exception)
                            {
                            }
                        }

                        if (messages.Length > 0)
                        {
                            // Any error at level 500 or higher, or any warning at all, counts as a
                            // failure. Non-zero errors below 500 with zero warnings fall through
                            // to the "with warnings" branch. If no messages were read, the step
                            // records nothing, whatever the status.
                            if (errors >= 500 || warnings > 0) //Non-fatal or higher is always an error for a backup operation
                            {
                                messages.Insert(0, "This operation failed with errors." + Environment.NewLine + Environment.NewLine);
                                step.FailWithError(failed, messages.ToString(), null);
                            }
                            else if (errors == 0 && warnings == 0)
                            {
                                messages.Insert(0, "This operation completed successfully." + Environment.NewLine + Environment.NewLine);
                                step.AddInformation(successful, messages.ToString(), null);
                            }
                            else
                            {
                                messages.Insert(0, "This operation completed with warnings." + Environment.NewLine + Environment.NewLine);
                                step.AddWarning(successfulWithWarnings, messages.ToString(), null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check a folder's remote permissions form this server
        /// </summary>
        /// <param name="permissions">The permissions to check</param>
        /// <param name="path">The local path on the server</param>
        /// <param name="errorMessage">Resulting error message</param>
        /// <returns>True iff the server has remote access to the folder with the specified permissions</returns>
        public bool CheckFolderPemissions(FolderPermissions permissions, string path, out string errorMessage)
        {
            return ServerUtilities.CheckFolderPemissions(this, permissions, path, out errorMessage);
        }

        /// <summary>
        /// Get the SQL Server's dynamic service login account
        /// </summary>
        /// <returns></returns>
        public ServerServiceAccount GetServiceAccount()
        {
            try
            {
                return new ServerServiceAccount(ServerUtilities.GetSqlServerServiceAccount(this, null));
            }
            catch (SqlException)
            {
                // sqbdir is not available, the service login info cannot be determined
                return new ServerServiceAccount();
            }
        }

        /// <summary>
        /// Activate the specified server
        /// </summary>
        public void ActivateServer(string serialNumber)
        {
            //
            // Get the request blob and pass it to the web service
            //
            string request = GetActivationRequest(serialNumber);
            string response = ActivationHelper.GetActivationResponse(request);

            //
            // Process response in the server
            //
            string error = ProcessActivationResponse(serialNumber, response);
            // An error text from processing the response is turned into an exception, so a failed
            // activation always throws.
            if (!string.IsNullOrEmpty(error))
            {
                throw new SQLBackupEngineException(error);
            }
        }

        /// <summary>
        /// Generates the server activation request
        /// </summary>
        /// <returns></returns>
        public string GetActivationRequest(string serialNumber)
        {
            return ServerUtilities.GetActivationRequest(this, serialNumber);
        }

        /// <summary>
        /// Attempts to process the activation response. Stores the code if
        /// successful, else returns an error message.
        /// </summary>
        public string ProcessActivationResponse(string serialNumber, string reponse)
        {
            string errorMessage;
            string status;

            ServerUtilities.ProcessActivationResponse(this, serialNumber, reponse, out status, out errorMessage);
            return errorMessage;
        }

        /// <summary>
        /// Deactivate server
        /// </summary>
        public string Deactivate()
        {
            string response, error;

            //
            // Deactivate the license
            //
            ServerUtilities.Deactivate(this, out error, out response);

            // An error from deactivation is thrown as a plain Exception, not an engine exception.
            if (!string.IsNullOrEmpty(error))
            {
                // The server replied with an error
                throw new Exception(error);
            }

            //
            // Process deactivation response
            //
            return response;
        }

        /// <summary>
        /// Attempt to start the SQL agent on the target sql instance
        /// </summary>
        public void StartSQLAgent()
        {
            ServerUtilities.StartSQLAgent(this);
        }

        /// <summary>
        /// Attempt to extend the local trial.
        /// </summary>
        public void TryExtendTrial()
        {
            ServerUtilities.TryExtendTrail(this);

        }

        /// <summary>
        /// Checks to see whether the file exists on the file system
        /// </summary>
        /// <param name="fileName">The file to check</param>
        /// <returns>True if the file exists</returns>
        public bool FileExists(string fileName)
        {
            try
            {
                return ServerUtilities.FileExists(this, fileName, null);
            }
            catch (SqlException)
            {
                // sqbdir is not available, the file cannot be found
                // If it exists, false is a save answer, but if not we should get a dialog window to navigate to the file.
                return false;
            }
        }

        /// <summary>
        /// Creates or deletes a folder on a server
        /// </summary>
        /// <param name="action">Create or delete</param>
        /// <param name="path">The folder to create or delete</param>
        public void CreateOrDeleteFolder(FolderAction action, string path)
        {
            ServerUtilities.CreateOrDeleteFolder(action, this, path);
        }

        /// <summary>
        /// Gets a list of all the linked servers on this server
        /// </summary>
        /// <returns>A list of servers linked to this server</returns>
        public IList<string> GetLinkedServers()
        {
            return ServerUtilities.GetLinkedServers(this);
        }

        /// <summary>
        /// Checks whether a database name refers to a reporting database (ie, is in the table SQLBackup_ReportServers)
        /// </summary>
        /// <param name="name">The database name</param>
        /// <param name="isV6">True if the database is a v6 reporting database</param>
        /// <returns>True if the database is a reporting database</returns>
        public bool CheckDatabaseIsReportingDatabase(string name, out bool isV6)
        {
            ServerUtilities.ReportingDbType dbType = ServerUtilities.CheckDatabaseIsReportingDatabase(this, name);
            isV6 = (dbType == ServerUtilities.ReportingDbType.V6);
            return (dbType != ServerUtilities.ReportingDbType.None);
        }

        /// <summary>
        /// Establishes a link to a server - the link must exist
        /// </summary>
        /// <param name="databaseName">The name of the database to modify the linked server on</param>
        /// <param name="serverName">The name of the server to link to the monitor database</param>
        public void UpdateLinkedServer(string databaseName, string serverName)
        {
            ServerUtilities.UpdateLinkedServer(this, databaseName, serverName);
        }

        /// <summary>
        /// Adds a link to another server for reporting purposes
        /// </summary>
        /// <param name="serverName">The name of the linked server to add</param>
        public void AddLinkedServer(string serverName)
        {
            ServerUtilities.AddLinkedServer(this, serverName);
        }

        /// <summary>
        /// Removes the linked server
        /// </summary>
        /// <param name="serverName">The name of the server to unlink</param>
        public void RemoveLinkedServer(string serverName)
        {
            ServerUtilities.RemoveLinkedServer(this, serverName);
        }

        /// <summary>
        /// Deletes a named backup command template
        /// </summary>
        /// <param name="name">The template name</param>
        public void DeleteTemplate(string name)
        {
            ServerUtilities.DeleteTemplate(this, name);
        }


        /// <summary>
        /// Gets the current state of the SQL Agent from the server. Use myServer == ServiceState.Running to check.
        /// </summary>
        public ServiceState GetAgentStateFromServerDirectly()
        {
            return ServerUtilities.GetSQLAgentState(this);
        }

        /// <summary>
        /// Asks the DataManager to confirm whether the server connection is still valid and starts a new connection if required
        /// </summary>
        public void RecheckServerSync()
        {
            DataManager.RecheckServerSync(this);
        }

        /// <summary>
        /// Gets the copies associated with a particular backup, half backup or upload
        /// </summary>
        /// <param name="id">The copyid or backupid ID required</param>
        /// <param name="isCopyId">true is id is a copy id, false if backup id</param>
        /// <returns>A list of copies</returns>
        public IList<CopyAttempt> GetCopyAttempts(int id, bool isCopyId)
        {
            // Copy attempts are only read while connected, and the call throws otherwise.
            if (ConnectionState.State != ConnectionStates.Successful)
            {
                throw new SQLBackupEngineException(ErrorText.ServerNotYetConnected);
            }

            return ServerUtilities.GetCopyListLogForCopyOrBackupId(this, isCopyId, id);
        }

        /// <summary>
        /// Generates the server activation request
        /// </summary>
        /// <returns></returns>
        public string GetActivationRequest(bool generateRequest)
        {
            RefreshServerInformation();

            // The request is only generated when registry-based licensing is supported, and an
            // empty serial number is passed. Otherwise null is returned, after the refresh.
            if (generateRequest && VersionHelper.CanPerformVersionedAction(this, VersionedAction.RegistryBasedLicensing))
            {
                return GetActivationRequest("");
            }

            return null;
        }

        /// <summary>
        /// Called when the server is being disposed
        /// </summary>
        protected override void DisposeManagedResources()
        {
            // The server is unregistered before its databases are disposed, so no DataManager
            // update reaches disposed databases.
            if (DataManager.IsServerRegistered(this))
            {
                DataManager.UnregisterServer(this);
            }

            foreach (Database db in Databases)
            {
                db.Dispose();
            }

            base.DisposeManagedResources();
        }

        /// <summary>
        /// Runs a backup or restore operation
        /// </summary>
        /// <returns>The current running task, containing all this information</returns>
        private ITask GetBackupOrRestoreTask(
            IList<string> stepTitles,
            IList<string> commands,
            string title,
            string failed,
            string successful,
            string successfulWithWarnings,
            ExecutorAction stepFailAction)
        {
            //
            // Sanity checks
            //
            if (stepTitles == null)
            {
                throw new ArgumentNullException("stepTitles");
            }
            if (commands == null)
            {
                throw new ArgumentNullException("commands");
            }
            // Step titles and commands are paired by index, so their counts must match.
            if (stepTitles.Count != commands.Count)
            {
                throw new ArgumentException("stepTitles has a different length to commands");
            }

            ITask task = TaskManager.DefaultTaskManager.CreateTask(title);

            task.CanRetry = false;
            task.IsForeground = true;

            for (int index = 0; index < commands.Count; index++)
            {
                // The command is copied into a local on each pass, so each step's delegate runs
                // its own command.
                string c_commandText = commands[index];

                ITaskStep ts = task.AddStep(stepTitles[index],
                                            delegate(ITaskStep step1)
                                                {
                                                    RunBackupOrRestoreCommand(step1, c_commandText, failed,
                                                                              successful, successfulWithWarnings);
                                                });
                ts.OnComplete = ExecutorAction.NextStep;
                // On failure, a backup moves to the next step, while a restore fails the whole
                // task. The last refresh step always runs after the command steps.
                ts.OnFailed = stepFailAction;
            }

            //
            // Refresh the information and request an update too
            //
            task.AddStep(ZalriLio.SQLBackup.Engine.Properties.Resources.Operation_RefeshingServerInformation,
                         delegate
                             {
                                 RefreshServerInformation();
                                 RequestUpdate();
                             });
            return task;
        }

        /// <summary>
        /// Checks whether the connection information has been confirmed during this session
        /// </summary>
        public bool IsConnectionInformationConfirmed
        {
            get
            {
                if (!ConnectionInformation.AuthenticationConfirmedThisSession)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Checks whether a connection needs to be opened for the current connection state
        /// </summary>
        public bool NeedsConnecting
        {
            get
            {
                switch (ConnectionState.State)
                {
                    case ConnectionStates.NotConnected:
                    case ConnectionStates.PreConnecting:
                    case ConnectionStates.Error:
                        return true;
                    case ConnectionStates.Connecting:
                    case ConnectionStates.Successful:
                        return false;
                    default:
                        // Every known state maps to a result. A new state added without a case
                        // here will throw.
                        throw new ArgumentException("Unrecognised connection state!");
                }
            }
        }

        /// <summary>
        /// Asynchronously opens the connection to the server
        /// </summary>
        public void BeginOpenConnection()
        {
            BeginOpenConnection(false);
        }

        /// <summary>
        /// Asynchronously opens the connection to the server
        /// </summary>
        /// <param name="updateData">If true, requests a data update once connected</param>
        public void BeginOpenConnection(bool updateData)
        {
            RecheckServerSync();

            // The check and the move to PreConnecting are made under one lock, so two callers
            // cannot both start a connection task.
            lock (this)
            {
                if (!NeedsConnecting || !IsConnectionInformationConfirmed)
                {
                    s_Log.Debug("Don't have the information to connect");
                    return;
                }

                // A PreConnecting server already has a pending attempt. A second request is queued
                // only when it asks for a data update.
                if (ConnectionState.State == ConnectionStates.PreConnecting && !updateData)
                {
                    s_Log.Debug("No need to do connection");
                    return;
                }

                SetConnectionState(ConnectionStates.PreConnecting);
            }

            ITask task = TaskManager.DefaultTaskManager.CreateTask(string.Format("Connecting to {0}", Name));
            task.IsPassive = true;
            // Only a connection that also loads data is shown as a foreground task.
            task.IsForeground = updateData;
            task.AddStep("Connecting", step => OpenConnection(updateData));
            TaskManager.DefaultTaskManager.ExecuteTaskAsync(task);
        }

        /// <summary>
        /// Synchronously opens the connection to the server
        /// </summary>
        /// <param name="updateData">If true, requests a data update once connected</param>
        public void OpenConnection(bool updateData)
        {
            try
            {
                // The state is re-checked here because the asynchronous task can run after another
                // caller has already connected. The move to Connecting is made under the same lock
                // so that NeedsConnecting turns false at once.
                lock (this)
                {
                    if (!NeedsConnecting)
                    {
                        s_Log.Debug("Connection already made");
                        return;
                    }

                    if (!IsConnectionInformationConfirmed)
                    {
                        s_Log.Debug("Don't have information to confirm");
                        return;
                    }

                    SetConnectionState(ConnectionStates.Connecting);
                }

                // The order matters. The connection is tested first, then server information is
                // read, and only then is the server registered and the state set to Successful.
                // Settings getters call CheckSettings, which requires Successful.
                ServerUtilities.TestConnection(this, ConnectionInformation);
                RefreshServerInformation();

                if (!DataManager.IsServerRegistered(this))
                {
                    DataManager.RegisterServer(this);
                }

                SetConnectionState(ConnectionStates.Successful);

                if (updateData)
                {
                    DataManager.RequestUpdate(this);
                }
            }
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
        }

        /// <summary>
        /// The information used to connect to the server
        /// </summary>
        public ConnectionInformation ConnectionInformation
        {
            get { return m_connectionInformation; }
            private set
            {
                try
                {
                    // The handler is detached from the old object, and a failure while detaching
                    // is only traced. This setter is called with null in the constructor, so the
                    // first call only attaches.
                    if (m_connectionInformation != null)
                    {
                        m_connectionInformation.ConnectionInformationChanged -= ConnectionInformationChanged;
                    }
                }
                catch
                {
                    Trace.WriteLine("Unregistering of connection information handler failed");
                }

                m_connectionInformation = value;
                m_connectionInformation.ConnectionInformationChanged += ConnectionInformationChanged;
            }
        }

        /// <summary>
        /// The display name of the server, the alias if there is one
        /// </summary>
        public string Name
        {
            get
            {
                if (!string.IsNullOrEmpty(ConnectionInformation.Alias))
                {
                    return ConnectionInformation.Alias;
                }

                return ConnectionInformation.ServerName;
            }
        }

        public virtual string MachineName { get; private set; }

        /// <summary>
        /// The instance part of the server name, or empty for the default instance
        /// </summary>
        public string InstanceName
        {
            get
            {
                // The last backslash separates server from instance. For example, "HOST\INST"
                // gives the instance "INST" and the address "HOST", and "HOST" alone gives an
                // empty instance.
                int index = ConnectionInformation.ServerName.LastIndexOf('\\');
                if (index >= 0)
                {
                    return ConnectionInformation.ServerName.Substring(index + 1);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The server name without the instance part
        /// </summary>
        public string ServerAddress
        {
            get
            {
                string address = ConnectionInformation.ServerName;
                int index = address.LastIndexOf('\\');
                if (index >= 0)
                {
                    address = address.Substring(0, index);
                }

                return address;
            }
        }

        public bool IsLocal
        {
            get
            {
                if (m_IsLocal.HasValue)
                {
                    return m_IsLocal.Value;
                }

                // Whether the server is local is worked out on the first read and cached for the
                // life of this object.
                m_IsLocal = ServerUtilities.IsLocal(this);
                return m_IsLocal.Value;
            }
        }

        public string FullInstanceName
        {
            get { return m_fullInstanceNameAsFromServer; }
        }

        public bool IsNewlyRegistered { get; set; }

        public string DefaultDataDirectory
        {
            get { return m_defaultDataDirectory; }
        }

        public string DefaultLogDirectory
        {
            get { return m_defaultLogDirectory; }
        }

        public virtual ProcessorType ProcessorType
        {
            get { return m_ProcessorType; }
        }

        public WindowsVersion WindowsVersion
        {
            get { return m_WindowsVersion; }
        }

        public DotNetVersion InstalledDotNetVersions
        {
            get { return m_InstalledDotNetVersions; }
        }

        public bool IsS3CloudUploadClientAvailable
        {
            get { return m_S3CloudUploadClientAvaialble; }
        }

        public bool Is64Bit
        {
            get
            {
                ProcessorType processorType = ProcessorType;
                if (processorType == ProcessorType.IntelIA64 || processorType == ProcessorType.AMDX64)
                {
                    return true;
                }

                return false;
            }
        }

        public string ProcessorTypeDisplayName
        {
            get { return m_ProcessorTypeName; }
        }

        public int ProcessorCount
        {
            get { return m_processorCount; }
        }

        /// <summary>
        /// The current connection state. Setting it raises the connection state changed event
        /// </summary>
        public ConnectionState ConnectionState
        {
            get { return m_connectionState; }
            private set
            {
                m_connectionState = value;
                Logging.LogVerbose("Connection state of {0} now {1}", this, value.State);
                FireConnectionStateChanged();
            }
        }

        public ServiceState SQLAgentState
        {
            get { return m_agentState; }
        }

        public bool IsCaseSensitive
        {
            get { return m_caseSensitive; }
        }

        public bool IsCluster
        {
            get { return m_cluster; }
        }

        public List<string> ClusterMachineNames
        {
            get
            {
                if (!IsCluster)
                {
                    throw new SQLBackupEngineException("This server is not in a cluster");
                }

                return m_clusterMachineNames;
            }
        }

        public virtual IList<Database> Databases
        {
            get
            {
                if (m_databases != null)
                {
                    // Returns a read-only wrapper, never null. An empty list is returned before
                    // the first refresh.
                    return new ReadOnlyCollection<Database>(m_databases);
                }

                return new ReadOnlyCollection<Database>(new List<Database>());
            }
            private set
            {
                // Assigning a new list raises the children-changed event. Database objects that
                // are replaced are not disposed here.
                m_databases = value;
                FireChildrenChanged();
            }
        }

        private string SafeServerSetting(string name)
        {
            return ServerUtilities.GetValueOrEmptyString(m_serverSettings, name);
        }

        /// <summary>
        /// The email settings stored on the server
        /// </summary>
        public EmailSettings EmailSettings
        {
            get
            {
                CheckSettings();
                // The email settings are built lazily from the settings loaded at that moment.
                // They are not rebuilt on later refreshes, because m_emailSettings stays set.
                if (m_emailSettings == null)
                {
                    EmailSettings = new EmailSettings(m_serverSettings["SMTPHost"] as string,
                                                      m_serverSettings["SMTPPort"] as string,
                                                      m_serverSettings["SMTPUserName"] as string,
                                                      EngineUtilities.DeobfuscateAsciiString(
                                                          m_serverSettings["SMTPPassword"] as string,
                                                          EngineUtilities.StandardObfuscationKey),
                                                      m_serverSettings["SMTPSender"] as string,
                                                      SafeServerSetting("SMTPEncoding"));
                }

                return m_emailSettings;
            }
            // The handler is detached from the old settings object, so edits to a replaced object
            // no longer write to the server.
            private set
            {
                if (m_emailSettings != null)
                {
                    m_emailSettings.EmailSettingsChanged -= EmailSettingsChanged;
                }

                m_emailSettings = value;

                if (m_emailSettings != null)
                {
                    m_emailSettings.EmailSettingsChanged += EmailSettingsChanged;
                }
            }
        }

        public string Collation
        {
            get { return m_collation; }
        }

        public string LogFileLocation
        {
            get
            {
                CheckSettings();
                return m_serverSettings["LogFolder"] as string;
            }
        }

        public void SetLogFileLocation(string value)
        {
            SaveSetting("LogFolder", value);
        }

        public virtual string BackupFileName
        {
            get
            {
                CheckSettings();
                return m_serverSettings["BackupFileName"] as string;
            }
        }

        public void SetBackupFileName(string value)
        {
            SaveSetting("BackupFileName", value);
        }

        public virtual string BackupFolder
        {
            get
            {
                CheckSettings();
                return m_serverSettings["BackupFolder"] as string;
            }
        }

        public void SetBackupFolder(string value)
        {
            SaveSetting("BackupFolder", value);
        }

        public bool DeleteSQLBackupLogFiles
        {
            get
            {
                CheckSettings();
                return m_serverSettings["LogDelete"] as string == "1";
            }
        }

        public void SetDeleteSQLBackupLogFiles(bool value)
        {
            SaveSetting("LogDelete", value ? 1 : 0);
        }

        public int DeleteSQLBackupLogFilesOlderThanHours
        {
            get
            {
                CheckSettings();
                try
                {
                    // A missing or unparseable value falls back to 30 hours.
                    return int.Parse(m_serverSettings["LogDeleteHours"] as string);
                }
                catch (Exception)
                {
                    Trace.WriteLine("An error occured while parsing LogDeleteHours");
                    return 30;
                }
            }
        }

        public void SetDeleteSQLBackupLogFilesOlderThanHours(int value)
        {
            SaveSetting("LogDeleteHours", value);
        }

        public int DeleteSQLBackupLogFilesOptions
        {
            get
            {
                CheckSettings();
                try
                {
                    return int.Parse(m_serverSettings["LogDeleteOptions"] as string);
                }
                catch (Exception)
                {
                    Trace.WriteLine("An error occured while parsing LogDeleteHours");
                    // A missing or unparseable value falls back to 0.
                    return 0;
                }
            }
        }

        public void SetDeleteSQLBackupLogFilesOptions(int value)
        {
            SaveSetting("LogDeleteOptions", value);
        }

        public bool DeleteBackupHistory
        {
            get
            {
                CheckSettings();
                return m_serverSettings["MSDBDelete"] as string == "1";
            }
        }

        public void SetDeleteBackupHistory(bool value)
        {
            SaveSetting("MSDBDelete", value ? 1 : 0);
        }

        public int DeleteBackupHistoryOlderThanHours
        {
            get
            {
                CheckSettings();
                try
                {
                    return int.Parse(m_serverSettings["MSDBDeleteHours"] as string);
                }
                catch (Exception)
                {
                    Trace.WriteLine("An error occured while parsing MSDBDeleteHours");
                    // A missing or unparseable value falls back to 2160 hours, which is 90 days.
                    return 2160;
                }
            }
        }

        public void SetDeleteBackupHistoryOlderThanHours(int value)
        {
            SaveSetting("MSDBDeleteHours", value);
        }

        public HostedStorageType HostedStorageType
        {
            get
            {
                CheckSettings();
                // Without a HostedStorageType setting, the type is inferred: AmazonS3 when a
                // bucket is set, None when it is not. An empty value also means None. An unknown
                // name makes Enum.Parse throw.
                if (!m_serverSettings.ContainsKey("HostedStorageType"))
                {
                    if (string.IsNullOrEmpty(HostedStorageS3BitBucket))
                    {
                        return ZalriLio.SQLBackup.Engine.HostedStorageType.None;
                    }

                    return ZalriLio.SQLBackup.Engine.HostedStorageType.AmazonS3;
                }

                string storageType = m_serverSettings["HostedStorageType"] as string;
                if (string.IsNullOrEmpty(storageType))
                {
                    return ZalriLio.SQLBackup.Engine.HostedStorageType.None;
                }

                return (HostedStorageType)Enum.Parse(typeof(HostedStorageType), storageType);
            }
            set
            {
                // The local cache is updated before saving, so the new value is visible even in a
                // batch update that skips the reload. This setter does not call CheckSettings, so
                // it fails with a null reference if settings were never loaded.
                m_serverSettings["HostedStorageType"] = value.ToString();
                SaveSetting("HostedStorageType", value.ToString());
            }
        }

        public string HostedStorageS3BitBucket
        {
            get
            {
                CheckSettings();
                return m_serverSettings["HostedStorageS3Bitbucket"] as string;
            }
        }

        public void UnLinkHostedStorageS3Bitbucket()
        {
            SaveSetting("HostedStorageS3Bitbucket", "");
            HostedStorageS3StorageClass = "";
            HostedStorageS3CustomEndpoint = "";
            // The type is set to None last, after the bucket and its options have been cleared.
            HostedStorageType = ZalriLio.SQLBackup.Engine.HostedStorageType.None;
        }

        public string HostedStorageS3StorageClass
        {
            get
            {
                CheckSettings();
                return m_serverSettings["HostedStorageS3StorageClass"] as string;
            }
            set { SaveSetting("HostedStorageS3StorageClass", value); }
        }

        public string HostedStorageS3CustomEndpoint
        {
            get
            {
                CheckSettings();
                return m_serverSettings["HostedStorageS3CustomEndpoint"] as string;
            }
            set { SaveSetting("HostedStorageS3CustomEndpoint", value); }
        }

        public string JobFilter
        {
            // Returns null while settings have not been loaded, rather than throwing like the
            // other getters.
            get { return m_serverSettings?["JobFilter"] as string; }
            set
            {
                string filter = value ?? "";
                m_serverSettings["JobFilter"] = filter;
                SaveSetting("JobFilter", filter);
            }
        }

        public bool UseSingleUploadInstance
        {
            // Compared with bool.ToString(), so only "True" counts as true.
            get { return m_serverSettings?["SingleUploadInstance"] as string == true.ToString(); }
            set
            {
                string setting = value.ToString();
                m_serverSettings["SingleUploadInstance"] = setting;
                SaveSetting("SingleUploadInstance", setting);
            }
        }

        public Version Version { get; private set; }

        public BackupInstallationInformation BackupInstallationInformation { get; set; }

        public static bool LocalInstallerExists
        {
            get { return InstallOrUpgradeTask.LocalInstallerExists; }
        }

        public static Version LocalInstallerVersion
        {
            get { return InstallOrUpgradeTask.LocalInstallerVersion; }
        }

        public bool CanCreateJob
        {
            get
            {
                return EngineEdition == EngineEdition.Standard || EngineEdition == EngineEdition.Enterprise;
            }
        }

        public Version EngineVersion { get; private set; }

        public EngineEdition EngineEdition
        {
            get { return m_engineEdition; }
            private set { m_engineEdition = value; }
        }

        public TimeSpan GMTOffset
        {
            // The offset is treated as minutes. For example, 60 gives a one-hour TimeSpan.
            get { return new TimeSpan(0, 0, m_gmtOffset, 0); }
        }

        public ServerInProgressItems InProgress
        {
            get { return m_InProgress; }
        }

        public IList<string> KnownNetworkServers
        {
            get { return m_serverList; }
        }

        public bool SendTestEmail(string mailToAddress, string host, decimal port, string username, string password,
                                  string fromAddress, string encryption, out string response)
        {
            return ServerUtilities.SendTestEmail(this, mailToAddress, host, port, username, password, fromAddress,
                                                 encryption, out response);
        }

        /// <summary>
        /// Starts a batch of setting changes; settings are not reloaded until EndUpdate
        /// </summary>
        public void BeginUpdate()
        {
            // While the batch flag is set, SaveSetting writes to the server without reloading.
            // EndUpdate then performs one full refresh.
            m_inBatchUpdate = true;
        }

        /// <summary>
        /// Ends a batch of setting changes and refreshes the server information
        /// </summary>
        public void EndUpdate()
        {
            m_inBatchUpdate = false;
            RefreshServerInformation();
        }

        public virtual void AddJob(Job job)
        {
            // The server-assigned id is set on the job before the schedules and steps are added,
            // because they refer to the job.
            Guid jobId = ServerUtilities.AddJob(this, job);
            job.JobId = jobId;

            // Schedule names are cleared before and after adding the schedules, so names from one
            // job do not carry over to the next.
            ServerUtilities.ClearScheduleNames();
            foreach (Schedule schedule in job.Schedules)
            {
                ServerUtilities.AddJobSchedule(this, job, schedule);
            }
            ServerUtilities.ClearScheduleNames();

            foreach (JobStep step in job.Steps)
            {
                ServerUtilities.AddJobStep(this, job, step);
            }

            job.Server = this;
            // The job is reloaded from the server, outside m_Jobs_Lock, before being added to
            // m_Jobs.
            job.ReloadJobInfoFromServer();
            lock (m_Jobs_Lock)
            {
                m_Jobs.Add(job);
            }
            OnJobInformationChanged();
        }

        public void DeleteJob(Job job)
        {
            ServerUtilities.DeleteJob(this, job);
            // After a delete, the job list is reloaded from the server in the background rather
            // than removed locally.
            RefreshJobInformation();
        }

        public virtual void UpdateJobStep(JobStep step, Hashtable items)
        {
            ServerUtilities.UpdateJobStep(this, step.Job, step, items);
        }

        /// <summary>
        /// Raised when the connection state is updates.
        /// </summary>
        public event ConnectionStateChangedEvent ConnectionStateChanged;

        /// <summary>
        /// Raised when the connection count is changed
        /// </summary>
        public event EventHandler ConnectionCountChanged;

        /// <summary>
        /// Raised when the server information changes (either during initial connection or a subsequent refresh)
        /// </summary>
        public event EventHandler ServerInformationChanged;

        /// <summary>
        /// Raised when the server stops updating
        /// </summary>
        public event ServerStopedUpdatingEvent ServerStopedUpdating;

        /// <summary>
        /// Raised when the DataManager updates the server information
        /// </summary>
        public event EventHandler Updated;

        /// <summary>
        /// Refreshes job information from the server
        /// </summary>
        public override IList<Job> GetJobInformation()
        {
            lock (m_Jobs_Lock)
            {
                // Returns a read-only view of the current list. A later refresh replaces m_Jobs,
                // so the view keeps the old list.
                return new ReadOnlyCollection<Job>(m_Jobs);
            }
        }

        /// <summary>
        /// Can this server provide jobs?
        /// </summary>
        public override bool HasOwnJobs
        {
            get
            {
                lock (m_Jobs_Lock)
                {
                    // m_Jobs can be null if GetJobs returned null.
                    return (m_Jobs != null) && (m_Jobs.Count > 0);
                }
            }
        }

        /// <summary>
        /// The the standard connect timeout to use for this server.
        /// </summary>
        public int CommandTimeout
        {
            get { return ConnectionInformation.ExecutionTimeout; }
        }

        public int LongCommandTimeout
        {
            get { return ConnectionInformation.LongExecutionTimeout; }
        }

        /// <summary>
        /// Asynchronously gets the job information
        /// </summary>
        private void RefreshJobInformation()
        {
            // The job read runs on a new thread, so RefreshServerInformation returns before the
            // jobs are loaded. Any exception on that thread is logged there and is not seen by
            // the caller.
            Thread backgroundThread = new Thread(() =>
            {
                try
                {
                    RefreshJobInformationSync();
                }
                catch (Exception e)
                {
                    s_Log.Error(e);
                }
            });

            backgroundThread.Start();
        }

        /// <summary>
        /// Synchnouosly refreshes the job information
        /// </summary>
        private void RefreshJobInformationSync()
        {
            try
            {
                bool newJobInformation = false;

                try
                {
                    IList<Job> getJobs = ServerUtilities.GetJobs(this);

                    lock (m_Jobs_Lock)
                    {
                        // Snapshot each existing job's id and version before the list is replaced,
                        // so the new list can be compared against it. A change is reported when a
                        // job is new, when its version differs, or when an old job is gone.
                        Dictionary<Guid, int> oldGetJobIdAndVersionDictionary = (m_Jobs != null) ?
                            m_Jobs.ToDictionary(j => j.JobId, j => j.Version) :
                            new Dictionary<Guid, int>();

                        m_Jobs = getJobs;

                        if (m_Jobs != null)
                        {
                            foreach (Job job in m_Jobs)
                            {
                                int previousJobVersion;
                                if (!oldGetJobIdAndVersionDictionary.TryGetValue(job.JobId, out previousJobVersion) ||
                                    previousJobVersion != job.Version)
                                {
                                    newJobInformation = true;
                                    break;
                                }
                                // Old jobs that are matched are removed here, so whatever is left
                                // afterwards has disappeared from the server. The loop breaks on
                                // the first difference, so the dictionary is only complete when no
                                // difference was found.
                                oldGetJobIdAndVersionDictionary.Remove(job.JobId);
                            }

                            // There are jobs in the job information, but the previous job information didn't contain them. So notify the event.
                            if (oldGetJobIdAndVersionDictionary.Count != 0)
                            {
                                newJobInformation = true;
                            }
                        }
                        else if (oldGetJobIdAndVersionDictionary.Any())
                        {
                            // There are previous jobs in the job information, but no new jobs in the information. So notify the event.
                            newJobInformation = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    s_Log.Error(e);
                    HandleException(e);
                    // A failed read leaves an empty job list rather than the old one, so listeners
                    // and databases see no jobs instead of stale ones. This assignment happens
                    // outside m_Jobs_Lock.
                    m_Jobs = new List<Job>();
                }

                // A change in backup duration forces a "different" event, so job estimates are
                // recomputed even when the job versions are unchanged. The flag is cleared once it
                // has been consumed.
                if (m_mostRecentBackupDurationsDirty)
                {
                    newJobInformation = true;
                    m_mostRecentBackupDurationsDirty = false;
                }

                if (newJobInformation)
                {
                    FireJobInformationDifferent();
                }

                // FireJobInformationChanged is always raised after a refresh.
                // FireJobInformationDifferent is raised only when a change was detected above.
                FireJobInformationChanged();

                // This flag, together with m_haveUpdatedServerAtLeastOnce, makes
                // IsHistoryAndJobsReady true.
                m_haveRefreshedJobInformationAtLeastOnce = true;

                 // This is overkill, as this will fire a database refresh event 
                foreach (Database db in m_databases)
                {
                    db.ProcessJobs(m_Jobs);
                }
                }
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
        }

        public void RefreshJobInformation(Job job)
        {
            try
            {
                if (job.ReloadJobInfoFromServer())
                {
                    OnJobInformationChanged();
                }
            }
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
        }

        private void OnJobInformationChanged()
        {
            FireJobInformationDifferent();
            FireJobInformationChanged();

            // This is overkill, as this will fire a database refresh event 
            foreach (Database db in m_databases)
            {
                db.ProcessJobs(m_Jobs);
            }
        }

        /// <summary>
        /// Fires the connection state changed event
        /// </summary>
        private void FireConnectionStateChanged()
        {
            if (ConnectionStateChanged != null)
            {
                ConnectionStateChanged(this, new ConnectionStateChangedEventArgs(this));
            }

            RouteEventUpwards(this, HierarchyItemEventType.ConnectionStateChanged,
                              new ConnectionStateChangedEventArgs(this));
        }

        /// <summary>
        /// Fires the connection count changed event
        /// </summary>
        private void FireConnectionCountChanged()
        {
            if (ConnectionCountChanged != null)
            {
                ConnectionCountChanged(this, EventArgs.Empty);
            }

            RouteEventUpwards(this, HierarchyItemEventType.ConnectionCountChanged, EventArgs.Empty);
        }

        private void FireServerInformationChanged()
        {
            if (ServerInformationChanged != null)
            {
                ServerInformationChanged(this, EventArgs.Empty);
            }

            RouteEventUpwards(this, HierarchyItemEventType.ServerInformationChanged, EventArgs.Empty);
        }

        /// <summary>
        /// Triggered if the connection information changes
        /// </summary>
        /// <param name="sender">The Object that triggered the event</param>
        /// <param name="e">EventArgs</param>
        private void ConnectionInformationChanged(object sender, EventArgs e)
        {
            FireItemChanged();
        }

        /// <summary>
        /// Fired when the email settings change.
        /// Updates  the email settings for the server on the server
        /// </summary>
        /// <param name="sender">The EmailSettings that fired the event</param>
        /// <param name="e">EventArgs</param>
        private void EmailSettingsChanged(object sender, EventArgs e)
        {
            try
            {
                //Update the server with the data
                ServerUtilities.SetSetting(this, "SMTPHost", m_emailSettings.Host);
                ServerUtilities.SetSetting(this, "SMTPPort", m_emailSettings.Port);
                ServerUtilities.SetSetting(this, "SMTPUserName", m_emailSettings.UserName);
                string obfuscatedPassword = EngineUtilities.ObfuscateAsciiString(m_emailSettings.Password,
                                                                                 EngineUtilities.StandardObfuscationKey);
                ServerUtilities.SetSetting(this, "SMTPPassword", obfuscatedPassword);
                ServerUtilities.SetSetting(this, "SMTPSender", m_emailSettings.FromAddress);
                ServerUtilities.SetSetting(this, "SMTPEncoding", m_emailSettings.Encryption);

                RefreshSettings();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Sets up the server. Called for both constructors
        /// </summary>
        private void Construct()
        {
            m_Jobs = new List<Job>();
            SetConnectionState(ConnectionStates.NotConnected);
            // The ConnectionInformation setter has already attached the handler, so it is
            // detached first and each change raises FireItemChanged once.
            ConnectionInformation.ConnectionInformationChanged -= ConnectionInformationChanged;
            ConnectionInformation.ConnectionInformationChanged += ConnectionInformationChanged;
            m_InProgress = new ServerInProgressItems(this);
            m_LastUpdatedAsServerTime = DateTime.MinValue;
            m_LastUpdatedAsClientTime = DateTime.MinValue;
        }

        /// <summary>
        /// Checks if the server connection is working
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // This is a bitwise test of Successful, so it relies on the flag layout of
                // ConnectionStates. A Successful connection whose settings have not yet been read
                // is still reported as not connected.
                if ((ConnectionState.State & ConnectionStates.Successful) != ConnectionStates.Successful)
                {
                    return false;
                }

                if (m_serverSettings == null)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Check if the server has been connected to and server settings are availible, and throws an InvalidOperationException exception otherwise
        /// </summary>
        private void CheckSettings()
        {
            // Every settings getter calls this first, so reading a setting before connecting, or
            // before a v5+ engine has loaded its settings, throws InvalidOperationException.
            if ((ConnectionState.State & ConnectionStates.Successful) != ConnectionStates.Successful)
            {
                throw new InvalidOperationException(ErrorText.ServerNotYetConnected);
            }

            if (m_serverSettings == null)
            {
                throw new InvalidOperationException(ErrorText.ServerSettingsNotYetAvailible);
            }
        }

        /// <summary>
        /// Refreshes all server information, connecting to the server first if required
        /// </summary>
        public void RefreshServerInformation()
        {
            try
            {
                CheckSysadminMemebership();
                GetVersionInformation();
                m_caseSensitive = ServerUtilities.IsCaseSensitive(this);
                m_collation = ServerUtilities.GetCollation(this);
                MachineName = ServerUtilities.GetMachineName(this);
                m_fullInstanceNameAsFromServer = ServerUtilities.GetFullInstanceName(this);
                m_cluster = ServerUtilities.IsCluster(this);
                string processorName;
                m_ProcessorType = ServerUtilities.GetProcessorType(this, out processorName);
                m_ProcessorTypeName = processorName;
                m_WindowsVersion = ServerUtilities.GetWindowsVersion(this);
                m_InstalledDotNetVersions = ServerUtilities.GetDotNetVersions(this);
                m_S3CloudUploadClientAvaialble = ServerUtilities.IsS3CloudUploadClientAvailable(this);
                m_processorCount = ServerUtilities.GetProcessorCount(this);

                // Cluster node names are only requested for a cluster. Otherwise an empty list is
                // kept, although ClusterMachineNames throws for non-clusters anyway.
                if (IsCluster)
                {
                    m_clusterMachineNames = ServerUtilities.GetClusterPhysicalNodes(this);
                }
                else
                {
                    m_clusterMachineNames = new List<string>();
                }

                m_gmtOffset = ServerUtilities.GetGMTOffset(this);
                string dataDir;
                string logDir;
                ServerUtilities.GetDataDirectoryInformation(this, out dataDir, out logDir);
                m_defaultDataDirectory = dataDir;
                m_defaultLogDirectory = logDir;

                // RefreshDatabases reads Version, so GetVersionInformation must run before it.
                RefreshDatabases();
                m_agentState = ServerUtilities.GetSQLAgentState(this);
                RefreshBackupInstallationInformation();

                BackupInstallationInformation info = BackupInstallationInformation;

                // Settings, templates and the block and transfer defaults are only read for a
                // backup engine at major version 5 or higher. On older engines, settings getters
                // keep throwing from CheckSettings.
                if (info.IsSQLBackupInstalled)
                {
                    EngineVersion = info.BackupDLLVersion;
                    if (info.BackupDLLVersion != null && info.BackupDLLVersion.Major >= 5)
                    {
                        RefreshSettings();
                        GetTemplateInformation();
                        GetMaxDataBlockDefault();
                        GetMaxTransferSizeDefault();
                    }
                }

                // This starts the background job read. FireServerInformationChanged below can fire
                // before the jobs have arrived.
                RefreshJobInformation();

                DetectSSAuthRestriction();

                FireServerInformationChanged();
            }
            catch (Exception e)
            {
                s_Log.Debug("Error on connection", e);
                HandleException(e);
                throw;
            }
        }

        public void RefreshBackupInstallationInformation()
        {
            GetBackupInstallationInformation();
            CheckBackupInstallation();
        }

        public bool SSAuthRestriction
        {
            get { return m_SSAuthRestriction; }
        }

        private void DetectSSAuthRestriction()
        {
            // The flag is reset on every refresh, so it reflects only the latest check.
            m_SSAuthRestriction = false;
            try
            {
                // There's probably a better way of doing this, as a failure might be caused by something else.
                // I can't think of an API to return directory info without using this root drive info approach.
                if (GetRootDriveInformation().Count == 0 && !ConnectionInformation.UseIntegratedSecurity)
                {
                    m_SSAuthRestriction = true;
                }
            }
            catch (SQLBackupSqbdirException ex)
            {
                if (ex.Error == ZalriLio.SQLBackup.Engine.SqbdirError.SSAuthRestriction)
                {
                    m_SSAuthRestriction = true;
                }
            }
        }

        /// <summary>
        /// Gets the network shares on a particular computer. Usually used for the backup folder and log folder dialog window.
        /// </summary>
        /// <param name="computerName">The name of the computer, either with or without the "\\"</param>
        /// <returns>The the shares that the computer is visible to</returns>
        public IList<string> GetNetworkShares(string computerName)
        {
            return ServerUtilities.GetNetworkShares(this, computerName);
        }

        /// <summary>
        /// Gets information about all the root drives
        /// </summary>
        /// <returns>A list of root drives</returns>
        public List<RootDrive> GetRootDriveInformation()
        {
            return ServerUtilities.GetRootDrives(this);
        }

        /// <summary>
        /// Gets information about the children of a path
        /// </summary>
        /// <param name="path">The path to get files and folders from. Can be "" for root.</param>
        /// <returns>A list of server directories</returns>
        public List<ServerDirectoryInformation> GetPathInformation(string path)
        {
            return ServerUtilities.GetPathInformation(this, path);
        }

        /// <summary>
        /// Gets the expected log file path for a history item
        /// </summary>
        /// <param name="item">The history item</param>
        /// <returns>The expected log file path</returns>
        public string GetLogFilePath(ActivityHistoryItem item)
        {
            return ServerUtilities.GetLogFilePath(this, item);
        }

        /// <summary>
        /// Gets the log file lines from the SQL Backup log file
        /// </summary>
        /// <param name="filePath">The full path to the file to read</param>
        /// <returns>A string array of the lines of the file</returns>
        public string GetLog(string filePath)
        {
            return ServerUtilities.GetLog(this, filePath);
        }

        internal IEnumerable<ServerInProgressItem> GetInProgressItems()
        {
            if (BackupInstallationInformation.IsSQLBackup5Installed)
            {
                var result = new List<ServerInProgressItem>();

                DateTime serverNow = ClientLocalTimeToServerTime(DateTime.Now);

                try
                {
                    // Both queries share one connection. A SqlException or FormatException in
                    // either query returns what has been gathered so far, so running items may be
                    // listed without uploads.
                    using (SqlConnection conn = GetConnection())
                    {
                        using (SqlCommand cmd = new SqlCommand("EXECUTE master..sqbstatus 1", conn))
                        {
                            using (SqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    string database = DataConvert.ToString(reader, 0);
                                    string login = DataConvert.ToString(reader, 1);
                                    Int64 processedBytes = DataConvert.ToInt64(reader, 2);
                                    Int64 compressedBytes = DataConvert.ToInt64(reader, 3);
                                    string processType = DataConvert.ToString(reader, 4);
                                    string operationType = DataConvert.ToString(reader, 5);
                                    int compressionLevel = DataConvert.ToInt32(reader, 6);
                                    int encryption = DataConvert.ToInt32(reader, 7);
                                    DateTime startDate = DataConvert.ToDateTime(reader, 8);

                                    //database name could be case insensitive even though the actual database name might not be
                                    //so use GetDataBaseByName as it will search with the correct case sensitivity. 
                                    Database dbx = GetDatabaseByName(database);
                                    // Rows for databases not in the current list, such as tempdb,
                                    // snapshots or ones not yet refreshed, are dropped.
                                    if (dbx != null)
                                    {
                                        var item = new ServerInProgressItem();
                                        item.Server = this;
                                        item.DatabaseIdentity = dbx.Identity;
                                        item.Login = login;
                                        item.ProcessedBytes = processedBytes;
                                        item.CompressedBytes = compressedBytes;
                                        item.BackupType = DelphiMarshaller.RawProcessTypeToBackupType(processType,
                                                                                                      operationType);
                                        item.CompressionLevel = compressionLevel;
                                        item.Encryption = DelphiMarshaller.RawEncryptionToEncryption(encryption);
                                        item.StartDate = startDate;
                                        // EndDate is the server's current time but never earlier
                                        // than the start. This gives a duration of zero or more
                                        // even when the clocks differ.
                                        item.EndDate = (serverNow > startDate) ? serverNow : startDate;

                                        result.Add(item);
                                    }
                                }
                            }
                        }

                        using (
                            SqlCommand cmd = new SqlCommand(
                                @"EXEC master..sqbdata N'SELECT bc.status, bh.backup_start, bh.user_name, bh.encryption, bh.dbname, bh.backup_type, bc.name, bc.id
                        FROM backupfiles_copylist bc
                        INNER JOIN backuphistory bh on bc.backup_id = bh.id
                        WHERE (copyto like ''(HostedStorage):%'' OR copyto like ''(AWS S3:%'')  AND status NOT IN (''S'', ''C'', ''E'');'",
                                conn))
                        {
                            using (SqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    string status = DataConvert.ToString(reader, 0);
                                    DateTime startDate = DataConvert.ToDateTime(reader, 1);
                                    string login = DataConvert.ToString(reader, 2);
                                    int encryption = DataConvert.ToInt32(reader, 3);
                                    string database = DataConvert.ToString(reader, 4);
                                    string backupType = DataConvert.ToString(reader, 5);
                                    string fileName = DataConvert.ToString(reader, 6);
                                    int uploadId = DataConvert.ToInt32(reader, 7);

                                    //database name could be case insensitive even though the actual database name might not be
                                    //so use GetDataBaseByName as it will search with the correct case sensitivity. 

                                    Database db = GetDatabaseByName(database);

                                    if (db != null)
                                    {
                                        var item = new ServerInProgressItem() {IsUpload = true};
                                        item.UploadId = uploadId;
                                        item.Server = this;
                                        item.DatabaseIdentity = db.Identity;
                                        item.Login = login;
                                        // Uploads have no process type in the query, so "B" is
                                        // passed for it.
                                        item.BackupType = DelphiMarshaller.RawProcessTypeToBackupType("B", backupType);
                                        item.Encryption = DelphiMarshaller.RawEncryptionToEncryption(encryption);
                                        item.StartDate = startDate;
                                        item.EndDate = (serverNow > startDate) ? serverNow : startDate;
                                        item.FileName = fileName;
                                        if (status == "P")
                                        {
                                            item.UploadStatus = "Pending";
                                        }
                                        else if (status == "A")
                                        {
                                            item.UploadStatus = "Uploading";
                                        }
                                        else
                                        {
                                            item.UploadStatus = "Error: " + status;
                                        }

                                        result.Add(item);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (SqlException)
                {
                }
                catch (FormatException)
                {
                }

                return result;
            }

            return new List<ServerInProgressItem>();
        }

        internal void UpdateInProgressItems()
        {
            if (BackupInstallationInformation.IsSQLBackup5Installed)
            {
                lock (this)
                {
                    // The in-progress items are updated under the server lock, and only when SQL
                    // Backup 5 is installed.
                    m_InProgress.Update();
                }
            }
        }


        public void OnInsertingSqbData(ActivityHistoryItem item)
        {

        }

        public void OnMostRecentBackupDurationChanged(BackupTypes backupType, TimeSpan lastDuration,
                                                      TimeSpan newDuration)
        {
            // This only marks the durations as changed. The next job refresh raises the
            // "different" event.
            m_mostRecentBackupDurationsDirty = true;
            // When this fires a job refresh is performed, this will update the job information for the jobs underneith
            // (which will update the estimated time of backups.
        }

        public override string ToString()
        {
            return Name;
        }

        [DoNotCaptureVariables]
        public SqlConnection GetConnection()
        {
            SqlConnection result = ConnectionManager.Default.GetOpenConnection(ConnectionInformation.GetConnectionString(), this);

            // The counters are increased under m_connectionLockObject, and the decrease in
            // Connection_Disposed uses the same lock.
            lock (m_connectionLockObject)
            {
                m_ConnectionCount++;
                // This is the highest number of connections open at one time since construction.
                // The running total counts every connection handed out.
                m_ConnectionCountMax = Math.Max(m_ConnectionCountMax, m_ConnectionCount);
                m_ConnectionCountRunningTotal++;
            }

            FireConnectionCountChanged();

            // Each returned connection lowers ConnectionCount when disposed. A connection that is
            // never disposed leaves the count high.
            result.Disposed += Connection_Disposed;
            return result;
        }

        private void Connection_Disposed(object sender, EventArgs e)
        {
            lock (m_connectionLockObject)
            {
                m_ConnectionCount--;
            }

            FireConnectionCountChanged();
        }

        public int ConnectionCount
        {
            get { return m_ConnectionCount; }
        }

        public int ConnectionCountMax
        {
            get { return m_ConnectionCountMax; }
        }

        public int ConnectionCountRunningTotal
        {
            get { return m_ConnectionCountRunningTotal; }
        }

        /// <summary>
        /// Checks whether the current user has sysadmin membership
        /// </summary>
        private void CheckSysadminMemebership()
        {
            ServerUtilities.CheckSysadminMemebership(this);
        }

        /// <summary>
        /// Checks the backup installation for the integrty, whilst its not checked anywhere it makes bug tracing easier
        /// </summary>
        private void CheckBackupInstallation()
        {
            BackupInstallationInformation info = BackupInstallationInformation;
            StringBuilder missing = new StringBuilder();

            // The stored procedures are only checked for major version 5. The trailing ", " is
            // trimmed before the list is reported.
            if (info.BackupDLLVersion != null && info.BackupDLLVersion.Major == 5)
            {
                if (!ServerUtilities.IsSQLBackupInstalled(this))
                {
                    missing.Append("master..sqlbackup, ");
                }

                if (!ServerUtilities.IsSqbDataInstalled(this))
                {
                    missing.Append("master..sqbdata, ");
                }

                if (!ServerUtilities.IsSqbDirInstalled(this))
                {
                    missing.Append("master..sqbdir, ");
                }

                if (!ServerUtilities.IsSqbStatusInstalled(this))
                {
                    // IsSqbStatusInstalled is reported under the name shown here.
                    missing.Append("master..sqbmemory, ");
                }

                if (!ServerUtilities.IsSqbUtilityInstalled(this))
                {
                    missing.Append("master..sqbutility, ");
                }

                if (missing.Length > 0)
                {
                    missing.Remove(missing.Length - 2, 2);
                    throw new SQLBackupEngineException(
                        "One or more required stored procedures are missing. SQL Backup could not find the following stored procedures: " +
                        missing +
                        ". Please check your installation");
                }
            }
        }

        /// <summary>
        /// Gets information about templates, but does not refresh!
        /// </summary>
        private void GetTemplateInformation()
        {
            Dictionary<string, Command> templates = new Dictionary<string, Command>();

            List<string> templateNames = ServerUtilities.GetTemplateList(this);
            FilterTemplateList(templateNames);

            foreach (string templateName in templateNames)
            {
                FList<ParseError> errors;
                var command = CommandParser.ParseStoredProcedureParameterContentsString(
                    ServerUtilities.GetTemplate(this, templateName), EngineVersion, out errors);
                // A template that gives any parse error is left out of Templates.
                if (errors.IsEmpty)
                {
                    // If the template has some errors, just ignore it
                    templates[templateName] = command;
                }
            }

            // The dictionary is replaced as a whole, so readers never see it half built.
            Templates = templates;
        }

        private void GetMaxDataBlockDefault()
        {
            int result = ServerUtilities.GetMaxDataBlockDefault(this);
            // -1 means the setting was not found. 2*1024*1024 = 2097152 bytes is then used.
            if (result == -1)
            {
                m_maxDataBlockDefault = 2*1024*1024;
            }
            else
            {
                m_maxDataBlockDefault = result;
            }
        }

        public int MaxTransferSizeDefault
        {
            get { return m_maxTransferSizeDefault; }
        }

        private void GetMaxTransferSizeDefault()
        {
            int result = ServerUtilities.GetMaxTransferSizeDefault(this);
            if (result == -1)
            {
                // value not found default to 1024*1024
                m_maxTransferSizeDefault = 1024*1024;
            }
            else
            {
                m_maxTransferSizeDefault = result;
            }
        }

        public int MaxDataBlockDefault
        {
            get { return m_maxDataBlockDefault; }
        }

        /// <summary>
        /// Sets the backup and restore templates, prefer the GetBackupInformation method
        /// </summary>
        public Dictionary<string, Command> Templates
        {
            get { return m_templates; }
            set { m_templates = value; }
        }

        /// <summary>
        /// Indicates whether the DataManager is in the middle of getting information from the server. Partial Data includes history
        /// </summary>
        public UpdatingType IsUpdating
        {
            get { return m_updating; }

            set
            {
                m_updating = value;
                FireConnectionStateChanged();
                // Stopping is signalled whenever the value is set to None, even if it was already
                // None.
                if ((IsUpdating == UpdatingType.None) && (ServerStopedUpdating != null))
                {
                    ServerStopedUpdating(this);
                }
            }
        }

        /// <summary>
        /// Indicates whether the DataManager is in the middle of getting information from the server. Partial Data includes history
        /// </summary>
        public bool IsWorking
        {
            get
            {
                return ((ConnectionState.State == ConnectionStates.Connecting) || (IsUpdating != UpdatingType.None));
            }
        }

        internal IDatabasePropertyCache DatabasePropertyCache
        {
            get { return m_databasePropertyCache; }
        }

        internal Object SyncRoot
        {
            get { return m_syncroot; }
        }


        private void FilterTemplateList(List<string> names)
        {
            //This may get more complicated is sqlbackup is running as the machines own sql instance
            for (int index = names.Count - 1; index >= 0; index--)
            {
                string name = names[index];

                // Template names in the form "name:::instance" are tied to an instance. Names
                // without ":::" are always kept.
                if (name.Contains(":::"))
                {
                    string instanceName = name.Split(new string[] {":::"}, StringSplitOptions.None)[1];
                    // A template is kept when its instance is "(local)", ".", or the connection's
                    // server name, ignoring case and trailing spaces. It is also kept when it
                    // matches MachineName, or MachineName\InstanceName, with an exact
                    // case-sensitive comparison.
                    if (instanceName.TrimEnd(' ') != "(local)" && instanceName.TrimEnd(' ') != "." &&
                        !StringComparer.InvariantCultureIgnoreCase.Equals(instanceName.TrimEnd(' '),
                                                                          ConnectionInformation.ServerName.TrimEnd(' ')))
                    {
                        if (!string.IsNullOrEmpty(InstanceName))
                        {
                            if (instanceName.TrimEnd(' ') == (MachineName + "\\" + InstanceName.TrimEnd(' ')))
                            {
                                continue; //We really want the template
                            }
                        }
                        else
                        {
                            if (instanceName.TrimEnd(' ') == (MachineName.TrimEnd(' ')))
                            {
                                continue; //We really want the template
                            }
                        }

                        if (instanceName.Contains(@"\"))
                        {
                            // This splits the whole template name, not the instance part, on the
                            // first backslash. It takes index 1 and compares that,
                            // case-insensitively, with the instance part of the server name.
                            string templateInstanceOnly = name.Split(new string[] {@"\"}, StringSplitOptions.None)[1];
                            if (ConnectionInformation.ServerName.Contains(@"\"))
                            {
                                string actualInstanceOnly =
                                    ConnectionInformation.ServerName.Split(new string[] {@"\"},
                                                                           StringSplitOptions.None)[1];
                                if (StringComparer.InvariantCultureIgnoreCase.Equals(templateInstanceOnly.Trim(),
                                                                                     actualInstanceOnly.Trim()))
                                {
                                    continue;
                                }
                            }
                        }

                        names.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the license information from the server.
        /// This method is not failure tolerant i.e. exceptions are propagated
        /// </summary>
        private License GetLicenseInformation()
        {
            return ServerUtilities.GetLicenseInformation(this);
        }

        /// <summary>
        /// Actual work of obtaining status of the installed software information from the server
        /// If successful it populates the installationInformation member variable with the gathered info
        /// This method is not failure tolerant i.e. exceptions are propagated
        /// </summary>
        private void GetBackupInstallationInformation()
        {
            License license = null;

            bool isBackupInstalled = ServerUtilities.IsSQLBackupInstalled(this);

            bool isBackupFullyInstalled = ServerUtilities.IsSQLBackupFullyInstalled(this);

            Version backupVersion;
            Version serviceApplicationVersion;

            if (isBackupFullyInstalled)
            {
                int stderr;
                string err;
                ServerUtilities.CheckServiceStatus(this, out stderr, out err);

                // A zero stderr from the service check is needed before the backup and service
                // versions are read. Otherwise both stay null while the licence is still read.
                if (stderr == 0) //The service exists, version is accessible
                {
                    backupVersion = ServerUtilities.GetBackupVersion(this);
                    serviceApplicationVersion = ServerUtilities.GetServiceApplicationVersion(this);
                }
                else
                {
                    //The file name is wrong or the file does not exist.
                    backupVersion = null;
                    serviceApplicationVersion = null;
                }

                license = GetLicenseInformation();
            }
            else if (isBackupInstalled)
            {
                backupVersion = ServerUtilities.GetBackupVersion(this);
                try
                {
                    serviceApplicationVersion = ServerUtilities.GetServiceApplicationVersion(this);
                }
                catch (FormatException)
                {
                    serviceApplicationVersion = new Version();
                }

                try
                {
                    license = GetLicenseInformation();
                }
                catch (FormatException)
                {
                    license = new License();
                    license.DateFirstUsed = DateTime.MinValue;
                    license.DateInstalled = DateTime.MinValue;
                    license.SerialNumber = string.Empty;
                    license.Type = ZalriLio.SQLBackup.Engine.LicenseType.Expired;
                }
            }
            else
            {
                backupVersion = null;
                serviceApplicationVersion = null;
            }

            BackupInstallationInformation result = new BackupInstallationInformation(isBackupInstalled,
                                                                                     isBackupFullyInstalled,
                                                                                     backupVersion,
                                                                                     serviceApplicationVersion, license);
            BackupInstallationInformation = result;
        }

        /// <summary>
        /// Gets the version information for this server.
        /// If succesful this method will set the Version and EngineEdition properties
        /// </summary>
        private void GetVersionInformation()
        {
            Version = ServerUtilities.GetVersion(this);
            EngineEdition = ServerUtilities.GetEngineEdition(this);
        }

        /// <summary>
        /// Get the server settings. This is becuase we are no longer using ODBC, the SqlConnection needs to be recreated every time
        /// </summary>
        private void RefreshSettings()
        {
            m_serverSettings = ServerUtilities.GetSettings(this);
        }

        /// <summary>
        /// Asynchronously refreshes the information about the server
        /// This is ususaly called on a new background thread, but for the sake of consistant tasks, it is asyn
        /// </summary>
        public void BeginRefreshServerInformation()
        {
            ITask task = TaskManager.DefaultTaskManager.CreateTask(string.Format("{0}: Refresh connection", Name));
            task.Values["Server"] = this;
            task.IsPassive = true;
            task.IsForeground = false;
            task.AddStep("Refreshing information", step =>
                                                       {
                                                           // The server is taken from the task values rather
                                                           // than captured, so the step refreshes the server
                                                           // stored with the task.
                                                           Server thisServer = step.Task.Values["Server"] as Server;
                                                           thisServer.RefreshServerInformation();
                                                       });
            TaskManager.DefaultTaskManager.ExecuteTaskAsync(task);
        }

        private void SetConnectionState(ConnectionStates state, ConnectionErrorCode errorCode, string errorText)
        {
            ConnectionState = new ConnectionState(state, errorCode, errorText);

            // A login failure clears the session confirmation, so BeginOpenConnection and
            // OpenConnection stop retrying with the same credentials.
            if (errorCode == ConnectionErrorCode.LoginFailed)
            {
                ConnectionInformation.AuthenticationConfirmedThisSession = false;
            }
        }

        private void SetConnectionState(ConnectionStates state, ConnectionErrorCode errorCode)
        {
            SetConnectionState(state, errorCode, string.Empty);
        }

        private void SetConnectionState(ConnectionStates state)
        {
            SetConnectionState(state, ConnectionErrorCode.None, string.Empty);
        }

        /// <summary>
        /// Interprets an exception to change the state string based on the type of exception
        /// </summary>
        /// <param name="exception">The exception to intepret</param>
        internal void HandleException(Exception exception)
        {
            if (exception is SqlException)
            {
                HandleSqlException(exception as SqlException);
            }
            else if (exception is SQLBackupEngineException)
            {
                HandleSQLBackupEngineException(exception as SQLBackupEngineException);
            }
            else
            {
                // For unknown exception types the full ToString, including the stack trace,
                // becomes the state text. Engine exceptions use only Message.
                SetConnectionState(ConnectionStates.Error, ConnectionErrorCode.Unknown,
                                   (exception != null) ? exception.ToString() : string.Empty);
            }
        }

        private void HandleSQLBackupEngineException(SQLBackupEngineException exception)
        {
            // Missing sysadmin membership is reported as LoginFailed, which also clears the
            // session confirmation.
            if (exception is SQLBackupRequireSysAdminException)
            {
                SetConnectionState(ConnectionStates.Error, ConnectionErrorCode.LoginFailed, exception.Message);
            }
            else
            {
                SetConnectionState(ConnectionStates.Error, ConnectionErrorCode.Unknown,
                                   (exception != null) ? exception.Message : string.Empty);
            }
        }


        internal void HandleSqlException(SqlException sqlex)
        {
            //Check for a login fail SQL Server error
            //Do this without specifically naming the error, as these errors may change in future & sqlDotNetVersions ie no hard coding
            foreach (SqlErrorNumber.LoginFailed error in Enum.GetValues(typeof (SqlErrorNumber.LoginFailed)))
            {
                if (sqlex.Number == (int) error)
                {
                    SetConnectionState(ConnectionStates.Error, ConnectionErrorCode.LoginFailed, sqlex.Message);
                    return;
                }
            }

            SetConnectionState(ConnectionStates.Error, ConnectionErrorCode.Unknown, sqlex.Message);
        }


        /// <summary>
        /// Saves the key/value pair to the server.
        /// If inBatchUpdate is true, the server will not reload the settings. Call RefreshSettings in this case.
        /// </summary>
        /// <param name="key">Setting key</param>
        /// <param name="value">Setting Value</param>
        private void SaveSetting(string key, string value)
        {
            try
            {
                ServerUtilities.SetSetting(this, key, value);
                // Outside a batch, every save reloads all settings from the server, so the getters
                // reflect the stored value. Failures are rethrown after the state has been
                // updated.
                if (!m_inBatchUpdate)
                {
                    RefreshSettings();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Saves the key/value pair to the server.
        /// If inBatchUpdate is true, the server will not reload the settings. Call RefreshSettings in this case.
        /// </summary>
        /// <param name="key">Setting key</param>
        /// <param name="value">Setting Value</param>
        private void SaveSetting(string key, int value)
        {
            try
            {
                ServerUtilities.SetSetting(this, key, value);
                if (!m_inBatchUpdate)
                {
                    RefreshSettings();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Saves the server instance.
        /// </summary>
        public override void SaveXml(XmlPersistTarget target)
        {
            target["Type"] = "Server";
            target["Name"] = m_connectionInformation.ServerName;

            target.SaveChild(m_connectionInformation);
            target.SaveChild(m_serverList);
        }

        /// <summary>
        /// Loads the server instance.
        /// </summary>
        public override void LoadXml(XmlPersistSource source)
        {
            foreach (XmlPersistSource thisSource in source)
            {
                if (thisSource["Type"] == "ServerList")
                {
                    m_serverList.LoadXml(thisSource);
                }
                else
                {
                    // Each child that is not a server list replaces the connection information
                    // before loading into it. The server identity is then looked up by the loaded
                    // server name.
                    ConnectionInformation = new ConnectionInformation(string.Empty);
                    m_connectionInformation.LoadXml(thisSource);
                }
            }
            // try to load server identity
            bool transientIdentity;
            Identity = DataManager.GetServerIdentity(m_connectionInformation.ServerName, out transientIdentity);
        }

        private readonly ServerList m_serverList = new ServerList();
        private string m_ProcessorTypeName = "Unknown";


        private readonly object m_syncroot = new object();
        private readonly object m_connectionLockObject = new object();
        private DateTime m_LatestRetrivedTimeSoFar = DateTime.MinValue;
        private static object m_databaseExSerializationObject = new object();

        #region Database information

        /// <summary>
        /// Reads the names of the databases on the server
        /// </summary>
        private IEnumerable GetDatabases()
        {
            List<SQLDatabaseDescription> databases = new List<SQLDatabaseDescription>();
            // For a fake server, the database list is read from a table in the named database. The
            // name is bracketed by QuoteIdentifier.
            string commandText = ConnectionInformation.IsFakeServer
                ? string.Format("SELECT DatabaseName FROM {0}..FakeDatabases",
                                QuoteIdentifier(ConnectionInformation.RealDatabaseName))
                : "SELECT name FROM dbo.sysdatabases ORDER BY name";

            using (SqlConnection connection = GetConnection())
            {
                SqlCommand command = new SqlCommand(commandText, connection);
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Every database is given the same status value, and the real status is
                        // not read here.
                        databases.Add(new SQLDatabaseDescription(reader.GetString(0), (SQLDatabaseStatus)64));
                    }
                }
            }

            return databases;
        }

        private static string QuoteIdentifier(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name ?? string.Empty;
            }

            // Each "]" is doubled inside the brackets. For example, a]b becomes [a]]b]. An empty
            // or null name is returned as empty, without brackets.
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Reloads the list of databases, leaving out tempdb and snapshots
        /// </summary>
        public void RefreshDatabases()
        {
            List<Database> databases = new List<Database>();
            m_databasePropertyCache = new DatabasePropertyCache(this);

            List<string> snapshots = null;
            if (Version.Major >= 9)
            {
                snapshots = ServerUtilities.GetSnapshotDatabases(this);
            }

            List<string> distributors = ServerUtilities.GetDistributionDatabases(this);

            foreach (SQLDatabaseDescription description in GetDatabases())
            {
                // tempdb is always left out of the database list, and this comparison is
                // case-sensitive.
                if (description.DatabaseName == "tempdb")
                {
                    continue;
                }

                // Snapshots are only read from version 9, so the snapshot list is null before
                // that. The Version.Major < 9 test must come first so that Contains is never
                // called on null.
                if (Version.Major < 9 || !snapshots.Contains(description.DatabaseName))
                {
                    if (distributors.Contains(description.DatabaseName))
                    {
                        description.IsDistributor = true;
                    }

                    Database database = new Database(description.DatabaseName, this, description.Status,
                                                     description.IsDistributor);
                    databases.Add(database);
                }
            }

            Databases = databases;
        }

        /// <summary>
        /// Finds a database by name, honouring the server's case sensitivity
        /// </summary>
        public Database GetDatabaseByName(string name)
        {
            if (Databases == null)
            {
                return null;
            }

            // When the server is not case-sensitive, both names are lower-cased with the invariant
            // culture before comparing. When it is, the match is exact.
            if (!IsCaseSensitive)
            {
                name = name.ToLowerInvariant();
            }

            foreach (Database db in Databases)
            {
                string dbName = db.Name;
                if (!IsCaseSensitive)
                {
                    dbName = dbName.ToLowerInvariant();
                }

                if (name == dbName)
                {
                    return db;
                }
            }

            return null;
        }

        public int CompareDatabaseNames(string x, string y)
        {
            if (IsCaseSensitive)
            {
                return StringComparer.InvariantCulture.Compare(x, y);
            }

            return StringComparer.InvariantCultureIgnoreCase.Compare(x, y);
        }

        #endregion
    }
}
