/*
 * Drives a command-line comparison run: the constructor loads saved write-to-file options, and the
 * overrides decide which progress tasks are queued and what each one does. The work itself is
 * passed to a CompareExecutor. The parameters and the allow-nothing-to-compare flag live on that
 * executor, so the command processor must set them before any task runs. AddTasks trims the
 * requested task bits against /scriptfile and /synchronize. The Add*Task overrides then build the
 * selection, SQL-generation and save steps, and RunPendingTasks executes the queue on a console
 * progress executor.
 */
using SynchronizationDirection = ZalriLio.Compare.CommonUI.Shared.Model.SynchronizationDirection;
using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.Utils.ProgressTasks;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.Shared.SQL.ExecutionBlock;
using System.IO;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLToolsCommandLine;
using ZalriLio.Shared.Utils;

internal class CompareController : ProjectTaskRunner, IController, IDisposable
{
	public CompareController(Project p)
        : base(p)
	{
        // Options are read from the per-user local application data folder, at ZalriLio\SQL
        // Compare\WriteToFileOptions.xml.
        string AppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);            
        string OptionsFileLocation = Path.Combine(Path.Combine(AppDataFolder, "ZalriLio"), "SQL Compare");
        string OptionFile = Path.Combine(OptionsFileLocation, "WriteToFileOptions.xml");

        ScriptDatabaseInformation defaultOptions = null;
        // A missing file, or a read that yields no options, leaves defaultOptions null, so the
        // fallback below supplies a new ScriptDatabaseInformation.
        if (File.Exists(OptionFile))
        {
            using (StreamReader reader = new StreamReader(OptionFile, System.Text.Encoding.UTF8))
            {
                FolderInformationErrors error;
                ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.FolderUtils.TryGetInformationFromXmlFile(reader, out defaultOptions, out error);
            }
        }

        if (defaultOptions == null)
            defaultOptions = new ScriptDatabaseInformation();

