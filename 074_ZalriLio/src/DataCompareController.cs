/*
 * Coordinates a two-database data comparison by holding both databases, the schema mappings, a
 * comparison session and an SQL provider. The usual sequence is to register each database against
 * its project data source, then compare; comparing first rebuilds the mappings and replays the
 * project's recorded table selections. Next, migration SQL is generated for the current direction,
 * and finally the target is synchronised. The project's Direction decides which of the paired
 * forward and reverse block, message, warning and action fields a generation fills. It also picks
 * which database and data source count as the target. Almost every member reads the parent
 * project, so a parent must be supplied for anything beyond construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using ZalriLio.SQLDataCompare.Common;
using ZalriLio.SQLDataCompare.Engine;
using Project = ZalriLio.DalbeBex.Engine.Project;
using SynchronizationDirection = ZalriLio.Compare.CommonUI.Shared.Model.SynchronizationDirection;
using BlockExecutor = ZalriLio.DalbeBex.Engine.BlockExecutor;
using SelectTableEvent = ZalriLio.SQLDataCompare.Engine.SelectTableEvent;
using MappingOptions = ZalriLio.SQLDataCompare.Engine.MappingOptions;

internal class DataCompareController: ICancellable, IDisposable {
    private Database firstDatabase;
    private Database secondDatabase;
    private SchemaMappings mappings;
    private ComparisonSession session;
    protected readonly SqlProvider sqlProvider;
    protected ControllerBase projectContext;
    /// <summary>
    /// Forward and reverse results are kept side by side so that generating one direction leaves
    /// the other direction's script and messages intact.
    /// </summary>
    private ExecutionBlock forwardBlock;
    private ExecutionBlock reverseBlock;
    private ZalriLio.DalbeBex.Engine.Messages forwardMessages;
    private ZalriLio.DalbeBex.Engine.Messages reverseMessages;
    private ZalriLio.DalbeBex.Engine.Messages forwardWarnings;
    private ZalriLio.DalbeBex.Engine.Messages reverseWarnings;
    /// <summary>
    /// Keyed by table name; an entry that is a DifferenceTracker restricts which records SyncRecord
    /// lets through, and a table with no such entry migrates every record.
    /// </summary>
    private readonly Hashtable tableHandlers;
    private readonly Hashtable tableStates;
    private readonly BlockExecutor executor;
    private bool suppressed;
    /// <summary>
    /// Starts as an empty instance; CreateMigrationSql uses it to fill a target database that has
    /// no DbInfo, and SynchroniseScripts replaces it.
    /// </summary>
    private ScriptDatabaseInformation scriptInfo = new ScriptDatabaseInformation();
    /// <summary>
    /// When false, migration SQL is built with no selection delegate, so SyncRecord and the table
    /// handlers are not consulted at all.
    /// </summary>
    private bool selectionEnabled = true;
    private SortedDictionary<String, ScriptSynchronizationAction> forwardActions;
    private SortedDictionary<String, ScriptSynchronizationAction> reverseActions;
    private List<UserActionWarning> userActionWarnings;
    /// <summary>
    /// Copy of the mappings taken right after each rebuild, before user actions are replayed into
    /// the live mappings; EffectiveMappings decides which one is returned.
    /// </summary>
    private SchemaMappings originalMappings;
    private bool cancelled;
    private StatusEventHandler status;

    public DataCompareController(): this(null) { }

    /// <summary>
    /// The parameterless constructor passes null; the provider then starts without options until
    /// they are assigned before use.
    /// </summary>
    public DataCompareController(ControllerBase parent) {
        mappings = new SchemaMappings();
        session = new ComparisonSession();
        executor = new BlockExecutor();
        // With no parent the provider gets null options, and every member that reads
        // projectContext.Project would then throw NullReferenceException.
        sqlProvider = new SqlProvider(parent != null ? parent.Project.DCOptions : null);
        tableHandlers = new Hashtable();
        tableStates = new Hashtable();
        projectContext = parent;
    }

    public ScriptDatabaseInformation ScriptInfo {
        get {
            return scriptInfo;
        }
        set {
            // Null is refused because CreateMigrationSql may assign this object as a database's
            // DbInfo.
            if (value == null)
                throw new ArgumentNullException("value");
            scriptInfo = value;
        }
    }

    public Project Project {
        get {
            return projectContext.Project;
        }
    }

    public BlockExecutor Executor {
        get {
            return executor;
        }
    }

    public ZalriLio.DalbeBex.Engine.Messages ForwardMessages {
        get {
            return forwardMessages;
        }
    }

    public ZalriLio.DalbeBex.Engine.Messages ReverseMessages {
        get {
            return reverseMessages;
        }
    }

    public ZalriLio.DalbeBex.Engine.Messages ForwardWarnings {
        get {
            return forwardWarnings;
        }
    }

    public ZalriLio.DalbeBex.Engine.Messages ReverseWarnings {
        get {
            return reverseWarnings;
        }
    }

    public SortedDictionary<String, ScriptSynchronizationAction> ForwardActions {
        get {
            return forwardActions;
        }
    }

    public SortedDictionary<String, ScriptSynchronizationAction> ReverseActions {
        get {
            return reverseActions;
        }
    }

    public ExecutionBlock ForwardBlock {
        get {
            return forwardBlock;
        }
    }

    public ExecutionBlock ReverseBlock {
        get {
            return reverseBlock;
        }
    }

    /// <summary>
    /// Disposes and clears both blocks along with their messages and warnings, but forwardActions
    /// and reverseActions keep their last values.
    /// </summary>
    internal void ReleaseBlocks() {
        if (forwardBlock != null) {
            forwardBlock.Dispose();
        }
        forwardBlock = null;
        if (reverseBlock != null) {
            reverseBlock.Dispose();
        }
        reverseBlock = null;
        forwardMessages = null;
        reverseMessages = null;
        forwardWarnings = null;
        reverseWarnings = null;
    }

    public ExecutionBlock ActiveBlock {
        get {
            // Any direction other than Forwards is treated as reverse, here and in ActiveMessages,
            // TargetDatabase and TargetDataSource.
            if (projectContext.Project.Direction != SynchronizationDirection.Forwards)
                return ReverseBlock;
            else
                return ForwardBlock;
        }
    }

    public ZalriLio.DalbeBex.Engine.Messages ActiveMessages {
        get {
            if (projectContext.Project.Direction != SynchronizationDirection.Forwards)
                return ReverseMessages;
            else
                return ForwardMessages;
        }
    }

    public Hashtable TableHandlers {
        get {
            return tableHandlers;
        }
    }

    internal Hashtable TableStates {
        get {
            return tableStates;
        }
    }

    /// <summary>
    /// Forwards makes the second database the target; any other direction makes the first database
    /// the target.
    /// </summary>
    public Database TargetDatabase {
        get {
            if (projectContext.Project.Direction != SynchronizationDirection.Forwards)
                return FirstDatabase;
            else
                return SecondDatabase;
        }
    }

    /// <summary>
    /// Mirrors TargetDatabase by choosing DataSource2 for Forwards and DataSource1 otherwise;
    /// SynchronizeDatabase writes to this source.
    /// </summary>
    public IDataSource TargetDataSource {
        get {
            if (projectContext.Project.Direction != SynchronizationDirection.Forwards)
                return projectContext.Project.DataSource1;
            else
                return projectContext.Project.DataSource2;
        }
    }

    public Database FirstDatabase {
        get {
            return firstDatabase;
        }
        set {
            firstDatabase = value;
        }
    }

    public Database SecondDatabase {
        get {
            return secondDatabase;
        }
        set {
            secondDatabase = value;
        }
    }

    public TableMappings TableMappings {
        get {
            // Recreates empty mappings if Mappings was set to null, so this getter never returns
            // through a null reference.
            if (mappings == null)
                mappings = new SchemaMappings();
            return mappings.TableMappings;
        }
    }

    public ComparisonSession Session {
        get {
            return session;
        }
        // Disposes the session being replaced, so no caller should keep using the previous
        // instance after assigning a new one.
        internal set {
            if (session != null) {
                session.Dispose();
            }
            session = value;
        }
    }

    public SqlProvider Provider {
        get {
            return sqlProvider;
        }
    }

    public TableDifferences TableDifferences {
        get {
            return session.TableDifferences;
        }
    }

    public SchemaMappings Mappings {
        get {
            return mappings;
        }
        set {
            mappings = value;
        }
    }

    /// <summary>
    /// Builds fresh mappings on every call, discarding any earlier ones, and gives both the
    /// mappings and the session the project's current DCOptions.
    /// </summary>
    public virtual void DoCreateSchemaMappings() {
        mappings = new SchemaMappings();

        mappings.Options = projectContext.Project.DCOptions;
        session.Options = projectContext.Project.DCOptions;

        // With only one database, name-based automapping is switched on so the single database can
        // still be mapped, passing null for the second side.
        if (secondDatabase == null) {
            mappings.Options.MappingOptions |= MappingOptions.AutomapOnName;
            mappings.CreateMappings(firstDatabase, null);
            // After mapping, the parent's ownership flag is cleared for each database that was
            // mapped.
            projectContext.SetOwnsDatabase1(false);
        } else {
            mappings.CreateMappings(firstDatabase, secondDatabase);
            projectContext.SetOwnsDatabase1(false);
            projectContext.SetOwnsDatabase2(false);
        }
        // Snapshot taken before ApplyUserActions or ReplayUserActions modify the mappings.
        originalMappings = new SchemaMappings(mappings);
    }

    internal SchemaMappings EffectiveMappings {
        get {
            // Once the project is not dirty the snapshot is dropped for good, and the live
            // mappings are returned until the next rebuild takes a new snapshot.
            if (!projectContext.Project.Dirty)
                originalMappings = null;
            return originalMappings ?? mappings;
        }
    }

    /// <summary>
    /// After the provider synchronises, the target database's DbInfo is copied into both the target
    /// folder source and scriptInfo; the cast requires the target to be a FolderDataSource and
    /// otherwise throws InvalidCastException.
    /// </summary>
    public virtual void SynchroniseScripts() {
        sqlProvider.Synchronize();
        if (Project.Direction == SynchronizationDirection.Forwards) {
            ((FolderDataSource)Project.DataSource2).DatabaseInformation = scriptInfo = secondDatabase.DbInfo;
        } else {
            ((FolderDataSource)Project.DataSource1).DatabaseInformation = scriptInfo = firstDatabase.DbInfo;
        }
    }

    public virtual void DisposeOfSyncInfo() {
        if (sqlProvider != null) {
            sqlProvider.DisposeOfSyncInfo();
        }
    }

    /// <summary>
    /// A null database is skipped silently; folder sources register by path and stored database
    /// information, while live and backup sources register through their connection properties.
    /// </summary>
    protected virtual void DoRegisterDatabaseForDataCompare(Database database, IDataSource dataSource) {
        if (database == null) {
            return;
        }

        // This engine's registration options hold no case or isolation flags: its defaults.
        ZalriLio.DalbeBex.Engine.Options options = ZalriLio.DalbeBex.Engine.Options.Default;

        if (dataSource is FolderDataSource) {
            FolderDataSource scriptDataSource = (FolderDataSource)dataSource;
            database.Register(scriptDataSource.Path, scriptDataSource.DatabaseInformation, options);
        } else if (dataSource is LiveDatabaseSource) {
            database.RegisterForDataCompare(((LiveDatabaseSource)dataSource).ToConnectionProperties(), options);
        } else if (dataSource is BackupDatabaseSource) {
            database.RegisterForDataCompare(((BackupDatabaseSource)dataSource).ToConnectionProperties(), options);
        } else {
            // Any other source type is rejected, which the Database1 and Database2 wrappers turn
            // into disposal of that database.
            throw new ArgumentException("Unknown datasource type");
        }
    }

    /// <summary>
    /// On failure the first database is disposed and set to null before the exception is rethrown
    /// with its original stack, so later steps see no database rather than a half-registered one.
    /// </summary>
    public virtual void DoRegisterDatabase1ForDataCompare() {
        try {
            DoRegisterDatabaseForDataCompare(firstDatabase, projectContext.Project.DataSource1);
        } catch (Exception) { // Exception thrown
            if (firstDatabase != null) {
                firstDatabase.Dispose();
                firstDatabase = null;
            }
            throw;
        }
    }

    public virtual void CreateFolderSynchronisationActions() {
        CreateMigrationSql();
    }

    public virtual void DoRegisterDatabase2ForDataCompare() {
        try {
            DoRegisterDatabaseForDataCompare(secondDatabase, projectContext.Project.DataSource2);
        } catch (Exception) { // Exception thrown
            if (secondDatabase != null) {
                secondDatabase.Dispose();
                secondDatabase = null;
            }
            throw;
        }
    }

    public virtual void DoCompareDatabases() {
        // The tracker is tied to the session so that comparison progress is reported under the
        // connecting message.
        ZalriLio.Legacy.ProgressTasks.ProgressPercentageTracker tracker = new ZalriLio.Legacy.ProgressTasks.ProgressPercentageTracker(session);

        tracker.Message = Controller.ComparingDatabasesConnectMessage;

        session.Options = projectContext.Project.DCOptions;

        // Mappings are rebuilt and user actions replayed before every comparison, so edits made to
        // Mappings since the last rebuild are lost.
        ApplyUserActions();

        session.CompareDatabases(firstDatabase, secondDatabase, mappings, projectContext.Project.SessionSettings);
        // Stamped with local time, and only after CompareDatabases returns; a comparison that
        // throws leaves the previous value.
        projectContext.Project.LastCompared = DateTime.Now;
    }

    public virtual void ApplyUserActions() {
        DoCreateSchemaMappings();
        // The replay receives mappings by ref and may replace the instance; its warnings overwrite
        // those from any earlier replay.
        userActionWarnings = DataCompareUserActions.ReplayUserActions(projectContext.Project.DataSelectTableActions, projectContext.Project.DataSource1, projectContext.Project.DataSource2, ref mappings);
    }

    /// <summary>
    /// Same rebuild and replay as ApplyUserActions, but with a caller-supplied action list in place
    /// of the project's own.
    /// </summary>
    public void ReplayUserActions(IList<SelectTableEvent> value) {
        DoCreateSchemaMappings();
        userActionWarnings = DataCompareUserActions.ReplayUserActions(value, projectContext.Project.DataSource1, projectContext.Project.DataSource2, ref mappings);
    }

    protected internal List<UserActionWarning> UserActionWarnings {
        get {
            return userActionWarnings;
        }
        protected set {
            userActionWarnings = value;
        }
    }

    /// <summary>
    /// Selection delegate for migration: true means the record is scripted, and a DifferenceTracker
    /// answers from the record's bookmark and results store type.
    /// </summary>
    protected virtual bool SyncRecord(ZalriLio.SQLDataCompare.Engine.SynchronizationRecord syncRecordObject) {
        DifferenceTracker results = tableHandlers[syncRecordObject.TableName] as DifferenceTracker;

        if (results == null) {
            return true; //not a user selectable table, so always migrate
        } else {
            return results.HasDifference(syncRecordObject.Bookmark, syncRecordObject.ResultsStoreType);
        }
    }

    public virtual void CreateMigrationSql() {
        session.Options = projectContext.Project.DCOptions;
        sqlProvider.Options = projectContext.Project.DCOptions;
        ExecutionBlock block;
        try {
            //check developer has not messed up
            if (projectContext.Project.Direction == SynchronizationDirection.Forwards) {
                // A target database with no DbInfo would have nothing to script against, so it
                // receives scriptInfo; for Forwards the target is Database2, otherwise Database1.
                if (session.Database2 != null && session.Database2.DbInfo == null) {
                    session.Database2.DbInfo = scriptInfo;
                }
            } else {
                if (session.Database1 != null && session.Database1.DbInfo == null) {
                    session.Database1.DbInfo = scriptInfo;
                }
            }
            // Passed to the provider as true only for Forwards.
            bool overwrite = (projectContext.Project.Direction == SynchronizationDirection.Forwards); //get forward script if doing normal

            if (selectionEnabled) {
                block = sqlProvider.GetMigrationSQL(session, new SelectionDelegate(this.SyncRecord), overwrite);
            } else {
                block = sqlProvider.GetMigrationSQL(session, null, overwrite);
            }
        } catch {
            // On failure the provider's own block is disposed before rethrowing, and the stored
            // forward and reverse blocks stay as they were.
            if (sqlProvider.Block != null) {
                sqlProvider.Block.Dispose();
            }
            throw;
        }

        // Only the current direction's block is swapped: the old one is disposed first and the
        // provider's messages, warnings and actions are captured with the new one.
        if (projectContext.Project.Direction == SynchronizationDirection.Forwards) {
            if (forwardBlock != null) {
                forwardBlock.Dispose();
            }
            forwardBlock = block;
            forwardMessages = sqlProvider.Messages;
            forwardWarnings = sqlProvider.Warnings;
            forwardActions = sqlProvider.Actions;
        } else { // backward
            if (reverseBlock != null) {
                reverseBlock.Dispose();
            }
            reverseBlock = block;
            reverseMessages = sqlProvider.Messages;
            reverseWarnings = sqlProvider.Warnings;
            reverseActions = sqlProvider.Actions;
        }
    }

    public virtual void SynchronizeDatabase() {
        sqlProvider.Synchronize(TargetDataSource);
    }

    internal void ClearTableHandlers() {
        tableHandlers.Clear();
    }

    public void CancelOperation() {
        cancelled = true;
    }

    public StatusEventHandler Status {
        get {
            return status;
        }
        set {
            status = value;
        }
    }

    public bool IsSuppressed {
        get {
            return suppressed;
        }
        set {
            suppressed = value;
        }
    }

    /// <summary>
    /// When called from the finalizer (disposing false) nothing is released, because the session
    /// and blocks may already have been finalised; both paths suppress finalisation.
    /// </summary>
    protected void ReleaseResources(bool disposing) {
        if (disposing) {
            // Cleanup managed resources
            if (session != null) {
                session.Dispose();
            }
            if (forwardBlock != null) {
                forwardBlock.Dispose();
            }
            forwardBlock = null;
            if (reverseBlock != null) {
                reverseBlock.Dispose();
            }
            reverseBlock = null;
        }
        GC.SuppressFinalize(this);
    }

    public void Dispose() {
        this.ReleaseResources(true);
    }

    ~DataCompareController() {
        this.ReleaseResources(false);
    }

    /// <summary>
    /// Write-only; CreateMigrationSql reads the field to decide whether SyncRecord filters records.
    /// </summary>
    public bool SelectionEnabled {
        set {
            selectionEnabled = value;
        }
    }
}
