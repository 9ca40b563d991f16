using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using ZalriLio.SQLBackup.Engine.CommandLocation;
using ZalriLio.SQLBackup.Engine.Commands;

namespace ZalriLio.SQLBackup.Engine.Jobs
{
    /// <summary>
    /// A SQLBackup Server Task's steps
    /// </summary>
    public class JobStep
    {
        #region fields

        /// <summary>
        /// The server is a reference to the Server object that
        /// contains this JobStep. A Job Step must specify where the command
        /// is executed.
        /// </summary>
        private readonly Server m_server;

        /// <summary>
        /// The job is the parent Job to which this
        /// JobStep belongs.
        /// </summary>
        private readonly Job m_job;

        /// <summary>
        /// This identifies the particular step within the server job to which this JobStep refers.
        /// </summary>
        private readonly int m_stepId;

        /// <summary>
        /// A friendly name for this job step.
        /// </summary>
        private string m_stepName;

        /// <summary>
        /// The subsystem represents the type of job step. The CmdExec subsystem
        /// represents a native command line or SQLBackup command.
        /// </summary>
        private string m_subsystem;

        /// <summary>
        /// The script to execute. For the CmdExec subsystem, this will be
        /// the native command, or the external program name.
        /// </summary>
        private string m_script;
        
        /// <summary>
        /// Flags for this step.
        /// </summary>
        private int m_flags;
        
        /// <summary>
        /// The expected success exit code for the step
        /// </summary>
        private int m_commandExecutionSuccessCode;
        
        /// <summary>
        /// What to do if the step completes successfully.
        /// </summary>
        private JobStepAction m_onSuccessAction;
        
        /// <summary>
        /// If OnSuccessAction is GoTo step, then this is the stepId to jump to.
        /// </summary>
        private int m_onSuccessStepId;
        
        /// <summary>
        /// What do to if the step fails.
        /// </summary>
        private JobStepAction m_onFailAction;
        
        /// <summary>
        /// If OnFailAction is GoToStep, then this is the stepif to jump to.
        /// </summary>
        private int m_onFailStepID;
        
        /// <summary>
        /// The database to be used by the Transact-SQL step. This is
        /// ignored for all other subsystem types.
        /// </summary>
        private string m_databaseName;

        /// <summary>
        /// If supplied, the user that should be impersonated while the
        /// step is executed. This is ignored for all other subsystem types.
        /// </summary>
        private string m_databaseUserName;
        
        /// <summary>
        /// The number of times that the step should be retried.
        /// </summary>
        private int m_retryAttempts;
        
        /// <summary>
        /// The interval (in minutes) to wait before retrying this step.
        /// </summary>
        private int m_retryInterval;
        
        /// <summary>
        /// The suggested OS thread priority at which to run a CmdExec step.
        /// </summary>
        private int m_osRunPriority;
        
        /// <summary>
        /// An optional output file to place any textual output from this
        /// step into.
        /// </summary>
        private string m_outputFileName;
        
        /// <summary>
        /// The outcome from the last time that this step was run.
        /// </summary>
        private JobStepOutcome m_lastRunOutcome;
        
        /// <summary>
        /// The time (in seconds) in which the last run of this step
        /// took to complete.
        /// </summary>
        private int m_lastRunDuration;
        
        /// <summary>
        /// The number of times that the step was retried in the last
        /// run of this step.
        /// </summary>
        private int m_lastRunRetries;
        
        /// <summary>
        /// The time and date which the step was last run.
        /// </summary>
        private DateTime m_lastRunDate;

        /// <summary>
        /// True if we are editing the step.
        /// </summary>
        private bool m_editing;

        /// <summary>
        /// When we are editing we don't apply changes as we go.
        /// These changes are stored in a "cache" until the step is committed.
        /// </summary>
        private readonly Hashtable m_editedItems;

        #endregion

        /// <summary>
        /// This property specifies that the StepID is held
        /// in the dictionary of changed job steps.
        /// </summary>
        public static readonly string JobStepStepIdProperty = "StepID";

        /// <summary>
        /// This property specifies that the StepName is held
        /// in the dictionary of changed job steps.
        /// </summary>
        public static readonly string JobStepStepNameProperty = "StepName";

