/*
 * Drives one compare-and-deploy run by building progress tasks around the methods of a
 * CompareSession and exposing that session's state (databases, differences, messages, mappings) to
 * callers. Add* methods build task trees, usually a parent ProgressTask with a progress label over
 * one or more engine-method subtasks, and return them without queuing them. Callers queue them
 * through AddPendingTask and then call RunPendingTasks, which hands the queue to an executor and
 * clears it afterwards. The project's synchronization direction decides which of the session's
 * message and warning sets the direction-aware properties return.
 */
using SynchronizationDirection = ZalriLio.Compare.CommonUI.Shared.Model.SynchronizationDirection;
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.Utils.ProgressTasks;
using ZalriLio.Shared.SQL;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

internal partial class ProjectTaskRunner : DisposableBase
{
    /// <summary>
    /// Queue of tasks for the next RunPendingTasks call; it is emptied after every run, whether the
    /// run succeeds or throws.
    /// </summary>
    private readonly List<ProgressTask> _tasks = new List<ProgressTask>();
    protected CompareSession executorFactory;
    private Project _project;
    private string _projectLocation = CompareHelpers.GetDataFolder();
    protected IProgressTaskExecutor progressExecutor = new SimpleProgressTaskExecutor();

    /// <summary>
    /// The project may be null; only the location lookup guards against that, so project-based
    /// members need a project set later. The location starts as the data folder and becomes the
    /// directory of the project file when one is named, e.g. "projects\a.proj" gives "projects".
    /// </summary>
    public ProjectTaskRunner(Project p)
    {
        _project = p;
        // The factory is virtual and runs inside the base constructor, so an override runs before
        // any derived constructor body.
        executorFactory = CreateEngineExecutorFactory(this);
        SetSecondState(default(ExecutionState));
        if (p != null && !string.IsNullOrEmpty(p.FileName))
        {
            _projectLocation = System.IO.Path.GetDirectoryName(p.FileName);
        }
    }


    /// <summary>
    /// Lets subclasses supply a different CompareSession; the parent runner is passed so the
    /// session can reach it.
    /// </summary>
    protected virtual CompareSession CreateEngineExecutorFactory(ProjectTaskRunner parent)
    {
        return new CompareSession(parent);
    }

    /// <summary>
    /// Null tasks are dropped, so the result of AddGetLatestVersionTask, which can be null, can be
    /// passed in without a check.
    /// </summary>
    protected void AddPendingTask(ProgressTask task)
    {
        if (task != null)
            _tasks.Add(task);
    }

    public Database MappedDatabase
    {
        get { return executorFactory.MappedDatabase; }
    }

    public IDataSource DataSource1
    {
        get { return _project.DataSource1; }
    }

    /// <summary>
    /// Only data sources that implement IDisposable are disposed, and null sources are skipped
    /// through the null-conditional call; the session itself is released in Dispose, not here.
    /// </summary>
    public void DisposeEngines()
    {
        (_project.DataSource1 as IDisposable)?.Dispose();
        (_project.DataSource2 as IDisposable)?.Dispose();
    }

    public IExecutionBlock ExecutionBlock
    {
        get { return executorFactory.CurrentExecutionBlock; }
    }

    public void SetExecutionBlock(IExecutionBlock value)
    {
        executorFactory.CurrentExecutionBlock = value;
    }

    /// <summary>
    /// Picks a set by direction: LeftToRight returns the horizontal messages, and every other
    /// direction value returns the vertical ones.
    /// </summary>
    public IEnumerable<IDeploymentMessage> Messages
    {
        get
        {
            return _project.Direction == SynchronizationDirection.LeftToRight
                ? executorFactory.HorizontalMessages
                : executorFactory.VerticalMessages;
        }
    }

    /// <summary>
    /// Uses the same direction rule as Messages, but over the warning sets.
    /// </summary>
    public IEnumerable<IDeploymentMessage> MessagesOfDatabaseToBeSynchronized
    {
        get
        {
            return _project.Direction == SynchronizationDirection.LeftToRight
                ? executorFactory.HorizontalWarnings
                : executorFactory.VerticalWarnings;
        }
    }

