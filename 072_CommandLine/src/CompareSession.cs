/*
 * Drives one comparison of two database sources for the command line. It registers each side's
 * data source into a Database, builds owner mappings and replays the project's saved table and
 * selection choices, then compares the sides into Differences. A Work turns those differences into
 * a dependency graph and then into either a SQL execution block or script-folder synchronization
 * actions. The project's Direction picks the side throughout: LeftToRight uses the horizontal
 * fields and targets side 2, and any other direction uses the vertical fields and targets side 1.
 * Steps must run in order, because each one reads state that the previous one leaves in the
 * session's fields. The session disposes the databases, both sets of mappings and every execution
 * block it has made.
 */
using SynchronizationDirection = ZalriLio.Compare.CommonUI.Shared.Model.SynchronizationDirection;
using System;
using System.IO;
using System.Collections.Generic;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.UIProject;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SqlChangeset.Common;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

internal class CompareSession : DisposableBase, ICancellable
{

    #region Members

    /// <summary>
    /// Describes the scripts folder for GenerateFolderSynchronizationActions; it starts as a
    /// default instance and the ScriptDatabaseInfo setter rejects null, so it is never null.
    /// </summary>
    private ScriptDatabaseInformation _scriptDatabaseInformation = new ScriptDatabaseInformation();
    /// <summary>
    /// Set by CancelOperation and read by IsCancelRequested; nothing in this class resets it, so
    /// once set it stays set for the life of the session.
    /// </summary>
    private bool mbCancelInProgress;
    private Database _database1;
    private Database _database2;
    /// <summary>
    /// Working copy of the base owner mappings with the table selections applied. CompareWith and
    /// the database mappers use this copy, while the base stays unchanged so that a replay can
    /// start again from it.
    /// </summary>
    private DalbeBexOwnerMappings _mappedOwnerMappings;
    private CancellationRelay _databaseMapper;
    // This engine's ProcessDifferences only builds the dependency graph and GenerateSql is a step
    // of its own, so the older engine's dependencies-only option adds nothing here.
    private static readonly ZalriLio.DalbeBex.Engine.Options GenerateDependenciesOnly = ZalriLio.DalbeBex.Engine.Options.None;
    protected ProjectTaskRunner host;
    /// <summary>
    /// Null until DoCompareDatabases runs, and null again after Dispose; difference holds the one
    /// item chosen through SelectedDifference for CreateSingleDifferenceSQL.
    /// </summary>
    protected Differences differences;
    protected Difference difference;

    /// <summary>
    /// Folder actions from the last CreateFolderSynchronisationActions for each direction, so a
    /// change of Direction reads the matching set.
    /// </summary>
    private ScriptSynchronizationActions _directionHorizontalScriptSynchronizationActions;
    private ScriptSynchronizationActions _directionVerticalScriptSynchronizationActions;

    /// <summary>
    /// Shared by the dependency and generation steps. CreateSingleDifferenceSQL replaces it with a
    /// new instance, so a reference taken earlier still points at the old one.
    /// </summary>
    private Work _work = new Work();

    /// <summary>
    /// CreateDependencies sets both flags. A generation step skips ProcessDifferences only when it
    /// finds both flags true, which means the graph in _work is current. CreateSQLFromDependencies
    /// clears this flag, and CreateSingleDifferenceSQL clears both.
    /// </summary>
    private bool _freeToMix = false;
    private bool _testFreeToMix = false;
    private DalbeBexOwnerMappings _dalbeBexOwnerMappings;
    private IEnumerable<IDeploymentMessage> _horizontalMessages;
    private IEnumerable<IDeploymentMessage> _verticalMessages;
    private IEnumerable<IDeploymentMessage> _horizontalWarnings;
    private IEnumerable<IDeploymentMessage> _verticalWarnings;
    private IExecutionBlock _horizontalExecutionBlock;
    private IExecutionBlock _verticalExecutionBlock;
    /// <summary>
    /// Every execution block made by this session, kept so Dispose can release them; a block is
    /// added on each SQL generation, including single-difference ones.
    /// </summary>
    private readonly List<IExecutionBlock> _executionBlocks = new List<IExecutionBlock>();
    private readonly ZalriLio.DalbeBex.Engine.BlockExecutor _blockExecutor = new ZalriLio.DalbeBex.Engine.BlockExecutor();
    private StatusEventHandler _statusEventHandler = null;
    private bool _isRunning;