        /// <summary>
        /// This property specifies that the SubSystem is held
        /// in the dictionary of changed job steps.
        /// </summary>
        public static readonly string JobStepSubSystemProperty = "Subsystem";

        /// <summary>
        /// This property specifies that the Script is held
        /// in the dictionary of changed job steps.
        /// </summary>
        public static readonly string JobStepScriptProperty = "Script";

        /// <summary>
        /// This property specifies that the Flags are held
        /// in the dictionary of changed job steps.
        /// </summary>
        public static readonly string JobStepFlagsProperty = "Flags";

        /// <summary>
        /// This property specifies that the CmdExecSuccessCode is held
        /// in the dictionary of changed job steps.
        /// </summary>
        public static readonly string JobStepCommandExecutionSuccessCode = "CmdExecSuccessCode";

        /// <summary>
        /// This property specifies that the OnSuccessAction is held
        /// in the dictionary of changed job steps.
        /// </summary>
        public static readonly string JobStepOnSuccessActionProperty = "OnSuccessAction";

        /// <summary>
        /// This property specifies that the OnSuccessStepId is held
        /// in the dictionary of changed job steps.
        /// </summary>
        public static readonly string JobStepOnSuccessIdProperty = "OnSuccessStepId";

        /// <summary>
        /// This property specifies that the OnFailAction is held
        /// in the dictionary of changed job steps.
        /// </summary>
        public static readonly string JobStepOnFailActionProperty = "OnFailAction";

        /// <summary>
        /// This property specifies that the OnFailId is held
        /// in the dictionary of changed job steps.
        /// </summary>
        public static readonly string JobStepOnFailStepIdProperty = "OnFailId";

        /// <summary>
        /// This property specifies that the DatabaseName is held
        /// in the dictionary of changed job steps.
        /// </summary>
        public static readonly string JobStepDatabaseNameProperty = "DatabaseName";

        /// <summary>
        /// This property specifies that the DatabaseUserName is held
        /// in the dictionary of changed job steps.
        /// </summary>
        public static readonly string JobStepDatabaseUserNameProperty = "DatabaseUserName";

        /// <summary>
        /// This property specifies that the RetryAttempts is held
        /// in the dictionary of changed job steps.
        /// </summary>
        public static readonly string JobStepRetryAttemptsProperty = "RetryAttempts";

        /// <summary>
        /// This property specifies that the RetryIntervals is held
        /// in the dictionary of changed job steps.
        /// </summary>
        public static readonly string JobStepRetryIntervalsProperty = "RetryIntervals";

        /// <summary>
        /// This property specifies that the OsRunPriority is held
        /// in the dictionary of changed job steps.
        /// </summary>
        public static readonly string JobStepOsRunPriorityProperty = "OsRunPriority";

        /// <summary>
        /// This property specifies that the OutputFilename is held
        /// in the dictionary of changed job steps.
        /// </summary>
        public static readonly string JobStepOutputFilenameProperty = "OutputFilename";

        /// <summary>
        ///   Creates a new Job Step with default settings.
        /// </summary>
        public JobStep()
        {
            // A step built this way starts in edit mode, so its properties can be set at once;
            // calling BeginEdit again on it throws until the edit is ended or cancelled.
            m_editedItems = new Hashtable();
            // m_server stays null here, so IsNew is true and EndEdit will refuse to commit this
            // step.
            BeginEdit();
        }

        /// <summary>
        /// This constructor creates a new Job Step object from the data reader.
        /// </summary>
        /// <param name="server" />
        /// <param name="job" />
        /// <param name="reader"></param>
        public JobStep(Server server, Job job, IDataRecord reader)
        {
            m_server = server;
            m_job = job;

            // The edit cache exists from the start but stays unused until BeginEdit; loaded values
            // go straight into the fields.
            m_editedItems = new Hashtable();

            //
            //  Not editable, as they're not populated by the loading function
            m_stepId = reader.GetInt32(ColumnOrdinals.sp_help_jobstep.step_id);
            // Loading runs outside the edit cache, so the fields hold the server's values and
            // getters return them whenever no edit is pending.
            LoadStepInfo(reader);
        }