    /// <summary>
    /// The only accessor here that checks for a missing session; it returns null instead of reading
    /// through it.
    /// </summary>
    public ScriptSynchronizationActions ScriptSynchronisationActions
    {
        get
        {
            if (executorFactory == null)
                return null;
            return executorFactory.ScriptSynchronizationActions;
        }
    }

    public Database InitialCloneOfDatabase1
    {
        get { return executorFactory.Database1; }
    }

    public void SetSourceDatabase(Database database)
    {
        executorFactory.Database1 = database;
    }

    public Database InitialCloneOfDatabase2
    {
        get { return executorFactory.Database2; }
    }

    public void SetTargetDatabase(Database database)
    {
        executorFactory.Database2 = database;
    }

    /// <summary>
    /// The session's DalbeBexOwnerMappings, as against ActiveDatabase1OwnerMappings, which reads
    /// the OwnerMappings that SetOwnerMappings writes.
    /// </summary>
    public DalbeBexOwnerMappings InitialDatabase1OwnerMappings
    {
        get { return executorFactory.DalbeBexOwnerMappings; }
    }

    public DalbeBexOwnerMappings ActiveDatabase1OwnerMappings
    {
        get { return executorFactory.OwnerMappings; }
    }

    public void SetOwnerMappings(DalbeBexOwnerMappings mappings)
    {
        executorFactory.OwnerMappings = mappings;
    }

    public IDictionary<Difference, HashSet<Difference>> Dependencies
    {
        get { return executorFactory.Dependencies; }
    }

    public Differences Differences
    {
        get { return executorFactory.Differences; }
    }

    /// <summary>
    /// Sets the session's single selected difference, so a second call replaces the first instead
    /// of adding to it.
    /// </summary>
    public void AddDifference(Difference value)
    {
        executorFactory.SelectedDifference = value;
    }

    /// <summary>
    /// Messages1 to Messages4 expose each message and warning set directly, whatever the project
    /// direction.
    /// </summary>
    public IEnumerable<IDeploymentMessage> Messages1
    {
        get { return executorFactory.HorizontalMessages; }
    }

    public IEnumerable<IDeploymentMessage> Messages2
    {
        get { return executorFactory.VerticalMessages; }
    }

    public IEnumerable<IDeploymentMessage> Messages3
    {
        get { return executorFactory.HorizontalWarnings; }
    }

    public IEnumerable<IDeploymentMessage> Messages4
    {
        get { return executorFactory.VerticalWarnings; }
    }

    // The older engine's partial-run results (AppliedExecutionBlock, NotAppliedExecutionBlock and
    // Errors) have no counterpart in this engine's BlockExecutor, and nothing reads them.

    /// <summary>
    /// Parser Messages to be shown after registration of database/folder 1
    /// </summary>
    public IList<ParserMessage> ParserMessages1
    {
        get
        {
            // Requires Database1 to be set. A null list is replaced by a new empty list on each
            // call, so callers can enumerate without a null check, but items added to that list
            // are not stored anywhere.
            IList<ParserMessage> messages = executorFactory.Database1.ParserMessages;
            if (messages == null)
                messages = new List<ParserMessage>();
            return messages;
        }
    }

    /// <summary>
    /// Parser Messages to be shown after registration of database/folder 2
    /// </summary>
    public IList<ParserMessage> ParserMessages2
    {
        get
        {
            // Same rule as ParserMessages1, applied to Database2.
            IList<ParserMessage> messages = executorFactory.Database2.ParserMessages;
            if (messages == null)
                messages = new List<ParserMessage>();
            return messages;
        }
    }

    public virtual Project Project
    {
        get { return _project; }
        // Replacing the project does not recompute ProjectLocation; call SetFolderPath if the
        // location must follow.
        set { _project = value; }
    }


    /// <summary>
    /// Determines where to produce files.
    /// </summary>
    public string ProjectLocation
    {
        get { return _projectLocation; }
    }

    public void SetFolderPath(string value)
    {
        // Overrides the location taken from the project file or the data folder.
        _projectLocation = value;
    }

