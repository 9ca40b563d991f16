using ZalriLio.Shared.SQL.ExecutionBlock;
using System;
using System.Collections.Generic;
using System.Reflection;
using ZalriLio.DalbeBex.Engine.Deployment.SqlGenerators;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.ExtensionMethods;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators;
using IDeploymentScriptStatement = ZalriLio.DalbeBex.Engine.Deployment.IDeploymentScriptStatement;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Provides an API for generating deployment scripts with SQL Compare®.
    /// </summary>
    public class Work : IWork, ZalriLio.Legacy.ProgressTasks.ICancellable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Work"/> class.
        /// </summary>
        public Work()
        {
            m_SqlGenerationQueueBuilder = new SqlGenerationQueueBuilder();
            m_WorkState = WorkState.Initialized;
        }
        
        /// <summary>
        /// The fileNameGenerator argument is ignored here. This builds the same state as the
        /// parameterless constructor.
        /// </summary>
        public Work(IFileNameGenerator fileNameGenerator)
        {
            m_SqlGenerationQueueBuilder = new SqlGenerationQueueBuilder();
            m_WorkState = WorkState.Initialized;
        }

        /// <summary>
        /// Gets or sets the <see cref="BackupOptions"/> for all backups that might be taken during this object's deployment.
        /// </summary>
        /// <value>The <see cref="BackupOptions"/> for all backups that might be taken during this object's deployment.</value>
        public BackupOptions BackupOptions
        {
            // The builder keeps its own copy of the options, so a value set before
            // ProcessDifferences is carried into the queues it creates.
            get { return m_SqlGenerationQueueBuilder.BackupOptions; }
            set
            {
                m_SqlGenerationQueueBuilder.BackupOptions = value;
                // Once queues exist they have already copied the options, so they are updated as
                // well to keep both stages in step.
                if (m_SqlGenerationQueues != null)
                {
                    m_SqlGenerationQueues.BackupOptions = value;
                }
            }
        }

        #region Behavior


        /// <summary>
        /// Builds the deployment body from the differences, using the given options
        /// First ProcessDifferences() is called, and then GenerateSQL().
        /// </summary>
        /// <param name="differences">The differences to build the status page from</param>
        /// <param name="options">The options to use when building the body</param>
        /// <param name="runOnTwo">Set to use database 2 as source</param>
        public void BuildFromDifferences(Differences differences, Options options, bool runOnTwo)
        {
            BuildFromDifferences(differences, null, options, runOnTwo);
        }

        /// <summary>
        /// Builds the Folder Synchronization SQL from the differences, using the given options.
        /// </summary>
        /// <param name="differences">The differences to build the status page from</param>
        /// <param name="options">The options to use when building the body</param>
        /// <param name="runOnTwo">Set to use database 2 as source</param>
        /// <param name="dbInfo">The ScriptDatabaseInformation to used (i.e. from the scripts folder)</param>
        public void BuildFromDifferences(Differences differences, Options options, bool runOnTwo, ScriptDatabaseInformation dbInfo)
        {
            BuildFromDifferences(differences, null, options, runOnTwo, dbInfo, null);
        }

        /// <summary>
        /// Builds the deployment SQL from the differences, using the given options.
        /// First ProcessDifferences() is called, and then GenerateSql().
        /// 
        /// If onlyDifferenceToInclude is set, only that individual difference will be included.
        /// </summary>
        /// <param name="differences">The differences to build the status page from</param>
        /// <param name="onlyDifferenceToInclude">If set, only this difference is included when SQL is generated</param>
        /// <param name="options">The options to use when building the body</param>
        /// <param name="runOnTwo">Set to use database 2 as source</param>
        public void BuildFromDifferences(Differences differences, Difference onlyDifferenceToInclude, Options options, bool runOnTwo)
        {
            BuildFromDifferences(differences, onlyDifferenceToInclude, options, runOnTwo, null);
        }

        // internal so that we can use mock IDateTimeProviders in tests
        internal void BuildFromDifferences(Differences differences, Difference onlyDifferenceToInclude, Options options, bool runOnTwo, IDateTimeProvider dateTimeProvider)
        {
            if (differences == null)
            {
                // Checked here because both ProcessDifferences and GenerateSql dereference
                // differences.
                throw new ArgumentException("The differences parameter is not set.", nameof(differences));
            }

            var actualDifferences = differences;
            // Null is allowed and is passed straight through; tests inject a provider to fix the
            // timestamps written into the script.
            m_SqlGenerationQueueBuilder.DateTimeProvider = dateTimeProvider;
            // Order matters: GenerateSql throws unless ProcessDifferences has first moved the
            // state to QueuesPopulated.
            ProcessDifferences(actualDifferences, onlyDifferenceToInclude, options, runOnTwo);
            GenerateSql(actualDifferences, onlyDifferenceToInclude, options, runOnTwo);
        }

        /// <summary>
        /// Builds the Folder Synchronization SQL from the differences, using the given options.
        /// First ProcessDifferences() is called, and then GenerateFolderSynchronizationActions().
        /// 
        /// If onlyDifferenceToInclude is set, only that individual difference will be included.
        /// </summary>
        /// <param name="differences">The differences to build the status page from</param>
        /// <param name="onlyDifferenceToInclude">If set, only this difference is included when SQL is generated</param>
        /// <param name="options">The options to use when building the body</param>
        /// <param name="runOnTwo">Set to use database 2 as source</param>
        /// <param name="dbInfo">The ScriptDatabaseInformation to used (i.e. from the scripts folder)</param>
        /// <param name="generator">The IFileNameGenerator to be used to generate file name for creating new files etc.</param>
        public void BuildFromDifferences(Differences differences, Difference onlyDifferenceToInclude, Options options, bool runOnTwo, ScriptDatabaseInformation dbInfo, IFileNameGenerator generator = null)
        {
            if (differences == null)
            {
                throw new ArgumentException("The differences parameter is not set.", nameof(differences));
            }

            if (dbInfo == null)
            {
                throw new ArgumentException("The ScriptDatabaseInformation parameter is not set.", nameof(dbInfo));
            }

            // The default generator is built from the target side: Database2 when runOnTwo is set,
            // otherwise Database1.
            generator = generator ?? FileNameGeneratorFactory.CreateFromDatabase((runOnTwo) ? differences.Database2 : differences.Database1);
            
            var actualDifferences = differences;
            // This runs before the scripts-folder check below, so a live target still costs a full
            // dependency build before the exception.
            ProcessDifferences(actualDifferences, onlyDifferenceToInclude, options, runOnTwo);
            
            var targetDatabase = (runOnTwo) ? actualDifferences.Database2 : actualDifferences.Database1;
            
            // Folder synchronisation writes object script files, so the target must be a scripts
            // folder and not a live database.
            if (targetDatabase.DatabaseSource != DatabaseSource.ScriptFolder)
            {
                throw new ArgumentException("The differences parameter refers to a live database, " +
                "but this API call is for scripts folder synchronizations.",
                    nameof(differences));
            }
            
            GenerateFolderSynchronizationActions(actualDifferences, onlyDifferenceToInclude, options, runOnTwo,
                                                 dbInfo, generator);
        }

        /// <summary>
        /// Builds the Folder Synchronization SQL from the differences and the given generator, using the given options.
        /// First ProcessDifferences() is called, and then GenerateFolderSynchronizationActions().
        /// 
        /// If onlyDifferenceToInclude is set, only that individual difference will be included.
        /// </summary>
        /// <param name="differences">The differences to build the status page from</param>
        /// <param name="options">The options to use when building the body</param>
        /// <param name="runOnTwo">Set to use database 2 as source</param>
        /// <param name="dbInfo">The ScriptDatabaseInformation to used (i.e. from the scripts folder)</param>
        /// <param name="generator">The IFileNameGenerator to be used to generate file name for creating new files etc.</param>
        public void BuildFromDifferences(Differences differences, Options options, bool runOnTwo, ScriptDatabaseInformation dbInfo, IFileNameGenerator generator)
        {
            BuildFromDifferences(differences, null, options, runOnTwo, dbInfo, generator);
        }

        /// <summary>
        /// Cancels the build operation
        /// </summary>
        public void CancelOperation()
        {
            // Goes to whichever stage owns the current state, the builder before processing and
            // the queues after it.
            CurrentStage.CancelOperation();
        }

        /// <summary>
        /// This property should be true, if the failing of one of this state files SQL, should in any way whatsoever bring
        /// the running of the state file(s) to a halt, i.e. this state file cannot be selected/deselected in the StateFileView.
        /// </summary>
        public bool CanRollBackOnFailure
        {
            // Throws NullReferenceException until SQL or folder actions have been generated,
            // because m_Result is only set then.
            get { return m_Result.CanRollBackOnFailure; }
        }

        /// <summary>
        /// Building blocks that form dependencyGraph graphs
        /// </summary>
        public IDictionary<Difference, HashSet<Difference>> Dependencies
        {
            get
            {
                if (m_SqlGenerationQueues == null)
                {
                    return null;
                }
                return m_SqlGenerationQueues.Dependencies;
            }
        }

        /// <summary>
        /// Gets a value indicating whether all dependencies have been calculated.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if all dependencies have been calculated; otherwise, <c>false</c>.
        /// </value>
        public bool DependenciesHaveBeenCalculated
        {
            // Relies on the WorkState enum order Initialized < QueuesPopulated < ScriptsGenerated,
            // so both later states count as calculated.
            get { return m_WorkState >= WorkState.QueuesPopulated; }
        }

        /// <summary>
        /// Gets the <see cref="IExecutionBlock"/> containing the execution contexts, or <c>null</c> if not generated SQL.
        /// </summary>
        /// <value>The <see cref="IExecutionBlock"/> containing the execution contexts, or <c>null</c> if not generated SQL.</value>
        public IExecutionBlock ExecutionBlock
        {
            get { return m_SqlResult == null ? null : m_SqlResult.ExecutionBlock; }
        }

        internal IEnumerable<IDeploymentScriptStatement> DeploymentScriptActions
        {
            get { return m_SqlResult == null ? null : m_SqlResult.DeploymentScriptActions; }
        }

        /// <summary>
        /// Gets the any <see cref="IDeploymentMessage.m_Messages"/>, or <c>null</c> if not generated deployment body.
        /// </summary>
        /// <value>The <see cref="IDeploymentMessage.m_Messages"/>, or <c>null</c> if not generated deployment body.</value>
        public IEnumerable<IDeploymentMessage> Messages
        {
            get { return m_Result == null ? null : m_Result.Messages; }
        }

        /// <summary>
        /// Gets or sets the <see cref="ScriptSynchronizationActions"/> associated with this Work, or <c>null</c> if not
        /// generated a scripts folder synchronization.
        /// </summary>
        /// <value>The <see cref="ScriptSynchronizationActions"/> associated with this Work, or <c>null</c> if not
        /// generated a scripts folder synchronization.</value>
        public ScriptSynchronizationActions ScriptSynchronizationActions
        {
            get { return m_ScriptResult == null ? null : m_ScriptResult.ScriptSynchronizationActions; }
            // Throws NullReferenceException unless a folder synchronisation has already produced
            // m_ScriptResult.
            set { m_ScriptResult.ScriptSynchronizationActions = value; }
        }

        /// <summary>
        /// Gets the position within the provisioning script that the static data was inserted,
        /// 0 if no static data was included.
        /// Only applicable to the provisionable bit of an upgade script which modifies the DB
        /// schema.
        /// </summary>
        public long StaticDataInsertPosition
        {
            // Throws NullReferenceException unless GenerateSql has run, unlike the other getters,
            // which return null in that case.
            get { return m_SqlResult.StaticDataInsertPosition; }
        }

        /// <summary>
        /// Gets or sets the <see cref="MessageEventHandler"/>, which is used when giving feedback on the operation to methods that does not provide an event handler parameter.
        /// </summary>
        /// <value>The <see cref="MessageEventHandler"/>, which is used when giving feedback on the operation to methods that does not provide an event handler parameter.</value>
        /// <remarks>Any subscribers are unsubscribed from this event handler between actual protected method calls.</remarks>
        public ZalriLio.Legacy.ProgressTasks.StatusEventHandler Status
        {
            get
            {
                // Status and the isolation level belong to the active stage, so values set before
                // processing stay with the builder and not the queues.
                return CurrentStage.Status;
            }
            set
            {
                CurrentStage.Status = value;
            }
        }

        /// <summary>
        /// Defines the Transaction Isolation Level to associate with the state file.
        /// </summary>
        public string TransactionIsolationLevel
        {
            get
            {
                return CurrentStage.TransactionIsolationLevel;
            }
            set
            {
                // Both stages are updated so the value survives whichever stage is current and any
                // later ProcessDifferences call.
                if (m_SqlGenerationQueues != null)
                {
                    m_SqlGenerationQueues.TransactionIsolationLevel = value;
                }
                if (m_SqlGenerationQueueBuilder != null)
                {
                    m_SqlGenerationQueueBuilder.TransactionIsolationLevel = value;
                }

            }
        }

        /// <summary>
        /// Gets the any <see cref="IDeploymentMessage.m_Messages"/>, or <c>null</c> if not generated deployment body.
        /// </summary>
        /// <value>The <see cref="IDeploymentMessage.m_Messages"/>, or <c>null</c> if not generated deployment body.</value>
        public IEnumerable<IDeploymentMessage> Warnings
        {
            get
            {
                // Each state reads warnings from the object that holds them at that point. Before
                // processing there are none, so an empty collection is returned.
                switch (m_WorkState)
                {
                    case WorkState.Initialized:
                        return new Messages();
                    case WorkState.QueuesPopulated:
                        return m_SqlGenerationQueues.Warnings;
                    case WorkState.ScriptsGenerated:
                        return m_Result.Warnings;
                    default:
                        throw new InvalidStateException("Not a recognised value");
                }
            }
        }

        /// <summary>
        /// Defaults to the executing assembly's version. GenerateSql copies it into the queues so
        /// it can appear in the generated script.
        /// </summary>
        public string ProductInformation { get; set; } = "SQL Compare Engine version " + Assembly.GetExecutingAssembly().GetName().Version;

        /// <summary>
        /// Generates the Folder Synchronization SQL from the Differences object
        /// </summary>
        /// <param name="differences">The differences object</param>
        /// <param name="onlyDifferenceToInclude">The single difference to include (or null)</param>
        /// <param name="runOnTwo">Set to use database 2 as source</param>
        /// <param name="options">The options</param>
        /// <param name="dbInfo">The ScriptDatabaseInformation containing object scripts.
        ///  (Required, even when doing a folder-to-database synchronization, because the baseline must be available).</param>
        public void GenerateFolderSynchronizationActions(Differences differences, Difference onlyDifferenceToInclude, Options options, bool runOnTwo, ScriptDatabaseInformation dbInfo)
        {
            // Uses the same default generator as BuildFromDifferences: built from the target
            // database chosen by runOnTwo.
            var generator = FileNameGeneratorFactory.CreateFromDatabase((runOnTwo) ? differences.Database2 : differences.Database1);
            GenerateFolderSynchronizationActions(differences, onlyDifferenceToInclude, options, runOnTwo, dbInfo, generator);
        }

		/// <summary>
        /// Generates the Folder Synchronization SQL from the Differences object
		/// If onlyDifferenceToInclude is set, only that individual difference will be included.
		/// </summary>
        /// <param name="differences">The differences object</param>
        /// <param name="onlyDifferenceToInclude">The single difference to include (or null)</param>
        /// <param name="runOnTwo">Set to use database 2 as source</param>
        /// <param name="options">The options</param>
        /// <param name="dbInfo">The ScriptDatabaseInformation containing object scripts. (Required, even when doing a folder-to-live synch, because the baseline must be available).</param>
        /// <param name="generator">A file name generator to be used to generate script file names for added/removed/renamed objects</param>
        /// <exception cref="DalbeBexException">Throws if reports have not been generated yet!</exception>
        public void GenerateFolderSynchronizationActions(Differences differences, Difference onlyDifferenceToInclude, Options options, bool runOnTwo, ScriptDatabaseInformation dbInfo, IFileNameGenerator generator)
        {
            // The queues only exist after ProcessDifferences, so any earlier call is rejected here
            // before they are dereferenced.
            if (m_WorkState < WorkState.QueuesPopulated)
            {
                throw new DalbeBexException("Incorrect API use. The differences need to be processed before SQL is generated!");
            }

            Database sourceDatabase;
            Database targetDatabase;
            differences.GetSourceAndTargetDatabase(runOnTwo, out sourceDatabase, out targetDatabase);

            // The differences passed here must be the set the queues were built from; this is
            // checked before any actions are produced.
            m_SqlGenerationQueues.AssertDifferencesValid(differences, onlyDifferenceToInclude);

            m_ScriptResult = m_SqlGenerationQueues.GenerateFolderSynchronizationActions(options, dbInfo, sourceDatabase,
                                                                                        targetDatabase, generator);

            // m_Result also points at the folder result, so the shared getters such as Messages,
            // Warnings and CanRollBackOnFailure read from it.
            m_Result = m_ScriptResult;
            // m_SqlResult is left as it was, so ExecutionBlock may still return output from an
            // earlier GenerateSql call.
            m_WorkState = WorkState.ScriptsGenerated;
        }

        /// <summary>
        /// Generates the SQL deployment script from the Differences object
        /// </summary>
        /// <param name="differences">The differences object</param>
        /// <param name="onlyDifferenceToInclude">The single difference to include (or null)</param>
        /// <param name="runOnTwo">Set to use database 2 as source</param>
        /// <param name="options">The options</param>
        /// <exception cref="DalbeBexException">Throws if ProcessDifferences has not been called first!</exception>
        public void GenerateSql(Differences differences, Difference onlyDifferenceToInclude, Options options, bool runOnTwo)
        {
            if (m_WorkState < WorkState.QueuesPopulated)
            {
                throw new DalbeBexException("Incorrect API use. The differences need to be processed before SQL is generated!");
            }

            if (m_WorkState < WorkState.QueuesPopulated)
            {
                throw new DalbeBexException("Incorrect API use. The differences need to be processed before SQL is generated!");
            }

            m_SqlGenerationQueues.AssertDifferencesValid(differences, onlyDifferenceToInclude);
            // Set just before generation so that the latest value of ProductInformation is used.
            m_SqlGenerationQueues.ProductInfo = ProductInformation;
            m_SqlResult = m_SqlGenerationQueues.GenerateSql();

            m_Result = m_SqlResult;
            m_WorkState = WorkState.ScriptsGenerated;
        }

        /// <summary>
        /// Informs the work of a new set of differences.
        /// </summary>
        /// <param name="differences">The differences that now represent the existing dependency graph.</param>
        public void SetImplicitlySelectedDifferences(Differences differences)
        {
            // The queues being updated exist only after ProcessDifferences.
            if (m_WorkState < WorkState.QueuesPopulated)
            {
                throw new DalbeBexException("Incorrect API use. The differences need to be processed before it makes sense to set the differences.");
            }

            m_SqlGenerationQueues.AssertDifferencesValid(differences, null);

            // Only validates the differences argument. The update uses the state already held by
            // the queues, not that argument.
            m_SqlGenerationQueues.SetImplicitlySelectedDifferences();
        }

        /// <summary>
        /// Processes the differences internally - building the dependency graph.
        /// </summary>
        /// <param name="differences">The differences object</param>
        /// <param name="onlyDifferenceToInclude">The single difference to include (or null)</param>
        /// <param name="runOnTwo">Set to use database 2 as source</param>
        /// <param name="options">The options</param>
        public void ProcessDifferences(Differences differences, Difference onlyDifferenceToInclude, Options options, bool runOnTwo, IDateTimeProvider dateTimeProvider = null)
        {
            if (dateTimeProvider != null)
            {
                m_SqlGenerationQueueBuilder.DateTimeProvider = dateTimeProvider;
            }
            // Each call replaces the queues and resets the state to QueuesPopulated, which
            // discards any generated result until generation runs again.
            m_SqlGenerationQueues = m_SqlGenerationQueueBuilder.ProcessDifferences(differences, onlyDifferenceToInclude, options, runOnTwo);
            m_WorkState = WorkState.QueuesPopulated;
        }

        /// <summary>
        /// Scripts a single object
        /// </summary>
        /// <param name="objectToScript">The object to script</param>
        /// <param name="options">The options to use</param>
        /// <returns></returns>
        public Regions ScriptObject(IDatabaseObject objectToScript, Options options)
        {
            return CurrentStage.ScriptObject(objectToScript, options);
        }

        #endregion

        /// <summary>
        /// Picks the stage that owns mutable settings. ScriptsGenerated falls to the default
        /// branch, so after generation the queues stay current.
        /// </summary>
        private IWorkStage CurrentStage
        {
            get
            {
                switch (m_WorkState)
                {
                    case WorkState.Initialized:
                        return m_SqlGenerationQueueBuilder;
                    case WorkState.QueuesPopulated:
                        return m_SqlGenerationQueues;
                    default:
                        return m_SqlGenerationQueues;
                }
            }
        }

        // A WorkStage object accumlates state that belongs to different parts of the SQL deployment body generation
        private SqlGenerationQueues m_SqlGenerationQueues;
        private readonly SqlGenerationQueueBuilder m_SqlGenerationQueueBuilder;
        private DeploymentResult m_Result;
        private ScriptGenerationResult m_ScriptResult;
        private WorkState m_WorkState;
        private SqlGenerationResult m_SqlResult;
    }
}