        executorFactory.ScriptDatabaseInfo = defaultOptions;
	}

    /// <summary>
    /// Supplies a CompareExecutor as the executor; the Executor property below casts
    /// executorFactory back to that type and expects it to be one.
    /// </summary>
    override protected CompareSession CreateEngineExecutorFactory(ProjectTaskRunner parent)
    {
        return new CompareExecutor(parent);
    }

    CompareExecutor Executor
    {
        get
        {
            return (CompareExecutor)executorFactory;
        }
    }
    /// <summary>
    /// The parameters are not held here: reads and writes go straight to the executor, whose
    /// selection and save methods read them.
    /// </summary>
    public Parameters Parameters
    {
        get
        {
            return Executor.GetParameters();
        }
        set
        {
            Executor.SetParameters(value);
        }
    }

    /// <summary>
    /// The command processor queues one set for /synchronize and /scriptfile alike (64|256 for a
    /// database target, 128|512|2048 for a scripts folder): /scriptfile gets the SQL, which
    /// AddCreateSQLFromDependenciesTask saves, and only /synchronize changes the target.
    /// </summary>
    public override void AddTasks(int tasks)
    {
        // Worked example: a folder target passes 2688, which is 128|512|2048. With /scriptfile it
        // becomes 2752, and without /synchronize the clear leaves 2752 & ~2944 = 64, so only the
        // SQL-producing task is queued. A database target's 320 likewise reduces to 64 without
        // /synchronize. This check must come before the clear, because the clear removes the 128
        // and 2048 bits it tests.
        if ((tasks & (128 | 2048)) != 0 && Parameters["scriptfile"] != null)
            tasks |= 64;
        if (Parameters["synchronize"] == null)
            tasks &= ~(128 | 256 | 512 | 2048);
        base.AddTasks(tasks);
    }

    public bool GetAllowNothingToCompare()
    {
        return Executor.GetAllowNothingToCompare();
    }

    /// <summary>
    /// Routes the flag through the executor's IsRunning method, which stores it as the value
    /// GetAllowNothingToCompare returns.
    /// </summary>
    public void SetAllowNothingToCompare(bool value)
    {
        Executor.IsRunning(value);
    }

    public ProgressExecResult RunPendingTasks(WorkerThreadExceptionEvent handler)
    {
        // The console executor is disposed once the run returns or throws; the handler, when
        // given, is attached before any task starts.
        using (ConsoleProgressTaskExecutor pte = new ConsoleProgressTaskExecutor())
        {
            if (handler != null)
                pte.WorkerThreadExceptionEvent += handler;

            return RunPendingTasks(pte);
        }
    }

    public void RunComparison()
    {
        Executor.ExecuteComparison();
    }

    protected override ZalriLio.Shared.Utils.ProgressTasks.ProgressTask AddSynchronizeDatabasesTask()
    {
        ProgressTask mainTask = base.AddSynchronizeDatabasesTask();            
        // Labels the task with the direction: LeftToRight gives " (from DB1 to DB2)", and every
        // other direction gives " (from DB2 to DB1)".
        mainTask.TaskName += (executorFactory.Project.Direction == SynchronizationDirection.LeftToRight ? " (from DB1 to DB2)" : " (from DB2 to DB1)");
        return mainTask;
    }

    protected override ZalriLio.Shared.Utils.ProgressTasks.ProgressTask AddSynchronizeFoldersTask()
    {
        ProgressTask mainTask = base.AddSynchronizeFoldersTask();
        mainTask.TaskName += (executorFactory.Project.Direction == SynchronizationDirection.LeftToRight ? " (from DB1 to DB2)" : " (from DB2 to DB1)");
        return mainTask;
    }
       
    protected override ZalriLio.Shared.Utils.ProgressTasks.ProgressTask AddReplayObjectSelectionUserActionsTask()
    {
        ProgressTask mainTask;
        //load project file, then filter, then summarize the selections
        if (Parameters["project"] != null)
        {
            mainTask = base.AddReplayObjectSelectionUserActionsTask();
            
            // The filter load must be queued before the summarizing step.
            // SelectFilteredDifferences walks only the differences that Project.Filter includes,
            // and LoadFilterFile is what replaces Project.Filter.
            if (Parameters["filter"] != null)
            {
                ProgressTask subTask = new ProgressTask(Executor.LoadFilterFile, Executor);
                subTask.ProgressText = "{0}%";
                subTask.TaskName = "Loading filter file";
                mainTask.AddSubTaskToEnd(subTask);
            }

            ProgressTask reconcileTask = new ProgressTask(Executor.SelectFilteredDifferences, Executor);
            reconcileTask.ProgressText = "{0}%";
            reconcileTask.TaskName = "Summarizing Project Selections";
            mainTask.AddSubTaskToEnd(reconcileTask);
        }

        else if (Parameters["filter"] != null)
        {
            // Without a project, a filter alone drives selection; SelectByFilter loads the filter
            // itself, so no separate load step is queued.
            mainTask = new ProgressTask();
            List<ProgressTask> taskArray = new List<ProgressTask>();
            ProgressTask reconcileTask = new ProgressTask(Executor.SelectByFilter, Executor);
            reconcileTask.ProgressText = "{0}%";
            reconcileTask.TaskName = "Applying filter selections";
            taskArray.Add(reconcileTask);
            mainTask.SetTasks(taskArray);
            mainTask.TaskName = "Applying Command Line Items";
        }
        else
        {
            // With neither a project nor a filter, the include and exclude rules from the command
            // line decide each difference's selection.
            mainTask = new ProgressTask();
            List<ProgressTask> taskArray = new List<ProgressTask>();
            ProgressTask reconcileTask = new ProgressTask(Executor.SelectByRules, executorFactory);
            reconcileTask.ProgressText = "Applying {0}%";
            reconcileTask.TaskName = "";
            taskArray.Add(reconcileTask);
            mainTask.SetTasks(taskArray);
            mainTask.TaskName = "Applying Command Line Items";
        }
        return mainTask;
    }        

    protected override ProgressTask AddCreateSQLFromDependenciesTask()
    {
        ProgressTask mainTask = base.AddCreateSQLFromDependenciesTask();
        String scriptFilename = Parameters["scriptfile"] as String;
        // The save step is appended after the base task's own subtasks; without a /scriptfile
        // value nothing is saved.
        if (scriptFilename != null)
        {
            ProgressTask saveTask = new ProgressTask(Executor.SaveScriptFile, Executor.BlockSaver);
            saveTask.ProgressText = "Saving {0}%";
            saveTask.TaskName = "Saving SQL";

            mainTask.AddSubTaskToEnd(saveTask);
        }

        return mainTask;
    }        

    #region IController Members

    /// <summary>
    /// Explicit interface members that expose the runner's execution block and script options to
    /// IController callers.
    /// </summary>
    ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlock IController.DirectedExecutionBlock
    {
        get { return (ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlock)ExecutionBlock; }
    }

    ScriptDatabaseInformation IController.ScriptDBInfo
    {
        get { return ScriptDatabaseInformation; }
    }
	#endregion		
}