    public bool CanRollbackOnFailure
    {
        get { return executorFactory.Work.CanRollBackOnFailure; }
    }


    /// <summary>
    /// The version of SQL. We compare SQL because we might be comparing a modern database against 
    /// an old one.
    /// </summary>
    public SQLVersion SQLVersion
    {
        get
        {
            // Takes the larger major version of the two databases, so both must be set; e.g. major
            // versions 11 and 12 yield (SQLVersion)12.
            return
                (SQLVersion)
                Math.Max((int) executorFactory.Database1.ServerMajorVersion,
                         (int) executorFactory.Database2.ServerMajorVersion);
        }
    }

    public ExecutionState FirstState
    {
        get { return firstState; }
    }

    public void SetFirstState(ExecutionState value)
    {
        firstState = value;
    }

    public ExecutionState SecondState
    {
        get { return secondState; }
    }

    public void SetSecondState(ExecutionState value)
    {
        secondState = value;
    }

    public ScriptDatabaseInformation ScriptDatabaseInformation
    {
        get { return executorFactory.ScriptDatabaseInfo; }
    }

    public void SetScriptDatabaseInformation(ScriptDatabaseInformation value)
    {
        executorFactory.ScriptDatabaseInfo = value;
    }

    public void ClearPendingTasks()
    {
        // Clears under a lock on this instance.
        lock (this)
        {
            _tasks.Clear();
        }
    }

    public IProgressTaskExecutor Executor
    {
        get { return progressExecutor; }
    }

    /// <summary>
    /// The executor passed in becomes the one Executor returns and the one Dispose detaches from.
    /// </summary>
    public virtual ProgressExecResult RunPendingTasks(IProgressTaskExecutor executor)
    {
        try
        {
            progressExecutor = executor;
            // Any earlier attachment is removed first, so reusing one executor across several
            // runs keeps the handler attached only once.
            executor.WorkerThreadFinishedEvent -= threadfinishedevent;
            executor.WorkerThreadFinishedEvent += threadfinishedevent;
            // The pending list itself is handed over, and it is cleared only after Run returns or
            // throws.
            executor.SetTasks(_tasks);
            return executor.Run();
                
        }
        finally
        {
            // Clearing in finally means a failed or aborted run never replays its tasks on the
            // next call.
            ClearPendingTasks();
        }
    }