    #endregion

    #region Public Properties

    /// <summary>
    /// The runner supplies the Project whose data sources, options and direction every step reads.
    /// </summary>
    public CompareSession(ProjectTaskRunner parent)
    {
        host = parent;
    }

    internal DalbeBexOwnerMappings DalbeBexOwnerMappings
    {
        get { return _dalbeBexOwnerMappings; }
        private set { _dalbeBexOwnerMappings = value; }
    }

    public ProjectTaskRunner Host
    {
        get { return host; }
        set { host = value; }
    }

    public Project Project
    {
        get { return host.Project; }
    }

    public ScriptDatabaseInformation ScriptDatabaseInfo
    {
        get
        {
            return _scriptDatabaseInformation;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");

            _scriptDatabaseInformation = value;
        }
    }

    public DalbeBexOwnerMappings OwnerMappings
    {
        get { return DalbeBexOwnerMappings; }
        set { DalbeBexOwnerMappings = value; }
    }

    public CancellationRelay DatabaseMapper
    {
        get { return _databaseMapper; }
        set { _databaseMapper = value; }
    }

    public List<IExecutionBlock> ExecutionBlocks
    {
        get { return _executionBlocks; }
    }

    public IEnumerable<IDeploymentMessage> HorizontalMessages
    {
        get { return _horizontalMessages; }
        private set { _horizontalMessages = value; }
    }

    public IEnumerable<IDeploymentMessage> VerticalMessages
    {
        get { return _verticalMessages; }
        private set { _verticalMessages = value; }
    }

    public IEnumerable<IDeploymentMessage> HorizontalWarnings
    {
        get { return _horizontalWarnings; }
        private set { _horizontalWarnings = value; }
    }

    public IEnumerable<IDeploymentMessage> VerticalWarnings
    {
        get { return _verticalWarnings; }
        private set { _verticalWarnings = value; }
    }

    public IExecutionBlock HorizontalExecutionBlock
    {
        get { return _horizontalExecutionBlock; }
        private set { _horizontalExecutionBlock = value; }
    }

    public IExecutionBlock VerticalExecutionBlock
    {
        get { return _verticalExecutionBlock; }
        private set { _verticalExecutionBlock = value; }
    }

    public ZalriLio.DalbeBex.Engine.BlockExecutor BlockExecutor
    {
        get { return _blockExecutor; }
    }

    public Work Work
    {
        get { return _work; }
    }

    public Differences Differences
    {
        get { return differences; }
    }

    public Difference SelectedDifference
    {
        set { difference = value; }
    }

    public IDictionary<Difference, HashSet<Difference>> Dependencies
    {
        get { return _work.Dependencies; }
    }

    /// <summary>
    /// LeftToRight reads the horizontal set and any other direction reads the vertical one; each is
    /// null until CreateFolderSynchronisationActions has run for that direction.
    /// </summary>
    public ScriptSynchronizationActions ScriptSynchronizationActions
    {
        get
        {
            if (host.Project.Direction != SynchronizationDirection.LeftToRight)
                return _directionVerticalScriptSynchronizationActions;
            
            return _directionHorizontalScriptSynchronizationActions;
        }
    }

    public IExecutionBlock CurrentExecutionBlock
    {
        get
        {
            if (host.Project.Direction != SynchronizationDirection.LeftToRight)
                return VerticalExecutionBlock;
            
            return HorizontalExecutionBlock;
        }
        // Writes to the same per-direction slot that the getter reads.
        set
        {
            if (host.Project.Direction == SynchronizationDirection.LeftToRight)
                HorizontalExecutionBlock = value; 
            else
                VerticalExecutionBlock = value;
        }
    }

    /// <summary>
    /// The target side: side 2 for LeftToRight, side 1 otherwise. SynchronizeDatabase takes its
    /// connection from here.
    /// </summary>
    public Database Database
    {
        get
        {
            if (host.Project.Direction != SynchronizationDirection.LeftToRight)
                return Database1;
            
            return Database2;
        }
    }

    /// <summary>
    /// The data source of the same target side that Database returns.
    /// </summary>
    public IDataSource DataSource
    {
        get
        {
            if (host.Project.Direction != SynchronizationDirection.LeftToRight)
                return host.Project.DataSource1;
            
            return host.Project.DataSource2;
        }
    }

    /// <summary>
    /// The side mapped by the last CreateMappedDatabase step, with its owners renamed to the other
    /// side's; null before that step.
    /// </summary>
    public Database MappedDatabase { get; private set; }