        /// <summary>
        /// Used to clone job steps.
        /// </summary>
        /// <param name="jobStep"></param>
        internal JobStep(JobStep jobStep)
        {
            // The clone copies every field so a subclass built from it reports the same settings
            // and last-run results as the step it replaces.
            m_server = jobStep.m_server;
            m_job = jobStep.m_job;
            m_stepId = jobStep.m_stepId;
            m_stepName = jobStep.m_stepName;
            m_subsystem = jobStep.m_subsystem;
            m_script = jobStep.m_script;
            m_flags = jobStep.m_flags;
            m_commandExecutionSuccessCode = jobStep.m_commandExecutionSuccessCode;
            m_onSuccessAction = jobStep.m_onSuccessAction;
            m_onSuccessStepId = jobStep.m_onSuccessStepId;
            m_onFailAction = jobStep.m_onFailAction;
            m_onFailStepID = jobStep.m_onFailStepID;
            m_databaseName = jobStep.m_databaseName;
            m_databaseUserName = jobStep.m_databaseUserName;
            m_retryAttempts = jobStep.m_retryAttempts;
            m_retryInterval = jobStep.m_retryInterval;
            m_osRunPriority = jobStep.m_osRunPriority;
            m_outputFileName = jobStep.m_outputFileName;
            m_lastRunOutcome = jobStep.m_lastRunOutcome;
            m_lastRunDuration = jobStep.m_lastRunDuration;
            m_lastRunRetries = jobStep.m_lastRunRetries;
            m_lastRunDate = jobStep.m_lastRunDate;

            // The edit state carries over with the step.
            m_editing = jobStep.m_editing;
            // The edit cache is shared, not copied, so pending edits made through either object
            // are seen by both and cleared together.
            m_editedItems = jobStep.m_editedItems;
        }

        /// <summary>
        /// The Server that this Job Step relates to.
        /// </summary>
        public Server Server
        {
            get { return m_server; }
        }
         
        /// <summary>
        /// The Job that this Job Step relates to.
        /// </summary>
        public Job Job
        {
            get { return m_job; }
        }

        /// <summary>
        /// The last run outcome of this job step.
        /// </summary>
        public JobStepOutcome LastRunOutcome
        {
            get { return m_lastRunOutcome; }
        }

        /// <summary>
        /// The duration of the last run of this job. This is in seconds.
        /// </summary>
        public int LastRunDuration
        {
            get { return m_lastRunDuration; }
        }

        /// <summary>
        /// The number of retries made on the job step. This statistic is provided
        /// by the agent and may be inaccurate.
        /// </summary>
        public int LastRunRetries
        {
            get { return m_lastRunRetries; }
        }

        /// <summary>
        /// The date and time of the last run.
        /// </summary>
        public DateTime LastRunDate
        {
            get { return m_lastRunDate; }
        }

        #region Properties

        /// <summary>
        /// The step id of the job step. (StepId.)
        /// Step ID column
        /// Allows duplicates? False
        /// Allow Nulls? False
        /// Data type: int
        /// Description: The identification number for the step.
        /// </summary>
        public int StepId
        {
            get
            {
                // Every property locks the step itself, so a getter never sees the cache
                // half-updated by a setter or by EndEdit.
                lock (this)
                {
                    // While editing, a value set in the cache wins over the loaded one; keys never
                    // set fall back to the field, so a partial edit still reads the whole step.
                    if (m_editing && m_editedItems.ContainsKey(JobStepStepIdProperty))
                    {
                        // The cast assumes only the StepId setter wrote this key, so the boxed
                        // value is always an int.
                        return (int) m_editedItems[JobStepStepIdProperty];
                    }

                    return m_stepId;
                }
            }
            set
            {
                lock (this)
                {
                    // Setting any property outside an edit throws, so callers must call BeginEdit
                    // first.
                    CheckEditable();
                    // The value is only cached; the field keeps the loaded id until the server is
                    // updated and the step refreshed.
                    m_editedItems[JobStepStepIdProperty] = value;
                }
            }
        }

