using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using FolderDataSource = ZalriLio.DalbeBex.Engine.FolderDataSource;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.SQLDataCompare.Engine;
using ZalriLio.Shared.Utils.ProgressTasks;

/// <summary>
/// The rest of ControllerBase, written from its callers: the schema information kept for each side,
/// the members the command line's controller (CommandProcessor2, CommandProcessor) reads, and
/// AddTasks, which queues the tasks whose bits the command processors pass.
/// </summary>
partial class ControllerBase
{
    private SchemaSideInfo sourceInfo;
    private SchemaSideInfo targetInfo;

    /// <summary>The exporter of the differences (CsvExporter, or DifferenceExporter on the command line).</summary>
    public CsvExporter Exporter
    {
        get { return GetCoordinator(); }
        set { SetCoordinator(value); }
    }

    public ComparisonSession Session
    {
        get { return GetComparisonSession(); }
    }

    /// <summary>A database set from outside (ScriptDataSourceCreator's) is not owned: its creator disposes it.</summary>
    public Database RawDB1
    {
        get { return GetSourceDatabase(); }
        set { SetSourceDatabase(value); }
    }

    public Database RawDB2
    {
        get { return GetTargetDatabase(); }
    }

    public ExecutionBlock SynchronizationScript
    {
        get { return GetExecutionBlock(); }
    }

    public ZalriLio.DalbeBex.Engine.Messages Messages
    {
        get { return GetMessages(); }
    }

    public ZalriLio.DalbeBex.Engine.Messages Warnings
    {
        get { return GetWarnings(); }
    }

    public ScriptDatabaseInformation ScriptInfo
    {
        get { return GetScriptDatabaseInfo(); }
    }

    /// <summary>
    /// The run's executor has finished: it is unhooked, and a Dispose that TryDisposeWhenIdle put
    /// off while it ran happens now.
    /// </summary>
    private void OnWorkerThreadFinished(object sender, WorkerThreadFinishedEventArgs eventArgs)
    {
        lock (this)
        {
            if (progressExecutor != null)
                progressExecutor.WorkerThreadFinishedEvent -= new WorkerThreadFinishedEvent(OnWorkerThreadFinished);
            progressExecutor = null;
            if (disposePending)
                Dispose();
        }
    }

    /// <summary>
    /// Queues the tasks whose bits are set, in the order a run needs them: 1 and 2 register
    /// databases 1 and 2, 4 creates the mappings (16: and replays the user's actions onto them),
    /// 32 compares, 512 exports the results, 256 makes the migration SQL and 128 synchronizes the
    /// target with it (a scripts folder through its actions, a database by running it). The
    /// callers pass 38 (a new scripts folder against a registered source) and 384 (SQL, then
    /// synchronization), so the SQL comes before the synchronization whatever the bits' order.
    /// </summary>
    public virtual void AddTasks(int tasks)
    {
        if ((tasks & 3) != 0)
            AddTask(AddRegisterDatabaseTasks((tasks & 1) != 0, (tasks & 2) != 0));
        if ((tasks & 4) != 0)
            AddTask(AddCreateMappingsTask((tasks & 16) != 0));
        if ((tasks & 32) != 0)
            AddTask(AddCompareDatabasesTask());
        if ((tasks & 512) != 0)
            AddTask(AddExportDataTask());
        if ((tasks & 256) != 0)
            AddTask(AddCreateMigrationSqlTask());
        if ((tasks & 128) != 0)
            AddTask(GetDataSource() is FolderDataSource ? AddSynchronizeFoldersTask() : AddSynchronizeDatabasesTask());
    }
}

/// <summary>
/// What the controller keeps of one side's schema (ControllerBase's source and target info); no
/// caller reads into it yet.
/// </summary>
internal class SchemaSideInfo
{
}
