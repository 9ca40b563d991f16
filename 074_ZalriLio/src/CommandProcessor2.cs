/*
 * Drives a command-line data comparison by wrapping the base controller around a
 * DataCompareExecutor, which GetExecutor supplies and the private Executor property casts back.
 * Parameters, the forced flag, the rule set and view lookups all pass straight through to that
 * executor. The progress tasks are reshaped in two places. The database comparison runs between a
 * preparation step and a check that something is left to compare. Migration SQL creation is
 * followed by a save step whenever a "scriptfile" parameter is present.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.Shared.Utils.ProgressTasks;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLToolsCommandLine;
using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;

internal partial class CommandProcessor2 : ControllerBase, IController, IDisposable
{
    internal CommandProcessor2(Project project) : base(project)
    {
        // The exporter is handed this controller so it can read the session's table differences
        // when it exports.
        Exporter = new DifferenceExporter(this);
    }

    protected override DataCompareController GetExecutor(ControllerBase controller)
    {
        return new DataCompareExecutor(controller);
    }

    private DataCompareExecutor Executor
    {
        // The cast relies on the executor having come from GetExecutor, which returns a
        // DataCompareExecutor.
        get { return (DataCompareExecutor)executor; }
    }

    public Parameters Parameters
    {
        get { return Executor.Parameters; }
        set { Executor.SetParameters(value); }
    }

    public bool Forced
    {
        // Forced reads the executor's IsSuppressed flag, which SetForced writes; when it is set,
        // the executor does not stop on nothing-to-compare or on identical databases.
        get { return Executor.IsSuppressed; }
    }

    public void SetForced(bool value)
    {
        Executor.IsSuppressed = value;
    }

    public bool ContainsViewName(string tableName)
    {
        return Executor.ContainsViewName(tableName);
    }

    public RuleSet RuleSet
    {
        get { return Executor.RuleSet; }
    }

    public ProgressExecResult RunPendingTasks(WorkerThreadExceptionEvent handler)
    {
        // The console executor is disposed once the pending tasks finish, and the handler is
        // attached only when one is given.
        using (ConsoleProgressTaskExecutor progressExecutor = new ConsoleProgressTaskExecutor())
        {
            if (handler != null)
            {
                progressExecutor.WorkerThreadExceptionEvent += handler;
            }
            return base.RunPendingTasks(progressExecutor);
        }
    }

    protected override ProgressTask AddCompareDatabasesTask()
    {
        List<ProgressTask> tasks = new List<ProgressTask>();

        // Order matters here: preparation applies the command-line rules and filters before the
        // base comparison, and the check runs after it on the resulting mappings.
        ProgressTask prepareTask = new ProgressTask(new ProgressTaskMethod(Executor.PrepareComparison), (ICancellable)Executor);
        prepareTask.ProgressText = "Applying {0}%";
        prepareTask.TaskName = "Apply Command Line Items";
        tasks.Add(prepareTask);

        ProgressTask compareTask = base.AddCompareDatabasesTask();
        tasks.Add(compareTask);

        ProgressTask checkTask = new ProgressTask(new ProgressTaskMethod(Executor.EnsureSomethingToCompare), (ICancellable)Executor);
        checkTask.ProgressText = "Applying {0}%";
        checkTask.TaskName = "Apply Command Line Items";
        tasks.Add(checkTask);

        ProgressTask combinedTask = new ProgressTask();
        combinedTask.SetTasks(tasks);
        // The wrapper borrows the comparison task's text and name, so progress output reads as the
        // main step.
        combinedTask.ProgressText = compareTask.ProgressText;
        combinedTask.TaskName = compareTask.TaskName;
        return combinedTask;
    }

    protected override ProgressTask AddCreateMigrationSqlTask()
    {
        ProgressTask task = base.AddCreateMigrationSqlTask();
        // If there is no string "scriptfile" parameter, the base task is returned unchanged.
        string scriptFile = Parameters["scriptfile"] as string;
        if (scriptFile != null)
        {
            List<ProgressTask> tasks = new List<ProgressTask>();
            tasks.Add(task);

            // Cancellation of the save step goes through the executor's BlockSaver, the object
            // that performs the write.
            ProgressTask saveTask = new ProgressTask(new ProgressTaskMethod(Executor.ActiveMessages), (ICancellable)Executor.BlockSaver);
            saveTask.ProgressText = "Saving {0}%";
            saveTask.TaskName = "Saving scriptfile";
            tasks.Add(saveTask);

            ProgressTask combinedTask = new ProgressTask();
            combinedTask.SetTasks(tasks);
            combinedTask.ProgressText = task.ProgressText;
            combinedTask.TaskName = "Creating Migration SQL & Saving Script";
            task = combinedTask;
        }
        return task;
    }

    internal void ForwardMaxTransactionBytes(int value)
    {
        Executor.SetMaxTransactionBytes(value);
    }

    /// <summary>
    /// These explicit interface members expose the base controller's synchronization script and
    /// script info; the two internal properties do the same for its messages and warnings.
    /// </summary>
    ExecutionBlock IController.DirectedExecutionBlock
    {
        get { return SynchronizationScript; }
    }

    internal ZalriLio.DalbeBex.Engine.Messages DirectedMessages
    {
        get { return Messages; }
    }

    internal ZalriLio.DalbeBex.Engine.Messages DirectedWarnings
    {
        get { return Warnings; }
    }

    ScriptDatabaseInformation IController.ScriptDBInfo
    {
        get { return ScriptInfo; }
    }
}