        /// <summary>
        /// The name of the job step
        /// Step Name column
        /// Allows duplicates? False
        /// Allow Nulls? False
        /// Data type: sysname
        /// Description: The name of the step.
        /// </summary>
        public string StepName
        {
            get
            {
                lock (this)
                {
                    if (m_editing && m_editedItems.ContainsKey(JobStepStepNameProperty))
                    {
                        // A cached null comes back as null here, not as the loaded name.
                        return m_editedItems[JobStepStepNameProperty] as string;
                    }

                    return m_stepName;
                }
            }
            set
            {
                lock (this)
                {
                    CheckEditable();
                    m_editedItems[JobStepStepNameProperty] = value;
                }
            }
        }

        /// <summary>
        /// The job step's sub system.
        /// Subsystem column
        /// Allows duplicates? False
        /// Allow Nulls? False
        /// Data type: nvarchar(40)
        /// Description: The subsystem used to execute the command.
        /// </summary>
        public string Subsystem
        {
            get
            {
                lock (this)
                {
                    if (m_editing && m_editedItems.ContainsKey(JobStepSubSystemProperty))
                    {
                        return m_editedItems[JobStepSubSystemProperty] as string;
                    }

                    return m_subsystem;
                }
            }
            set
            {
                lock (this)
                {
                    CheckEditable();
                    m_editedItems[JobStepSubSystemProperty] = value;
                }
            }
        }

        /// <summary>
        /// The job step's script.
        /// Command column
        /// Allows duplicates? False
        /// Allow Nulls? False
        /// Data type: ntext
        /// Description: The code to be executed by the particular subsystem
        /// </summary>
        public string Script
        {
            get
            {
                lock (this)
                {
                    if (m_editing && m_editedItems.ContainsKey(JobStepScriptProperty))
                    {
                        return m_editedItems[JobStepScriptProperty] as string;
                    }

                    return m_script;
                }
            }
            set
            {
                lock (this)
                {
                    CheckEditable();
                    m_editedItems[JobStepScriptProperty] = value;
                }
            }
        }

        /// <summary>
        /// The job step's flags.
        /// Flags column
        /// Allows duplicates? False
        /// Allow Nulls? False
        /// Data type: int
        /// Description: Options to control step execution
        /// </summary>
        public int Flags
        {
            get
            {
                lock (this)
                {
                    if (m_editing && m_editedItems.ContainsKey(JobStepFlagsProperty))
                    {
                        return (int) m_editedItems[JobStepFlagsProperty];
                    }

                    return m_flags;
                }
            }
            set
            {
                lock (this)
                {
                    CheckEditable();
                    m_editedItems[JobStepFlagsProperty] = value;
                }
            }
        }

        /// <summary>
        /// The success code to wait for a job step to run until successful.
        /// Cmdexec_Success_Code column
        /// Allows duplicates? False
        /// Allow Nulls? False
        /// Data type: int
        /// Description: Success code for a CmdExec subsystem command.
        /// </summary>
        public int CommandExecutionSuccessCode
        {
            get
            {
                lock (this)
                {
                    if (m_editing && m_editedItems.ContainsKey(JobStepCommandExecutionSuccessCode))
                    {
                        return (int) m_editedItems[JobStepCommandExecutionSuccessCode];
                    }

                    return m_commandExecutionSuccessCode;
                }
            }
            set
            {
                lock (this)
                {
                    CheckEditable();
                    m_editedItems[JobStepCommandExecutionSuccessCode] = value;
                }
            }
        }

        /// <summary>
        /// The action to undertake when the job step has successfully completed.
        /// 
        /// On_Success_Action column
        /// Allows duplicates? False
        /// Allow Nulls? False
        /// Data type: tinyint
        /// Description: The action to perform after execution of the step has completed if the relevant exit criteria was met.
        /// </summary>
        public JobStepAction OnSuccessAction
        {
            get
            {
                lock (this)
                {
                    if (m_editing && m_editedItems.ContainsKey(JobStepOnSuccessActionProperty))
                    {
                        return (JobStepAction) m_editedItems[JobStepOnSuccessActionProperty];
                    }

                    return m_onSuccessAction;
                }
            }
            set
            {
                lock (this)
                {
                    CheckEditable();
                    m_editedItems[JobStepOnSuccessActionProperty] = value;
                }
            }
        }