    // The objects that cancel the tasks' steps: the engine's Work and Database (through 022's
    // bridge to its legacy ICancellable). A scripts folder's actions are made only while their
    // step runs, so those steps are cancelled through the session.
    public ICancellable CreateDependenciesExecutable
    {
        get { return ZalriLio.Legacy.ProgressTasks.CancellableBridge.For(_work); }
    }

    public ICancellable CreateSingleDifferenceSQLExecutable
    {
        get { return ZalriLio.Legacy.ProgressTasks.CancellableBridge.For(_work); }
    }

    public ICancellable SchemaBasedCompareTaskCanceller
    {
        get { return ZalriLio.Legacy.ProgressTasks.CancellableBridge.For(_database1); }
    }

    public ICancellable CheckFolderActionsExecutable
    {
        get { return this; }
    }

    public ICancellable ScriptSynchronisationActionsExecutable
    {
        get { return this; }
    }

    public Database Database1
    {
        get { return _database1; }
        set { _database1 = value; }
    }

    public Database Database2
    {
        get { return _database2; }
        set { _database2 = value; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Every overload clears the owner mappings, so the next replay step builds them again from the
    /// newly registered databases instead of reusing mappings made for the earlier ones.
    /// </summary>
    protected internal virtual void DoRegisterDatabaseForCompare(Database database, BackupDatabaseSource dataSource)
    {
        DalbeBexOwnerMappings = null;
        database.Register(dataSource.ToConnectionProperties(), Host.Project.ComparisonOptions);
    }

    protected internal virtual void DoRegisterDatabaseForCompare(Database database, LiveDatabaseSource dataSource)
    {
        DalbeBexOwnerMappings = null;
        database.Register(dataSource.ToConnectionProperties(), Host.Project.ComparisonOptions);
    }

    /// <summary>
    /// A snapshot is loaded from its file; unlike the other sources, no comparison options are
    /// passed in.
    /// </summary>
    protected internal virtual void DoRegisterDatabaseForCompare(Database database, SnapshotSource dataSource)
    {
        DalbeBexOwnerMappings = null;
        database.LoadFromDisk(dataSource.FileName);
    }

    protected internal virtual void DoRegisterDatabaseForCompare(Database database, FolderDataSource dataSource)
    {
        DalbeBexOwnerMappings = null;
        database.Register(dataSource.Path, dataSource.DatabaseInformation,  Host.Project.ComparisonOptions);
    }

    /// <summary>
    /// Tests the runtime type in this order and uses the first match; any other type throws
    /// ArgumentException.
    /// </summary>
    protected internal virtual void DoRegisterDatabaseForCompare(Database database, IDataSource dataSource)
    {
        DalbeBexOwnerMappings = null;
		if (dataSource is LiveDatabaseSource)
			DoRegisterDatabaseForCompare(database, (LiveDatabaseSource)dataSource);
		else if (dataSource is SnapshotSource)
			DoRegisterDatabaseForCompare(database, (SnapshotSource)dataSource);
        else if (dataSource is FolderDataSource)
            DoRegisterDatabaseForCompare(database, (FolderDataSource) dataSource);
		else if (dataSource is BackupDatabaseSource)
			DoRegisterDatabaseForCompare(database, (BackupDatabaseSource)dataSource);
		else
			throw new ArgumentException(@"dataSource is not a recognised type", "dataSource");
    }

    /// <summary>
    /// Only a scripts folder source is refreshed from source control; any other source returns at
    /// once. Connection failures and remoting failures are both rethrown as
    /// SourceControlConnectionException, with the same message and the original as the inner
    /// exception, so callers handle one type.
    /// </summary>
    protected internal virtual void DoGetLatestVersion(Database database, IDataSource dataSource)
    {
        var folderDataSource = dataSource as FolderDataSource;
        if (folderDataSource == null)
            return;

        try
        {
            // The connection is disposed whether or not getting the latest version succeeds.
            using (SourceControlConnection sourceControlConnection = SourceControlConnection.Open())
            {
                sourceControlConnection.FormPositioning.RefocusForm();
                sourceControlConnection.ChangeList.GetLatestVersion(folderDataSource.Path);
            }
        }
        catch (SourceControlConnectionException ex)
        {
            throw new SourceControlConnectionException(
                "SQL Changeset must be running to get latest version",
                ex);
        }
        catch (System.Runtime.Remoting.RemotingException ex)
        {
            throw new SourceControlConnectionException(
                "SQL Changeset must be running to get latest version",
                ex);
        }
    }

    public virtual void DoGetLatestVersionOf1()
    {
        DoGetLatestVersion(_database1, host.Project.DataSource1);
    }

    public virtual void DoGetLatestVersionOf2()
    {
        DoGetLatestVersion(_database2, host.Project.DataSource2);
    }

    /// <summary>
    /// The database field for that side must be set beforehand, because the overloads call into the
    /// database object directly.
    /// </summary>
    public virtual void DoRegisterDatabase1ForCompare()
    {
        DoRegisterDatabaseForCompare(_database1, host.Project.DataSource1);
    }

    public virtual void DoRegisterDatabase2ForCompare()
    {
        DoRegisterDatabaseForCompare(_database2, host.Project.DataSource2);
    }

    /// <summary>
    /// Compares the specified databases
    /// </summary>
    public virtual void DoCompareDatabases()
    {
        differences = _database1.CompareWith(_database2, Host.Project.ComparisonOptions, _mappedOwnerMappings);
        host.Project.LastCompared = DateTime.Now;
    }

    /// <summary>
    /// Fills a missing side with an empty target made from the other side, so at least one database
    /// must be set. It then builds fresh base mappings from both sides, using side 1's case
    /// sensitivity.
    /// </summary>
    private void MigrateToEngineV2IfNeeded()
    {
        //create a empty database if one is missing
        if (_database2 == null)
            _database2 = _database1.CreateEmptyTarget();
        else if (_database1 == null)
            _database1 = _database2.CreateEmptyTarget();

        //create an ownership mapping
        DalbeBexOwnerMappings = new DalbeBexOwnerMappings(_database1.CaseSensitive);
        DalbeBexOwnerMappings.CreateMappings(_database1, _database2);

    }


    /// <summary>
    /// Maps the project's grouping style to a view mode, and any other style leaves None. It then
    /// reapplies the saved object selection to the current differences. The dirty flag is saved
    /// first and restored afterwards, so replaying stored choices leaves a clean project clean.
    /// </summary>
    internal virtual void ReplayObjectSelectionUserActions()
    {
        ViewMode mode = ViewMode.None;
        switch (host.Project.SCGroupingStyle)
        {
            case GroupingStyle.TypeGroupingOtherType:
                mode = ViewMode.GroupByObjectType;
                break;
            case GroupingStyle.OtherTypeGroupingType:
                mode = ViewMode.GroupByComparisonResult;
                break;
        }
        bool wasDirty = host.Project.Dirty;
        host.Project.SelectedSyncObjects.SelectDifferences(differences, mode);
        if (!wasDirty)
            host.Project.SetClean();
    }

    /// <summary>
    /// Builds the base mappings on first use, disposes the previous working copy, then makes a new
    /// copy of the base and applies the project's table actions to it. Because each replay starts
    /// from the base, replaying twice gives the same result instead of applying the actions twice.
    /// </summary>
    public virtual void ReplayOwnerMappingUserActions()
    {
        if (DalbeBexOwnerMappings == null)
            MigrateToEngineV2IfNeeded();

        if (_mappedOwnerMappings != null)
            _mappedOwnerMappings.Dispose();
        _mappedOwnerMappings = new DalbeBexOwnerMappings(DalbeBexOwnerMappings);

        CompareHelpers.ApplyTableEvents(_mappedOwnerMappings, host.Project.SelectTableActions);
    }

    /// <summary>
    /// Works like the project replay but applies the given actions, which are first copied to a new
    /// list.
    /// </summary>
    public void ReplaySelectTableActions(IList<SelectTableEvent> actions) {
        if (DalbeBexOwnerMappings == null)
            MigrateToEngineV2IfNeeded();
        _mappedOwnerMappings = new DalbeBexOwnerMappings(DalbeBexOwnerMappings) ;
        var actions2 = new List<SelectTableEvent>(actions);
        CompareHelpers.ApplyTableEvents(_mappedOwnerMappings, actions2);
    }

    /// <summary>
    /// Both mapping steps need the working copy from a replay step; this one always maps side 1.
    /// </summary>
    internal virtual void CreateMappedDatabase1()
    {
        _mappedOwnerMappings.DB1Mapper.MapDatabase(_mappedOwnerMappings);
        MappedDatabase = _mappedOwnerMappings.DB1Mapper.MappedDatabase;
    }

    /// <summary>
    /// Maps side 1 for LeftToRight and side 2 otherwise, and publishes the result as
    /// MappedDatabase.
    /// </summary>
    internal virtual void CreateMappedDatabaseSyncDirection()
    {
        DatabaseMapper mapper = Project.Direction == SynchronizationDirection.LeftToRight ? _mappedOwnerMappings.DB1Mapper : _mappedOwnerMappings.DB2Mapper;
        mapper.MapDatabase(_mappedOwnerMappings);
        MappedDatabase = mapper.MappedDatabase;
    }

    /// <summary>
    /// Builds the dependency graph in _work for the current direction and marks the implicitly
    /// selected differences. Setting both flags tells the next generation step that the graph is
    /// current and need not be rebuilt.
    /// </summary>
    public virtual void CreateDependencies()
    {
        bool horizontalDirection = (Project.Direction == SynchronizationDirection.LeftToRight);

        _work.ProcessDifferences(differences,
                                 null,
                                 Host.Project.ComparisonOptions | GenerateDependenciesOnly,
                                 horizontalDirection);
        _work.SetImplicitlySelectedDifferences(differences);
        _testFreeToMix = true;
        _freeToMix = true;
    }

    /// <summary>
    /// Generates the SQL diferences
    /// </summary>
    public virtual void CreateSQLFromDependencies()
    {
		bool horizontalDirection = (Project.Direction == SynchronizationDirection.LeftToRight);

        if ((Host.Project.ComparisonOptions & GenerateDependenciesOnly)==GenerateDependenciesOnly)
        {
            
            if (!_testFreeToMix || !_freeToMix)
            {
            _work.ProcessDifferences(differences, 
                                     null,
                                     Host.Project.ComparisonOptions,
                                     horizontalDirection);
            _testFreeToMix = true;
            _freeToMix = true;
            }

            _work.GenerateSql(differences, 
                              null,
                              Host.Project.ComparisonOptions,
                              horizontalDirection);
        }
        else
        {

            if (_testFreeToMix || !_freeToMix)
            {
            _work.ProcessDifferences(differences, 
                                     null,
                                     Host.Project.ComparisonOptions,
                                     horizontalDirection);
            _testFreeToMix = false;
            _freeToMix = true;
            }

            _work.GenerateSql(differences, 
                              null,
                              Host.Project.ComparisonOptions,
                              horizontalDirection);
        }

        // Each generated block is kept for disposal. The newest one, with its messages and
        // warnings, is stored for the direction it was made for, so SynchronizeDatabase runs the
        // block that matches Direction.
        IExecutionBlock executionBlock = _work.ExecutionBlock;
        _executionBlocks.Add(executionBlock);

        if (horizontalDirection)
        {
            HorizontalExecutionBlock = executionBlock;
            HorizontalMessages = _work.Messages;
			HorizontalWarnings = _work.Warnings;
        }
        else
        {
            VerticalExecutionBlock = executionBlock;
            VerticalMessages = _work.Messages;
			VerticalWarnings = _work.Warnings;
		}
			// Marks the graph as used, so the next generation step processes the differences
			// again.
			_freeToMix = false;
    }

    /// <summary>
    /// Builds SQL only for the difference set through SelectedDifference and keeps the block for
    /// disposal, but does not store it for either direction. It then swaps in a new Work and clears
    /// both flags, so the next step starts with no graph and processes the differences again.
    /// </summary>
    public virtual void CreateSingleDifferenceSQL()
    {
        _work.BuildFromDifferences(differences, 
			                       difference,
			                       Host.Project.ComparisonOptions,
			                       Project.Direction == SynchronizationDirection.LeftToRight);
        _executionBlocks.Add(_work.ExecutionBlock);
        _work = new Work();
        _testFreeToMix = false;
        _freeToMix = false;
    }

    /// <summary>
    /// Produces script-folder actions for the current direction from the graph, using the scripts
    /// folder information. Unlike SQL generation it leaves the flags set, so after
    /// CreateDependencies a following CreateSQLFromDependencies still reuses the same graph.
    /// </summary>
    public virtual void CreateFolderSynchronisationActions()
    {
        bool horizontalDirection = (Project.Direction == SynchronizationDirection.LeftToRight);

        if ((Host.Project.ComparisonOptions & GenerateDependenciesOnly)==GenerateDependenciesOnly)
        {
            
            if (!_testFreeToMix || !_freeToMix)
            {
            _work.ProcessDifferences(differences, 
                                     null,
                                     Host.Project.ComparisonOptions,
                                     horizontalDirection);
            _testFreeToMix = true;
            _freeToMix = true;
            }

            _work.GenerateFolderSynchronizationActions(differences,
                                                       null, 
                                                       Host.Project.ComparisonOptions,
                                                       horizontalDirection,
                                                       this._scriptDatabaseInformation);
        }
        else
        {

            if (_testFreeToMix || !_freeToMix)
            {
            _work.ProcessDifferences(differences, 
                                     null,
                                     Host.Project.ComparisonOptions,
                                     horizontalDirection);
            _testFreeToMix = false;
            _freeToMix = true;
            }

            _work.GenerateFolderSynchronizationActions(differences,
                                                       null,
                                                       Host.Project.ComparisonOptions,
                                                       horizontalDirection,
                                                       this._scriptDatabaseInformation);
        }

        // The actions, messages and warnings are stored under the direction they were made for.
        ScriptSynchronizationActions actions = _work.ScriptSynchronizationActions;

        if (horizontalDirection)
        {
            _directionHorizontalScriptSynchronizationActions = actions;
            HorizontalMessages = _work.Messages;
            HorizontalWarnings = _work.Warnings;
        }
        else
        {
            _directionVerticalScriptSynchronizationActions = actions;
            VerticalMessages = _work.Messages;
            VerticalWarnings = _work.Warnings;
        }
    }

    /// <summary>
    /// Both this and CheckFolderSynchronization act on the actions for the current Direction, so
    /// CreateFolderSynchronisationActions must have run for that direction first.
    /// </summary>
    public virtual void SynchroniseScripts()
    {
        ScriptSynchronizationActions.Execute();
    }
    public virtual void CheckFolderSynchronization()
    {
        ScriptSynchronizationActions.Check();
    }

    /// <summary>
    /// Runs the current direction's block against the target side's server and database with its
    /// stored credentials. The block must have been made by CreateSQLFromDependencies under the
    /// same Direction.
    /// </summary>
    public virtual void SynchronizeDatabase()
    {
        ConnectionProperties connectionProperties = Database.ConnectionProperties;
     
        _blockExecutor.ExecuteBlock(CurrentExecutionBlock, connectionProperties.ServerName, connectionProperties.DatabaseName, connectionProperties.IntegratedSecurity, connectionProperties.UserName, connectionProperties.Password);
    }

    /// <summary>
    /// Reports whether CancelOperation has been called; the cancellers for the folder steps return
    /// this session, so cancelling them sets this flag.
    /// </summary>
    protected bool IsCancelRequested()
    {
        return mbCancelInProgress;
    }

    public void CancelOperation()
    {
        mbCancelInProgress = true;
    }

    public StatusEventHandler Status
    {
        get { return _statusEventHandler; }
        set { _statusEventHandler = value; }
    }

    public bool IsRunning
    {
        get { return _isRunning; }
        set { _isRunning = value; }
    }

     /// <summary>
     /// Disposes each block in turn and swallows any failure, including the cast failing for a
     /// block that is not a DisposableBase, so one bad block does not stop the rest. The list is
     /// then emptied, so a second call has nothing left to dispose.
     /// </summary>
     private void CleanUpExecutionBlock()
     {
         foreach (IExecutionBlock executionBlock in _executionBlocks)
         {
             try
             {
                 ((DisposableBase)executionBlock).Dispose();
             }
             catch
             {}
         }
         _executionBlocks.Clear();
     }

    /// <summary>
    /// Releases the databases, both sets of mappings and every execution block, setting each field
    /// to null so a second Dispose skips them; the differences are only dropped.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
		if (disposing)
		{
			if (_database1 != null)
			{
				_database1.Dispose();
				_database1 = null;
			}
			if (_database2 != null)
			{
				_database2.Dispose();
				_database2 = null;
            }
            if (DalbeBexOwnerMappings != null)
            {
                DalbeBexOwnerMappings.Dispose();
                DalbeBexOwnerMappings = null;
            }
            if (_mappedOwnerMappings != null)
            {
                _mappedOwnerMappings.Dispose();
                _mappedOwnerMappings = null;
            }
			differences = null;
			CleanUpExecutionBlock();
		}
		base.Dispose (disposing);
	}
    #endregion
}
