using ZalriLio.Shared.Utils.ProgressTasks;

internal partial class ProjectTaskRunner
{
    private ExecutionState firstState;
    private ExecutionState secondState;

    /// <summary>Handed to each executor that RunPendingTasks runs; a runner that wants to know when the worker ends sets it.</summary>
    protected WorkerThreadFinishedEvent threadfinishedevent;

    /// <summary>
    /// Queues the tasks whose bits are set, in the order a run needs them: 1 and 2 register
    /// databases 1 and 2, 4 replays the owner mappings, 32 compares, 16 replays the object
    /// selection, 8 builds the mapped database, 64 the dependencies and the SQL from them, 128 the
    /// scripts-folder actions, 512 checks them, 256 runs the SQL on the target database (after the
    /// mapping, whose relay that step cancels through) and 2048 changes the target folder. A
    /// synchronization queues 64|256 for a database and 128|512|2048 for a scripts folder. (The
    /// command processors pass these numbers; their names are read from the tasks' order here.)
    /// </summary>
    public virtual void AddTasks(int tasks)
    {
        if ((tasks & 3) != 0)
            AddPendingTask(AddRegisterDatabaseTasks((tasks & 1) != 0, (tasks & 2) != 0));
        if ((tasks & 4) != 0)
            AddPendingTask(AddReplayOwnerMappingUserActionsTask());
        if ((tasks & 32) != 0)
            AddPendingTask(AddCompareDatabasesTask(false));
        if ((tasks & 16) != 0)
            AddPendingTask(AddReplayObjectSelectionUserActionsTask());
        if ((tasks & (8 | 256)) != 0)
            AddPendingTask(AddCreateMappedDatabaseTask(true));
        if ((tasks & 64) != 0)
        {
            AddPendingTask(AddCreateDependenciesTask());
            AddPendingTask(AddCreateSQLFromDependenciesTask());
        }
        if ((tasks & 128) != 0)
            AddPendingTask(AddCreateFolderSynchronizationActionsTask());
        if ((tasks & 512) != 0)
            AddPendingTask(AddCheckFolderSynchronizationTask());
        if ((tasks & 256) != 0)
            AddPendingTask(AddSynchronizeDatabasesTask());
        if ((tasks & 2048) != 0)
            AddPendingTask(AddSynchronizeFoldersTask());
    }
}