        /// <summary>
        /// The step to jump to in the event that this step has completed
        /// successfully, and OnSuccessAction is set to JobStepAction.GoToStep
        /// 
        /// On_Success_Step_id column
        /// Allows duplicates? False
        /// Allow Nulls? False
        /// Data type: int
        /// Description: The Id of the step to execute if On_Success_Action has a value of 3: "Go to step On_Success_Step_Id".
        /// </summary>
        public int OnSuccessStepId
        {
            get
            {
                lock (this)
                {
                    if (m_editing && m_editedItems.ContainsKey(JobStepOnSuccessIdProperty))
                    {
                        return (int) m_editedItems[JobStepOnSuccessIdProperty];
                    }

                    return m_onSuccessStepId;
                }
            }
            set
            {
                lock (this)
                {
                    CheckEditable();
                    m_editedItems[JobStepOnSuccessIdProperty] = value;
                }
            }
        }

        /// <summary>
        /// The action to take should this step have failed.
        /// On_Fail_Action column
        /// Allows duplicates? False
        /// Allow Nulls? False
        /// Data type: tinyint
        /// Description: The action to perform after execution of the step has completed if the step failed.
        /// </summary>
        public JobStepAction OnFailAction
        {
            get
            {
                lock (this)
                {
                    if (m_editing && m_editedItems.ContainsKey(JobStepOnFailActionProperty))
                    {
                        return (JobStepAction) m_editedItems[JobStepOnFailActionProperty];
                    }

                    return m_onFailAction;
                }
            }
            set
            {
                lock (this)
                {
                    CheckEditable();
                    m_editedItems[JobStepOnFailActionProperty] = value;
                }
            }
        }

        /// <summary>
        /// The failure step Id to jump to in the event of this step failing and
        /// OnFailAction is set to JobStepAction.GoToStep
        /// </summary>
        public int OnFailStepID
        {
            get
            {
                lock (this)
                {
                    if (m_editing && m_editedItems.ContainsKey(JobStepOnFailStepIdProperty))
                    {
                        return (int) m_editedItems[JobStepOnFailStepIdProperty];
                    }

                    return m_onFailStepID;
                }
            }
            set
            {
                lock (this)
                {
                    CheckEditable();
                    m_editedItems[JobStepOnFailStepIdProperty] = value;
                }
            }
        }

        /// <summary>
        /// If the subsystem is Transact SQL, this is the database name in which
        /// the step will execute.
        /// Database_Name column
        /// Allows duplicates? True
        /// Allow Nulls? False
        /// Data type: sysname
        /// Description: The name of the database in which the command is to be executed (TSQL subsystem only)
        /// </summary>
        public string DatabaseName
        {
            get
            {
                lock (this)
                {
                    if (m_editing && m_editedItems.ContainsKey(JobStepDatabaseNameProperty))
                    {
                        return m_editedItems[JobStepDatabaseNameProperty] as string;
                    }

                    return m_databaseName;
                }
            }
            set
            {
                lock (this)
                {
                    CheckEditable();
                    m_editedItems[JobStepDatabaseNameProperty] = value;
                }
            }
        }

        /// <summary>
        /// If the subsystem is Transact SQL, this is the database user name under which
        /// the step will execute.
        /// Database_User_Name column
        /// Allows duplicates? False
        /// Allow Nulls? False
        /// Data type: sysname
        /// Description: The name of the database user in which the command is to be executed (TSQL subsystem only)
        /// </summary>
        public string DatabaseUserName
        {
            get
            {
                lock (this)
                {
                    if (m_editing && m_editedItems.ContainsKey(JobStepDatabaseUserNameProperty))
                    {
                        return m_editedItems[JobStepDatabaseUserNameProperty] as string;
                    }

                    return m_databaseUserName;
                }
            }
            set
            {
                lock (this)
                {
                    CheckEditable();
                    m_editedItems[JobStepDatabaseUserNameProperty] = value;
                }
            }
        }

