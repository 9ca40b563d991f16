/*
 * Wraps a DataCompareController and exposes its state through get/set pairs, several of which pick
 * the forward or reverse collection from the project's synchronization direction. The class also
 * builds ProgressTask objects for registering, mapping, comparing, synchronizing, generating
 * migration SQL and exporting. Tasks queued with AddTask sit in pendingTasks until RunPendingTasks
 * hands them to an IProgressTaskExecutor, runs it and clears the list. Two ownership flags decide
 * which databases Dispose releases. A lock on this guards the pending list and the attached
 * progress executor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.Utils;
using ZalriLio.SQLDataCompare.Engine;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Utils.ProgressTasks;
using Project = ZalriLio.DalbeBex.Engine.Project;
using SynchronizationDirection = ZalriLio.Compare.CommonUI.Shared.Model.SynchronizationDirection;

partial class ControllerBase :
    IDisposable
{
    /// <summary>
    /// Filled by AddTask, handed to the progress executor in RunPendingTasks and emptied after the
    /// run, always under the lock on this.
    /// </summary>
    private readonly IList<ProgressTask> pendingTasks;
    private Project project;
    /// <summary>
    /// Every engine accessor delegates to this object. Dispose sets it to null, so accessors that
    /// dereference it must not be called after disposal.
    /// </summary>
    protected DataCompareController executor;
    /// <summary>
    /// Null until RunPendingTasks attaches one; TryDisposeWhenIdle disposes at once only while it
    /// is still null.
    /// </summary>
    protected IProgressTaskExecutor progressExecutor;
    /// <summary>
    /// Set by TryDisposeWhenIdle instead of disposing when a progress executor is attached.
    /// </summary>
    private bool disposePending;
    private CsvExporter coordinator;
    /// <summary>
    /// Called from the base constructor, so an override runs before any subclass constructor body
    /// and must not rely on subclass fields.
    /// </summary>
    protected virtual DataCompareController GetExecutor(ControllerBase controller)
    {
        return new DataCompareController(controller);
    }

    /// <summary>
    /// True means Dispose releases the first database. SetSourceDatabase clears it, so a database
    /// supplied from outside is left alone, while one created by AddRegisterDatabaseTasks keeps the
    /// default and is disposed.
    /// </summary>
    private bool ownsDatabase1 = true;
    private bool ownsDatabase2 = true;

    public ControllerBase(Project project)
    {
        this.project = project;
        pendingTasks = new List<ProgressTask>();
        executor = GetExecutor(this);
        coordinator = new CsvExporter(this);
    }

    protected void AddTask(ProgressTask task)
    {
        pendingTasks.Add(task);
    }

    public ScriptDatabaseInformation GetScriptDatabaseInfo()
    {
        return executor.ScriptInfo;
    }

    public void SetScriptDatabaseInfo(ScriptDatabaseInformation value)
    {
        executor.ScriptInfo = value;
    }

    public Database GetActiveDatabase()
    {
        return executor.TargetDatabase;
    }

    public IDataSource GetDataSource()
    {
        return executor.TargetDataSource;
    }

    public ExecutionBlock GetExecutionBlock()
    {
        return executor.ActiveBlock;
    }

    public ZalriLio.DalbeBex.Engine.Messages GetMessages()
    {
        // Any direction other than Forwards selects the reverse collection. The same test is used
        // by GetWarnings and GetScriptSynchronizationActions.
        if (project.Direction != SynchronizationDirection.Forwards)
        {
            return executor.ReverseMessages;
        }
        return executor.ForwardMessages;
    }

    public ZalriLio.DalbeBex.Engine.Messages GetWarnings()
    {
        if (project.Direction != SynchronizationDirection.Forwards)
        {
            return executor.ReverseWarnings;
        }
        return executor.ForwardWarnings;
    }

    public SortedDictionary<string, ScriptSynchronizationAction> GetScriptSynchronizationActions()
    {
        if (project.Direction != SynchronizationDirection.Forwards)
        {
            return executor.ReverseActions;
        }
        return executor.ForwardActions;
    }

    public Database GetSourceDatabase()
    {
        return executor.FirstDatabase;
    }

    public void SetSourceDatabase(Database value)
    {
        executor.FirstDatabase = value;
        SetOwnsDatabase1(false);
    }

    public Database GetTargetDatabase()
    {
        return executor.SecondDatabase;
    }

    public void SetTargetDatabase(Database value)
    {
        executor.SecondDatabase = value;
        SetOwnsDatabase2(false);
    }

    public TableMappings GetTableMappings()
    {
        return executor.TableMappings;
    }

    public IList<UserActionWarning> GetUserActionWarnings()
    {
        return executor.UserActionWarnings;
    }

    public ComparisonSession GetComparisonSession()
    {
        return executor.Session;
    }

    public void SetComparisonSession(ComparisonSession value)
    {
        executor.Session = value;
    }

    public SqlProvider GetSqlProvider()
    {
        return executor.Provider;
    }

    public TableDifferences GetTableDifferences()
    {
        return executor.TableDifferences;
    }

    /// <summary>
    /// Keeps two indexes in step: TableStates keyed by TableDifference and TableHandlers keyed by
    /// name. A Hashtable returns null for a missing key, so a miss on the object key creates a
    /// tracker. If a tracker with the same name exists under an older TableDifference, MergeFrom is
    /// called on that old tracker with the new one, and the old key is dropped. For example, a
    /// fresh difference for "dbo.Orders" replaces the old entry in both indexes with the new
    /// tracker.
    /// </summary>
    public DifferenceTracker GetOrCreateTableDifferenceItem(TableDifference tableDifference)
    {
        DifferenceTracker item = (DifferenceTracker) GetItemsByTable()[tableDifference];
        if (item == null)
        {
            item = new DifferenceTracker(tableDifference);
            DifferenceTracker previous = (DifferenceTracker) GetItemsByName()[tableDifference.Name];
            if (previous != null)
            {
                previous.MergeFrom(item);
                TableDifference previousKey = null;
                // The table index has no reverse lookup, so its keys are scanned for the entry
                // holding the old tracker, stopping at the first match.
                foreach (object key in GetItemsByTable().Keys)
                {
                    if (GetItemsByTable()[key] == previous)
                    {
                        previousKey = (TableDifference) key;
                        break;
                    }
                }
                // Removal waits until after the loop because changing a Hashtable while
                // enumerating its Keys invalidates the enumerator.
                if (previousKey != null)
                {
                    GetItemsByTable().Remove(previousKey);
                }
            }

            // Both indexes now map to the same new tracker, so lookups by table or by name agree.
            GetItemsByTable()[tableDifference] = item;
            GetItemsByName()[tableDifference.Name] = item;
        }
        return item;
    }

    public Hashtable GetItemsByName()
    {
        // Returns null once Dispose has cleared the executor.
        if (executor == null)
        {
            return (Hashtable) null;
        }
        return executor.TableHandlers;
    }

    private Hashtable GetItemsByTable()
    {
        if (executor == null)
        {
            return (Hashtable) null;
        }
        return executor.TableStates;
    }

    public virtual Project Project
    {
        get { return project; }
        set { project = value; }
    }

    public void SetMappingsFlag(bool value)
    {
        executor.SelectionEnabled = value;
    }

    public SchemaSideInfo GetSourceInfo()
    {
        return sourceInfo;
    }

    public void SetSourceInfo(SchemaSideInfo value)
    {
        sourceInfo = value;
    }

    public SchemaSideInfo GetTargetInfo()
    {
        return targetInfo;
    }

    public void SetTargetInfo(SchemaSideInfo value)
    {
        targetInfo = value;
    }

    public bool GetExecutorFlag()
    {
        return executor.IsSuppressed;
    }

    public void SetExecutorFlag(bool value)
    {
        executor.IsSuppressed = value;
    }

    public SchemaMappings GetSchemaMappings()
    {
        return executor.Mappings;
    }

    public void SetSchemaMappings(SchemaMappings value)
    {
        executor.Mappings = value;
    }

    public bool GetOwnsDatabase1()
    {
        return ownsDatabase1;
    }

    public void SetOwnsDatabase1(bool value)
    {
        ownsDatabase1 = value;
    }

    public bool GetOwnsDatabase2()
    {
        return ownsDatabase2;
    }

    public void SetOwnsDatabase2(bool value)
    {
        ownsDatabase2 = value;
    }

    public SchemaMappings GetProjectSchemaMappings()
    {
        return executor.EffectiveMappings;
    }

    /// <summary>
    /// Only builds and returns the task. It is not placed in pendingTasks here, and the same holds
    /// for the other Add...Task methods.
    /// </summary>
    protected virtual ProgressTask AddCreateFolderSynchronizationActionsTask()
    {
        return CreateFolderSyncActionsTask();
    }

    private ProgressTask CreateFolderSyncActionsTask()
    {
        // The comparison session goes in the second argument, the slot where the folder-sync task
        // passes a do-nothing ICancellable.
        return new ZalriLio.Legacy.ProgressTasks.ProgressTask(executor.CreateFolderSynchronisationActions, executor.Session)
        {
            ProgressText = ZalriLio.SQLDataCompare.Common.Controller.FolderSyncActionsProgressText,
            TaskName = ZalriLio.SQLDataCompare.Common.Controller.FolderSyncActionsTaskText
        };
    }

    protected virtual ProgressTask AddSynchronizeFoldersTask()
    {
        return CreateSynchronizeFoldersTask();
    }

    private ProgressTask CreateSynchronizeFoldersTask()
    {
        return new ProgressTask(executor.SynchroniseScripts, new NullCancellable())
        {
            TaskName = ZalriLio.SQLDataCompare.Common.Controller.FolderSyncTasksTaskText,
            ProgressText = ZalriLio.SQLDataCompare.Common.Controller.FolderSyncTasksProgressText
        };
    }

    public void ClearPendingTasks()
    {
        // lock(this) is re-entrant, so this also works when called from inside RunPendingTasks'
        // own lock.
        lock (this)
        {
            pendingTasks.Clear();
        }
    }

    public virtual void DisposeOfSyncInfo()
    {
        executor.DisposeOfSyncInfo();
    }

    public virtual void ResetRowLevelSelections()
    {
        executor.ClearTableHandlers();
    }

    public IProgressTaskExecutor GetProgressExecutor()
    {
        return progressExecutor;
    }

    public CsvExporter GetCoordinator()
    {
        return coordinator;
    }

    protected void SetCoordinator(CsvExporter value)
    {
        coordinator = value;
    }

    public bool TryDisposeWhenIdle()
    {
        // The lock stops RunPendingTasks from attaching an executor between the null check and
        // Dispose. Returns true only when disposal happened now.
        lock (this)
        {
            if (progressExecutor == null)
            {
                Dispose();
                return true;
            }

            disposePending = true;
            return false;
        }
    }

    /// <summary>
    /// The parameter named executor hides the executor field, so inside this method the name means
    /// the progress executor, not the DataCompareController.
    /// </summary>
    public virtual ProgressExecResult RunPendingTasks(IProgressTaskExecutor executor)
    {
        lock (this)
        {
            if (progressExecutor != null)
            {
                // Any earlier executor is detached and cancelled first. If that throws, the
                // exception is swallowed and the field is still cleared, so the new executor
                // always replaces it.
                try
                {
                    progressExecutor.WorkerThreadFinishedEvent -= new WorkerThreadFinishedEvent(OnWorkerThreadFinished);
                    progressExecutor.CancelOperation();
                    progressExecutor = null;
                }
                catch
                {
                    progressExecutor = null;
                }
            }

            progressExecutor = executor;
            executor.WorkerThreadFinishedEvent += new WorkerThreadFinishedEvent(OnWorkerThreadFinished);
            executor.SetTasks(pendingTasks);
        }

        // Run is called outside the lock so other threads can use the controller meanwhile.
        // TryDisposeWhenIdle during the run sees progressExecutor set and only marks
        // disposePending.
        ProgressExecResult result = executor.Run();

        lock (this)
        {
            // The queue is emptied after every run, whatever the result.
            ClearPendingTasks();
        }
        return result;
    }

    protected virtual ProgressTask AddCreateMigrationSqlTask()
    {
        return CreateMigrationSqlTask();
    }

    protected virtual ProgressTask AddSynchronizeDatabasesTask()
    {
        return CreateSynchronizeDatabasesTask();
    }

    protected virtual ProgressTask AddCompareDatabasesTask()
    {
        return CreateCompareDatabasesTask();
    }

    protected virtual ProgressTask AddExportDataTask()
    {
        return CreateExportDataTask();
    }

    protected virtual ProgressTask AddCreateMappingsTask(bool includeApplyUserActions)
    {
        // The parent task groups its children in order: schema mappings first, then applying user
        // actions when requested.
        ProgressTask parent = new ProgressTask();
        IList<ProgressTask> tasks = new List<ProgressTask>();
        tasks.Add(CreateSchemaMappingsTask());
        if (includeApplyUserActions)
        {
            ProgressTask applyTask = new ProgressTask(executor.ApplyUserActions, executor);
            applyTask.TaskName = ZalriLio.SQLDataCompare.Common.Controller.MappingUserActionTaskName;
            tasks.Add(applyTask);
        }

        parent.ProgressText = ZalriLio.SQLDataCompare.Common.Controller.MappingProgressText;
        parent.TaskName = ZalriLio.SQLDataCompare.Common.Controller.MappingTaskText;
        parent.SetTasks(tasks);
        return parent;
    }

    protected virtual ProgressTask AddRegisterDatabaseTasks(bool inc1, bool inc2)
    {
        ProgressTask parent = new ProgressTask();
        IList<ProgressTask> tasks = new List<ProgressTask>();
        // The Database objects are created and assigned to the executor when the task is built,
        // before it runs. Assigning FirstDatabase directly, rather than through SetSourceDatabase,
        // leaves the ownership flag set so Dispose will release them.
        if (inc1)
        {
            Database database1;
            tasks.Add(CreateRegisterDatabaseTask(Project.DataSource1, executor.DoRegisterDatabase1ForDataCompare, out database1));
            executor.FirstDatabase = database1;
        }

        if (inc2)
        {
            Database database2;
            tasks.Add(CreateRegisterDatabaseTask(Project.DataSource2, executor.DoRegisterDatabase2ForDataCompare, out database2));
            executor.SecondDatabase = database2;
        }

        parent.ProgressText = ZalriLio.SQLDataCompare.Common.Controller.RegistrationProgressText;
        parent.TaskName = ZalriLio.SQLDataCompare.Common.Controller.RegistrationTaskText;
        parent.SetTasks(tasks);
        return parent;
    }

    private ProgressTask CreateMigrationSqlTask()
    {
        return new ZalriLio.Legacy.ProgressTasks.ProgressTask(executor.CreateMigrationSql, executor.Session)
        {
            ProgressText = ZalriLio.SQLDataCompare.Common.Controller.GeneratingMigrationSqlProgressText,
            TaskName = ZalriLio.SQLDataCompare.Common.Controller.GeneratingMigrationSqlTaskText
        };
    }

    private ProgressTask CreateSynchronizeDatabasesTask()
    {
        return new ZalriLio.Legacy.ProgressTasks.ProgressTask(executor.SynchronizeDatabase, executor.Session)
        {
            TaskName = ZalriLio.SQLDataCompare.Common.Controller.SyncDatabaseTaskText,
            ProgressText = ZalriLio.SQLDataCompare.Common.Controller.SyncDatabaseProgressText
        };
    }

    private ProgressTask CreateCompareDatabasesTask()
    {
        return new ZalriLio.Legacy.ProgressTasks.ProgressTask(executor.DoCompareDatabases, executor.Session)
        {
            TaskName = ZalriLio.SQLDataCompare.Common.Controller.ComparingDatabaseTaskText, ProgressText = ZalriLio.SQLDataCompare.Common.Controller.ComparingDatabaseProgressText
        };
    }

    /// <summary>
    /// A BackupDatabaseSource gets a BackupSetDatabase; a LiveDatabaseSource and any other source
    /// get a plain Database. The database is the task's second argument, and the source label
    /// becomes the task name and is formatted into the progress text.
    /// </summary>
    private static ProgressTask CreateRegisterDatabaseTask(IDataSource source, ZalriLio.Legacy.ProgressTasks.ProgressTaskMethod method, out Database database)
    {
        if (source is LiveDatabaseSource)
        {
            database = new Database();
        }
        else if (source is BackupDatabaseSource)
        {
            database = new BackupSetDatabase();
        }
        else
        {
            database = new Database();
        }

        ProgressTask task = new ZalriLio.Legacy.ProgressTasks.ProgressTask(method, database);
        string label = ProjectFileHelper.SourceLabel(source);
        task.TaskName = label;
        task.ProgressText = string.Format(ZalriLio.SQLDataCompare.Common.Controller.RegistrationDetailText, label);
        return task;
    }

    private ProgressTask CreateExportDataTask()
    {
        return new ProgressTask(GetCoordinator().Export, GetCoordinator())
        {
            TaskName = ZalriLio.SQLDataCompare.Common.Controller.ExportTaskText, ProgressText = ZalriLio.SQLDataCompare.Common.Controller.ExportProgressText
        };
    }

    private ProgressTask CreateSchemaMappingsTask()
    {
        // Options are copied when the task is built, so a later change to Project.DCOptions before
        // the run is not picked up.
        executor.TableMappings.Options = Project.DCOptions;
        return new ProgressTask(executor.DoCreateSchemaMappings, executor)
        {
            TaskName = ZalriLio.SQLDataCompare.Common.Controller.CreateMappingsTaskText, ProgressText = ZalriLio.SQLDataCompare.Common.Controller.CreateMappingsProgressText
        };
    }

    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// With disposing false, as from the finalizer, nothing is released here. Clearing a database
    /// through its setter also clears its ownership flag. Nulling executor makes a second Dispose
    /// skip the whole block.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (executor != null)
            {
                if (GetSourceDatabase() != null && GetOwnsDatabase1())
                {
                    GetSourceDatabase().Dispose();
                    SetSourceDatabase((Database) null);
                }

                if (GetTargetDatabase() != null && GetOwnsDatabase2())
                {
                    GetTargetDatabase().Dispose();
                    SetTargetDatabase((Database) null);
                }

                executor.Dispose();
                executor = null;
            }

            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Calls Dispose(false), which does nothing in this class; only an override of Dispose(bool)
    /// can act here.
    /// </summary>
    ~ControllerBase()
    {
        Dispose(false);
    }

    internal void ResetInternalState()
    {
        executor.ReleaseBlocks();
    }

    /// <summary>
    /// An ICancellable whose CancelOperation does nothing and whose Status always reads null and
    /// ignores assignment.
    /// </summary>
    public class NullCancellable :
        ICancellable
    {
        public void CancelOperation()
        {
        }

        public StatusEventHandler Status
        {
            get { return null; }
            set { }
        }
    }
}