    /// <summary>
    /// Swaps a fresh result into a target slot. With a null source it does nothing and returns
    /// false. On Aborted it disposes the source and leaves the target untouched. Otherwise it
    /// disposes the old target, stores the source in its place and returns true.
    /// </summary>
    private static bool sudDisposeOrSet(ProgressExecResult per, Database pSourceDatabase, ref Database pTargetDatabase)
    {
        bool result = false;
        if (pSourceDatabase != null)
        {
            if (per == ProgressExecResult.Aborted)
            {
                // abort so we don't want to have the results
                pSourceDatabase.Dispose();
                // and the old one might still be OK.
            }
            else
            {
                if (pTargetDatabase != null)
                    pTargetDatabase.Dispose();

                pTargetDatabase = pSourceDatabase;
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// Virtual wrappers like this one let subclasses replace a single stage without rebuilding the
    /// others.
    /// </summary>
    protected virtual ProgressTask AddCheckFolderSynchronizationTask()
    {
        return createProgressTaskOfCheckFolderActions();
    }

    protected virtual ProgressTask AddSynchronizeDatabasesTask()
    {
        return createProgressTaskOfSynchronizeDatabase();
    }

    protected virtual ProgressTask AddSynchronizeFoldersTask()
    {
        return createProgressTaskOfSynchroniseActions();
    }

    /// <summary>
    /// Wraps one subtask in a labelled parent, the pattern most Add* methods follow; the "{0}%"
    /// text takes the progress figure.
    /// </summary>
    protected virtual ProgressTask AddCreateSingleDifferenceSQLTask()
    {
        ProgressTask createSQLForSynchronisingDifferenceTask = new ProgressTask();
        List<ProgressTask> tasks = new List<ProgressTask>();
        tasks.Add(createProgressTaskOfCreateSingleDifferenceSQL());
        createSQLForSynchronisingDifferenceTask.ProgressText = "Creating SQL {0}%";
        createSQLForSynchronisingDifferenceTask.TaskName = "Creating SQL";
        createSQLForSynchronisingDifferenceTask.SetTasks(tasks);
        return createSQLForSynchronisingDifferenceTask;
    }

    protected virtual ProgressTask AddCreateSQLFromDependenciesTask()
    {
        ProgressTask createSQLfromthedependenciesTask = new ProgressTask();
        List<ProgressTask> tasks = new List<ProgressTask>();
        tasks.Add(createProgressTaskOfCreateSQLFromDependencies());
        createSQLfromthedependenciesTask.ProgressText = "Creating SQL {0}%";
        createSQLfromthedependenciesTask.TaskName = "Creating SQL";
        createSQLfromthedependenciesTask.SetTasks(tasks);

        return createSQLfromthedependenciesTask;
    }

    protected virtual ProgressTask AddCreateFolderSynchronizationActionsTask()
    {
        ProgressTask createSQLForSynchronisingDifferenceTask = new ProgressTask();
        var tasks = new List<ProgressTask>();
        tasks.Add(createProgressTaskOfCreateSynchronisationActionsTask());
        createSQLForSynchronisingDifferenceTask.ProgressText = "Calculating script changes {0}%";
        createSQLForSynchronisingDifferenceTask.TaskName = "Calculating script changes";
        createSQLForSynchronisingDifferenceTask.SetTasks(tasks);
        return createSQLForSynchronisingDifferenceTask;
    }

    /// <summary>
    /// Unlike the other stages, this returns the engine task directly, with no parent wrapper.
    /// </summary>
    protected virtual ProgressTask AddCreateDependenciesTask()
    {
        return new ProgressTask(executorFactory.CreateDependencies, executorFactory.CreateDependenciesExecutable)
                   {
                       ProgressText = "Calculating dependencies {0}%",
                       TaskName = "Calculating dependencies"
                   };
    }

    protected virtual ProgressTask AddCompareDatabasesTask(bool isPostSynchronizeCompare)
    {
        ProgressTask createDependenciesTask = new ProgressTask();
        List<ProgressTask> tasks = new List<ProgressTask>();
        tasks.Add(createProgressTaskOfCompareDatabases());
        createDependenciesTask.ProgressText = "Comparing {0}%";
        createDependenciesTask.TaskName = "Comparing";
        createDependenciesTask.SetTasks(tasks);
        return createDependenciesTask;
    }

    /// <summary>
    /// The inner task has only a name, and the parent gets no ProgressText.
    /// </summary>
    protected virtual ProgressTask AddReplayObjectSelectionUserActionsTask()
    {
        ProgressTask createDependenciesTask = new ProgressTask();
        List<ProgressTask> tasks = new List<ProgressTask>();
        ProgressTask task = new ProgressTask(executorFactory.ReplayObjectSelectionUserActions, executorFactory);
        task.TaskName = "Applying project settings";
        tasks.Add(task);
        createDependenciesTask.SetTasks(tasks);
        createDependenciesTask.TaskName = "Applying project settings";
        return createDependenciesTask;
    }

    protected virtual ProgressTask AddReplayOwnerMappingUserActionsTask()
    {
        ProgressTask createDependenciesTask = new ProgressTask();
        List<ProgressTask> tasks = new List<ProgressTask>();
        ProgressTask task = new ProgressTask(executorFactory.ReplayOwnerMappingUserActions, executorFactory);
        task.TaskName = "Creating mappings";
        tasks.Add(task);
        createDependenciesTask.SetTasks(tasks);
        createDependenciesTask.TaskName = "Creating mappings";
        return createDependenciesTask;
    }

    protected virtual ProgressTask AddCreateMappedDatabaseTask(bool useSyncDirection)
    {
        List<ProgressTask> lpt = new List<ProgressTask>();
        // The label uses DataSource1 unless the sync direction is used and is not LeftToRight. For
        // example, useSyncDirection false always maps and names DataSource1.
        bool useC1 = (Project.Direction == SynchronizationDirection.LeftToRight || !(useSyncDirection));
        // The relay has no target until SetCancellable is called on it. Storing it as the
        // session's DatabaseMapper before the task is built lets the synchronize tasks built later
        // share it as their cancellable.
        CancellationRelay taskCanceller = new CancellationRelay();
        this.executorFactory.DatabaseMapper = taskCanceller;
        ProgressTask pt =
            (useSyncDirection
                 ? new ProgressTask(executorFactory.CreateMappedDatabaseSyncDirection, taskCanceller)
                 : new ProgressTask(executorFactory.CreateMappedDatabase1, taskCanceller));
        pt.TaskName = "Mapping database " + (useC1 ? Project.DataSource1.DatabaseName : Project.DataSource2.DatabaseName);
        lpt.Add(pt);
        ProgressTask cltprogress = new ProgressTask();
        cltprogress.SetTasks(lpt);
        cltprogress.ProgressText = "Mapping database {0}%";
        cltprogress.TaskName = "Mapping database";
        return cltprogress;
    }

    /// <summary>
    /// When both flags are false, the parent is returned with an empty subtask list.
    /// </summary>
    protected virtual ProgressTask AddRegisterDatabaseTasks(bool inc1, bool inc2)
    {
        ProgressTask cltProgress = new ProgressTask();
        List<ProgressTask> lpt = new List<ProgressTask>();

        if (inc1)
        {
            Database registereddb1;
            lpt.Add(registerDatabase(Project.DataSource1, executorFactory.DoRegisterDatabase1ForCompare, out registereddb1));
            // The session's Database1 is replaced as soon as the task is built, not when it runs;
            // the previous object is not disposed here.
            executorFactory.Database1 = registereddb1;
        }

        if (inc2)
        {
            Database registereddb2;
            lpt.Add(registerDatabase(Project.DataSource2, executorFactory.DoRegisterDatabase2ForCompare, out registereddb2));
            // Same as for side 1: Database2 is replaced at build time.
            executorFactory.Database2 = registereddb2;
        }

        cltProgress.ProgressText = "Registering {0}%";
        cltProgress.TaskName = "Registering data sources";
        cltProgress.SetTasks(lpt);
        return cltProgress;
    }

    protected virtual ProgressTask AddGetLatestVersionTask(bool inc1, bool inc2)
    {
        List<ProgressTask> lpt = new List<ProgressTask>();

        if (inc1)
        {
            // Only folder sources with GetLatestVersion set get a task, and each one replaces the
            // session's database at build time as registration does.
            if (Project.DataSource1 is FolderDataSource && ((FolderDataSource)Project.DataSource1).GetLatestVersion)
            {
                Database registeredDB1;
                lpt.Add(getLatestVersionTask(Project.DataSource1, executorFactory.DoGetLatestVersionOf1, out registeredDB1));
                executorFactory.Database1 = registeredDB1;
            }
        }

        if (inc2)
        {
            if (Project.DataSource2 is FolderDataSource && ((FolderDataSource) Project.DataSource2).GetLatestVersion)
            {
                Database registeredDB2;
                lpt.Add(getLatestVersionTask(Project.DataSource2, executorFactory.DoGetLatestVersionOf2, out registeredDB2));
                executorFactory.Database2 = registeredDB2;
            }
        }

        // Returns null rather than an empty parent when no source qualifies; AddPendingTask
        // ignores the null.
        if (lpt.Count == 0)
        {
            return null;
        }
        ProgressTask cltProgress = new ProgressTask();
        cltProgress.ProgressText = "Getting latest version of {0}%";
        cltProgress.TaskName = "Getting latest version of databases";
        cltProgress.SetTasks(lpt);
        return cltProgress;
    }

    #region Private Methods & Classes

    #region Creating Progress Tasks

    private ProgressTask createProgressTaskOfCheckFolderActions()
    {
        return new ProgressTask(executorFactory.CheckFolderSynchronization, executorFactory.CheckFolderActionsExecutable)
            {TaskName = "Checking folders", ProgressText = "Checking {0}%"};
    }

    private ProgressTask createProgressTaskOfSynchronizeDatabase()
    {
        // Cancels through whatever DatabaseMapper holds when this is built, which is the relay
        // from AddCreateMappedDatabaseTask if that ran first.
        return new ProgressTask(executorFactory.SynchronizeDatabase, executorFactory.DatabaseMapper)
            {TaskName = "Synchronizing databases", ProgressText = "Synchronizing {0}%"};
    }

    private ProgressTask createProgressTaskOfSynchroniseActions()
    {
        // Uses the mapper relay as the cancellable once a database has been mapped, and otherwise
        // the session's script-actions cancellable.
        ProgressTask pt = executorFactory.DatabaseMapper != null
                              ? new ProgressTask(executorFactory.SynchroniseScripts, executorFactory.DatabaseMapper)
                              : new ProgressTask(executorFactory.SynchroniseScripts, executorFactory.ScriptSynchronisationActionsExecutable);
        pt.TaskName = "Synchronizing scripts";
        pt.ProgressText = "Synchronizing {0}%";
        return pt;
    }

    private ProgressTask createProgressTaskOfCompareDatabases()
    {
        return new ProgressTask(executorFactory.DoCompareDatabases, executorFactory.SchemaBasedCompareTaskCanceller)
                   {TaskName = "Comparing databases", ProgressText = "Comparing {0}%"};
    }

    private static ProgressTask registerDatabase(IDataSource ids, ProgressTaskMethod ptm, out Database registereddatabase)
    {
        // A new empty Database is handed back to the caller and also wrapped as the task's
        // cancellable, so cancelling the task reaches that same object.
        registereddatabase = new Database();

        var pt = new ProgressTask(ptm, ZalriLio.Legacy.ProgressTasks.CancellableBridge.For(registereddatabase));
        String name = String.Format("{0}.{1}", ids.ServerName, ids.DatabaseName);
        pt.TaskName = name;
        // The doubled braces keep a literal placeholder: server "srv" and database "db" give the
        // name "srv.db" and the text "Registering srv.db {0}%".
        pt.ProgressText = String.Format("Registering {0} {{0}}%", name);
        return pt;
    }

    private static ProgressTask getLatestVersionTask(IDataSource ids, ProgressTaskMethod ptm, out Database registereddatabase)
    {
        // Built the same way as registerDatabase, with a "Getting latest version of" label
        // instead.
        registereddatabase = new Database();

        var pt = new ProgressTask(ptm, ZalriLio.Legacy.ProgressTasks.CancellableBridge.For(registereddatabase));
        String name = String.Format("{0}.{1}", ids.ServerName, ids.DatabaseName);
        pt.TaskName = name;
        pt.ProgressText = String.Format("Getting latest version of {0} {{0}}%", name);
        return pt;
    }

    private ProgressTask createProgressTaskOfCreateSingleDifferenceSQL()
    {
        return new ProgressTask(executorFactory.CreateSingleDifferenceSQL, executorFactory.CreateSingleDifferenceSQLExecutable)
                   {ProgressText = "Creating SQL {0}%", TaskName = "Creating SQL"};
    }

    private ProgressTask createProgressTaskOfCreateSQLFromDependencies()
    {
        // Shares the single-difference cancellable with
        // createProgressTaskOfCreateSingleDifferenceSQL.
        return new ProgressTask(executorFactory.CreateSQLFromDependencies, executorFactory.CreateSingleDifferenceSQLExecutable)
                   {ProgressText = "Creating SQL {0}%", TaskName = "Creating SQL"};
    }

    private ProgressTask createProgressTaskOfCreateSynchronisationActionsTask()
    {
        return new ProgressTask(executorFactory.CreateFolderSynchronisationActions, executorFactory.ScriptSynchronisationActionsExecutable)
                   {ProgressText = "Calculating script changes {0}%", TaskName = "Calculating script changes"};
    }

    #endregion

    /// <summary>
    /// Disposes the session and detaches the finished-event handler from the last executor used;
    /// data sources are released separately through DisposeEngines.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            executorFactory.Dispose();
            if (progressExecutor != null)
                progressExecutor.WorkerThreadFinishedEvent -= threadfinishedevent;
        }
    }

    #endregion
}