        /// <summary>
        /// The number of retry attempts to undertake, should this job step fail.
        /// Retry_Attempts column
        /// Allows duplicates? False
        /// Allow Nulls? False
        /// Data type: int
        /// Description: The number of times to retry execution of the step.
        /// </summary>
        public int RetryAttempts
        {
            get
            {
                lock (this)
                {
                    if (m_editing && m_editedItems.ContainsKey(JobStepRetryAttemptsProperty))
                    {
                        return (int)m_editedItems[JobStepRetryAttemptsProperty];
                    }

                    return m_retryAttempts;
                }
            }
            set
            {
                lock (this)
                {
                    CheckEditable();
                    m_editedItems[JobStepRetryAttemptsProperty] = value;
                }
            }
        }

        /// <summary>
        /// The number of minutes to wait between subsequent retries.
        /// Retry_Interval column
        /// Allows duplicates? False
        /// Allow Nulls? False
        /// Data type: int
        /// Description: The number of minutes between retry attempts.
        /// </summary>
        public int RetryInterval
        {
            get
            {
                lock (this)
                {
                    if (m_editing && m_editedItems.ContainsKey(JobStepRetryIntervalsProperty))
                    {
                        return (int)m_editedItems[JobStepRetryIntervalsProperty];
                    }

                    return m_retryInterval;
                }
            }
            set
            {
                lock (this)
                {
                    CheckEditable();
                    m_editedItems[JobStepRetryIntervalsProperty] = value;
                }
            }
        }

        /// <summary>
        /// The suggested OS run priority that this job step should undertake.
        /// OS_Run_Priority column
        /// Allows duplicates? False
        /// Allow Nulls? False
        /// Data type: int
        /// Description: The run priority under which this job step should execute within the operating system. (CmdExec subsystem only)
        /// </summary>
        public int OsRunPriority
        {
            get
            {
                lock (this)
                {
                    if (m_editing && m_editedItems.ContainsKey(JobStepOsRunPriorityProperty))
                    {
                        return (int)m_editedItems[JobStepOsRunPriorityProperty];
                    }

                    return m_osRunPriority;
                }
            }
            set
            {
                lock (this)
                {
                    CheckEditable();
                    m_editedItems[JobStepOsRunPriorityProperty] = value;
                }
            }
        }

        /// <summary>
        /// A filename in which to log any output from this job step.
        /// Output_File_Name column
        /// Allows duplicates? False
        /// Allow Nulls? False
        /// Data type: nvarchar(200)
        /// Description: An optional output file to save the output from the job step to.
        /// </summary>
        public string OutputFileName
        {
            get
            {
                lock (this)
                {
                    if (m_editing && m_editedItems.ContainsKey(JobStepOutputFilenameProperty))
                    {
                        return m_editedItems[JobStepOutputFilenameProperty] as string;
                    }

                    return m_outputFileName;
                }
            }
            set
            {
                lock (this)
                {
                    CheckEditable();
                    m_editedItems[JobStepOutputFilenameProperty] = value;
                }
            }
        }

        #endregion

        #region Server methods

        /// <summary>
        /// Begins the edit on this Job Step.
        /// </summary>
        public void BeginEdit()
        {
            lock (this)
            {
                // Editing does not nest: a second BeginEdit before EndEdit or CancelEdit throws.
                if (m_editing)
                {
                    throw new SQLBackupInvalidStateException(ErrorText.PleaseCallBeginEdit);
                }
                m_editing = true;
            }
        }

        /// <summary>
        /// Finishes editing.
        /// </summary>
        public void EndEdit()
        {
            // The finally block always clears the cache and leaves edit mode, even when the step
            // is new or the server update throws, so failed edits are lost rather than retried.
            try
            {
                lock (this)
                {
                    if (!m_editing)
                    {
                        throw new SQLBackupInvalidStateException(ErrorText.PleaseCallBeginEdit);
                    }

                    // A step with no server cannot be committed, so a new step's edits are
                    // discarded by the finally block below.
                    if (IsNew)
                    {
                        throw new InvalidOperationException(ErrorText.EndEditOnNewJobStep);
                    }

                    // The server receives only the changed keys; untouched properties are not
                    // sent.
                    Server.UpdateJobStep(this, m_editedItems);
                    // The refresh must follow the update so the fields reflect what the server
                    // stored, because the cache is cleared right after.
                    Job.RefreshJobStepInformation(this);
                }
            }
            finally
            {
                m_editedItems.Clear();
                m_editing = false;
            }
        }

        /// <summary>
        /// True if the Job Step is new and not yet committed to the server.
        /// </summary>
        public bool IsNew
        {
            // Only the data-reader and clone constructors set a server, so a step is new exactly
            // when built by the default constructor or cloned from one.
            get { return (null == m_server); }
        }

        /// <summary>
        /// Cancels the edit and forgets any changes.
        /// </summary>
        public void CancelEdit()
        {
            lock (this)
            {
                if (!m_editing)
                {
                    throw new SQLBackupInvalidStateException(ErrorText.PleaseCallBeginEdit);
                }
                // Cancelling drops all cached values; the loaded fields were never changed, so
                // nothing else needs undoing.
                m_editedItems.Clear();
                m_editing = false;
            }
        }

        /// <summary>
        /// Sets the step.
        /// </summary>
        /// <param name="reader">The reader.</param>
        internal void LoadStepInfo(IDataRecord reader)
        {
            // Null name, subsystem and command become empty strings so callers can use them
            // without null checks.
            if (!reader.IsDBNull(ColumnOrdinals.sp_help_jobstep.step_name))
            {
                m_stepName = reader.GetString(ColumnOrdinals.sp_help_jobstep.step_name);
            }
            else
            {
                m_stepName = string.Empty;
            }

            if (!reader.IsDBNull(ColumnOrdinals.sp_help_jobstep.subsystem))
            {
                m_subsystem = reader.GetString(ColumnOrdinals.sp_help_jobstep.subsystem);
            }
            else
            {
                m_subsystem = string.Empty;
            }

            if (!reader.IsDBNull(ColumnOrdinals.sp_help_jobstep.command))
            {
                m_script = reader.GetString(ColumnOrdinals.sp_help_jobstep.command);
            }
            else
            {
                m_script = string.Empty;
            }
            // Flags
            m_flags = reader.GetInt32(ColumnOrdinals.sp_help_jobstep.flags);
            
            // These integer and byte columns are read without a null check, so a null in any of
            // them makes the reader throw.
            m_commandExecutionSuccessCode = reader.GetInt32(ColumnOrdinals.sp_help_jobstep.cmdexec_success_code);
            
            //On_Success_Action
            m_onSuccessAction = (JobStepAction)reader.GetByte(ColumnOrdinals.sp_help_jobstep.on_success_action);
            
            //On_Success_Step_Id
            m_onSuccessStepId = reader.GetInt32(ColumnOrdinals.sp_help_jobstep.on_success_step_id);
            
            //On_Fail_Action
            m_onFailAction = (JobStepAction)reader.GetByte(ColumnOrdinals.sp_help_jobstep.on_fail_action);
            
            //On_Fail_Step_Id
            m_onFailStepID = reader.GetInt32(ColumnOrdinals.sp_help_jobstep.on_fail_step_id);
            
            //Database_Name
            if (!reader.IsDBNull(ColumnOrdinals.sp_help_jobstep.database_name))
            {
                // When the column is null the field keeps its previous value rather than being
                // reset, so a reload over an existing step leaves the old name in place.
                m_databaseName = reader.GetString(ColumnOrdinals.sp_help_jobstep.database_name);
            }
            
            //Database_User_Name
            if (!reader.IsDBNull(ColumnOrdinals.sp_help_jobstep.database_user_name))
            {
                m_databaseUserName = reader.GetString(ColumnOrdinals.sp_help_jobstep.database_user_name);
            }

            //Retry_Attempts
            m_retryAttempts = reader.GetInt32(ColumnOrdinals.sp_help_jobstep.retry_attempts);

            //Retry_Interval
            m_retryInterval = reader.GetInt32(ColumnOrdinals.sp_help_jobstep.retry_interval);

            //Os_Run_Priority
            m_osRunPriority = reader.GetInt32(ColumnOrdinals.sp_help_jobstep.os_run_priority);

            //Output_File_Name
            if (!reader.IsDBNull(ColumnOrdinals.sp_help_jobstep.output_file_name))
            {
                m_outputFileName = reader.GetString(ColumnOrdinals.sp_help_jobstep.output_file_name);
            }
            
            //Last_Run_OutCome
            if (!reader.IsDBNull(ColumnOrdinals.sp_help_jobstep.last_run_outcome))
            {
                m_lastRunOutcome = (JobStepOutcome)reader.GetInt32(ColumnOrdinals.sp_help_jobstep.last_run_outcome);
            }
            
            //Last_Run_Duration
            int lastRunDuration = reader.GetInt32(ColumnOrdinals.sp_help_jobstep.last_run_duration); 
            // The raw duration is stored in the HHMMSS digit form and is turned into plain seconds
            // here.
            m_lastRunDuration = RunDurationToSeconds(lastRunDuration);
                               
            //Last_Run_Retries
            m_lastRunRetries = reader.GetInt32(ColumnOrdinals.sp_help_jobstep.last_run_retries);

            //Last_Run_Date and Last_Run_Time
            int date = reader.GetInt32(ColumnOrdinals.sp_help_jobstep.last_run_date);
            int time = reader.GetInt32(ColumnOrdinals.sp_help_jobstep.last_run_time);
            // The date and time columns come as two separate integers and are joined into one
            // value.
            m_lastRunDate = SQLMarshaller.MarshallToDateTime(date, time);
        }

        /// <summary>
        /// Makes a fairly basic check that we're editing
        /// </summary>
        private void CheckEditable()
        {
            lock (this)
            {
                if (!m_editing)
                {
                    throw new SQLBackupInvalidStateException(ErrorText.PleaseCallBeginEdit);
                }
            }
        }

        /// <summary>
        /// Converts a run duration from the raw SQL data into seconds
        /// </summary>
        /// <param name="lastRunDuration"></param>
        /// <returns></returns>
        private static int RunDurationToSeconds(int lastRunDuration)
        {
            //We don't expect a -1, but the documentation suggests
            //that SQLAgent will want to report a -1 if it is unsure
            if (lastRunDuration < 0)
            {
                // A negative duration, which the agent may report when unsure, is treated as zero
                // seconds.
                return 0;
            }

            if (lastRunDuration < 100)
            {
                // Below 100 the value is only seconds, so no splitting is needed.
                return lastRunDuration;
            }

            // The value is split by decimal digits: the last two are seconds, the two before are
            // minutes, and any left over are hours.
            string mixedBag = lastRunDuration.ToString();

            int seconds = 0;

            string hours = "0";
            string minutes = "0";

            // Example: 12345 gives "45" seconds, "23" minutes and "1" hour, so 45 + 23*60 + 1*3600
            // = 5025 seconds.
            string sss = mixedBag.Substring(Math.Max(0, mixedBag.Length - 2), 2);
            if (mixedBag.Length > 2)
            {
                // With three digits, such as 130, only one digit remains for minutes: "1" minute
                // and "30" seconds, which is 90 seconds.
                minutes = mixedBag.Substring(Math.Max(0, mixedBag.Length - 4), Math.Min(2, mixedBag.Length - 2));
            }

            if (mixedBag.Length > 4)
            {
                // Hours take every digit left, so durations over 99 hours still convert.
                hours = mixedBag.Substring(0, mixedBag.Length - 4);
            }

            seconds += ToInt(sss);
            seconds += ToInt(minutes)*60;

            // Very large hour counts can overflow this int sum without raising an error.
            seconds += ToInt(hours)*60*60;
            return seconds;
        }

        private static int ToInt(string text)
        {
            return ToInt(text, 0);
        }

        /// <summary>
        /// Null, non-numeric or out-of-range text yields the default instead of throwing, so one
        /// bad part of a duration counts as zero.
        /// </summary>
        private static int ToInt(string text, int defaultValue)
        {
            if (null == text)
            {
                return defaultValue;
            }
            try
            {
                return int.Parse(text);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
            catch (OverflowException)
            {
                return defaultValue;
            }
        }
        #endregion
    }
}
