/*
 * Hosts a grid user control that shows log entry extracts from a LogEngine. Users can check rows,
 * filter, group and move between checked rows, and the control raises events when content,
 * selection or filters change. Setup runs the engine's processing steps under a progress dialog.
 * ApplyExtracts then swaps in an extract list, subscribes to its Insertion event and rebuilds the
 * table and user name lists, while the grid pulls cell data and check state from each extract's
 * UserSelected flag. Calls arriving off the UI thread are re-sent to it with Invoke or
 * BeginInvoke, and the current engine is closed before DoSetup replaces it and when the control is
 * disposed.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.Helpers;
using ZalriLio.SQL.Controls;
using ZalriLio.SQL.Shared;
using ZalriLio.LogRescue.Project;
using ZalriLio.LogRescue.Grid;
using ZalriLio.LogRescue.UI;

using Microsoft.Win32;

internal partial class ResultsForm : System.Windows.Forms.UserControl
{
    /// <summary>
    /// Single grid that renders the extracts; its events are wired in InitializeComponent to the
    /// handlers below.
    /// </summary>
    private ZalriLio.LogRescue.Grid.LightweightGrid lightweightGrid1;
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Engine whose extracts, filter, and table and user dictionaries back the grid; null before
    /// setup and after DoEngineClose.
    /// </summary>
    private LogEngine mEngine = null;
    /// <summary>
    /// Current extract list; actual row indexes from the grid are used directly as indexes into
    /// this list.
    /// </summary>
    private ILogEntryExtractList mLogEntryEntractList;
    private Filter mFilter;
    private bool mAllowSelection = true;
    private bool mAllowGrouping = true;
    /// <summary>
    /// Set while a search-driven ApplyExtracts or an insertion update runs, and cleared in a
    /// finally block afterwards.
    /// </summary>
    private bool mDoingSearch;
    /// <summary>
    /// Sorted name and id pairs rebuilt from the engine's dictionaries; set to null when a new list
    /// is applied, so the recount creates fresh collections.
    /// </summary>
    private NamedValueCollection mTableNameList;
    private NamedValueCollection mUserNameList;
    private SearchState mSearchState = null;
    private RecoveryProject mProject;

    /// <summary>
    /// Number of extracts with UserSelected set; SetCellCheck adjusts it one step at a time and
    /// DoRecountSelectedRows rebuilds it in full.
    /// </summary>
    private int mSelectedRowCount = 0;
    /// <summary>
    /// Guards mFilteredRowCount for the ResultCount property.
    /// </summary>
    private readonly object lockMember = new object();
    /// <summary>
    /// Count of extracts the engine's filter returned in LoadFilteredResults; NavigateToExtract
    /// compares the shown list's count against it.
    /// </summary>
    private int mFilteredRowCount = 0;
    private bool mNoResults = true;
    /// <summary>
    /// Backs CanNavigate; when false, NavigateToExtract warns and refuses to move.
    /// </summary>
    private bool mCanFilter = true;
    private bool mCanSort = true;
    /// <summary>
    /// Tick of the last grid restart during insertions, used to limit those restarts to about one
    /// per second.
    /// </summary>
    private long mLastRefreshAttempt = Environment.TickCount;

    /// <summary>
    /// Columns handed to the grid by the GroupBy methods.
    /// </summary>
    private Column mTableColumn;
    private Column mUserColumn;
    private Column mOperationColumn;
    private Column mTimeColumn;
    private Column mSourceColumn;

    /// <summary>
    /// One handler instance is kept, so the same delegate is attached to and detached from each
    /// list's Insertion event and re-posted with BeginInvoke.
    /// </summary>
    private LogEntryExtractsInsertionHandler mLogEntryExtractsInsertionHandler;

    /// <summary>
    /// Raised after a row change or after a change to a row's check state.
    /// </summary>
    public event EventHandler DataChanged;
    public event EventHandler ContentRefreshed;
    public event EventHandler FilterApplied;
    public event EventHandler RowActivated;
    /// <summary>
    /// Raised with the extract of the newly current row, or with null when no row is current.
    /// </summary>
    public event ErrorHandler ExtractSelected;

    public ResultsForm()
    {
        // This call is required by the Windows.Forms Designer.
        InitializeComponent();
        // The no-match message is set after InitializeComponent, which assigns null to it.
        mLogEntryExtractsInsertionHandler = new LogEntryExtractsInsertionHandler(OnLogEntryExtractInsertion);
        lightweightGrid1.NoDataMessage = Messages.GetResourceString("MSG_NOMATCHES");
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        // Managed cleanup, including closing the engine, happens only when disposing is true.
        if( disposing )
        {
            if(components != null)
            {
                components.Dispose();
            }
            DoEngineClose();
        }
        base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(ResultsForm));
        this.lightweightGrid1 = new ZalriLio.LogRescue.Grid.LightweightGrid();
        this.SuspendLayout();
        // 
        // lightweightGrid1
        // 
        resources.ApplyResources(this.lightweightGrid1, "lightweightGrid1");
        this.lightweightGrid1.BackColor = System.Drawing.SystemColors.Window;
        this.lightweightGrid1.Border3DStyle = System.Windows.Forms.Border3DStyle.Sunken;
        this.lightweightGrid1.HighlightColor = System.Drawing.Color.Red;
        this.lightweightGrid1.HighlightSelectedCell = false;
        this.lightweightGrid1.HighlightSelectedRow = true;
        this.lightweightGrid1.Name = "lightweightGrid1";
        this.lightweightGrid1.NoDataMessage = null;
        this.lightweightGrid1.NoDataMessageColor = System.Drawing.SystemColors.ControlText;
        this.lightweightGrid1.NoDataMessageColorDisabled = System.Drawing.SystemColors.ControlDark;
        this.lightweightGrid1.RenderDisabledNoDataImage = true;
        this.lightweightGrid1.SelectedActualRow = -1;
        this.lightweightGrid1.ShowCheckboxes = true;
        this.lightweightGrid1.ShowGroupingBar = true;
        this.lightweightGrid1.ShowHorizontalLines = true;
        this.lightweightGrid1.SetCellCheck += new ZalriLio.LogRescue.Grid.SetCellCheckDelegate(this.lightweightGrid1_SetCellCheck);
        this.lightweightGrid1.Filter += new ZalriLio.LogRescue.Grid.FilterDelegate(this.lightweightGrid1_Filter);
        this.lightweightGrid1.GetCellCheckCount += new ZalriLio.LogRescue.Grid.GetCellCheckCountDelegate(this.lightweightGrid1_GetCellCheckCount);
        this.lightweightGrid1.GetData += new ZalriLio.LogRescue.Grid.GetDataDelegate(this.lightweightGrid1_GetData);
        this.lightweightGrid1.DropDown += new ZalriLio.LogRescue.Grid.DropDownDelegate(this.lightweightGrid1_DropDown);
        this.lightweightGrid1.RowChange += new ZalriLio.LogRescue.Grid.RowEventDelegate(this.lightweightGrid1_RowChange);
        this.lightweightGrid1.GetCell += new ZalriLio.LogRescue.Grid.GetCellDelegate(this.lightweightGrid1_GetCell);
        this.lightweightGrid1.GetCellCheck += new ZalriLio.LogRescue.Grid.GetCellCheckDelegate(this.lightweightGrid1_GetCellCheck);
        this.lightweightGrid1.RowDoubleClick += new ZalriLio.LogRescue.Grid.RowEventDelegate(this.lightweightGrid1_RowDoubleClick);
        // 
        // ResultsForm
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScroll = (bool)resources.GetObject("$this.AutoScroll");
        this.Controls.Add(this.lightweightGrid1);
        this.Name = "ResultsForm";
        this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Raises ExtractSelected if anyone is subscribed; the other On methods below follow the same
    /// pattern.
    /// </summary>
    protected internal void OnExtractSelected(ExtractSelectedEventArgs e)
    {
        if (ExtractSelected != null)
            ExtractSelected(this, e);
    }

    protected internal void OnContentRefreshed()
    {
        if (this.ContentRefreshed != null)
            this.ContentRefreshed(this, EventArgs.Empty);
    }

    protected internal void OnRowActivated()
    {
        if (this.RowActivated != null)
            this.RowActivated(this, EventArgs.Empty);
    }

    protected internal void OnFilterApplied()
    {
        if (this.FilterApplied != null)
            this.FilterApplied(this, EventArgs.Empty);
    }

    public bool NoResults
    {
        get
        {
            return mNoResults;
        }
    }

    public LogEngine Engine
    {
        get
        {
            return mEngine;
        }
    }

    public ILogEntryExtractList Extracts
    {
        get
        {
            return mLogEntryEntractList;
        }
    }

    public int ExtractCount
    {
        get
        {
            // Throws if no extract list has been set yet, since the list stays null until
            // SetExtracts or ApplyExtracts runs.
            return mLogEntryEntractList.Count;
        }
    }

    /// <summary>
    /// Reads and writes go through lockMember, so the count can be read from another thread.
    /// </summary>
    public int ResultCount
    {
        get
        {
            lock (lockMember)
            {
                return mFilteredRowCount;
            }
        }
        set
        {
            lock (lockMember)
            {
                mFilteredRowCount = value;
            }
        }
    }

    /// <summary>
    /// Runs the engine's three initialisation steps, choosing whether to read the live log from a
    /// per-user registry setting.
    /// </summary>
    private void SetupEngine()
    {
        // Default used when the key or value is missing or unreadable.
        bool retrieveLiveLog = true;
        try
        {
            // Any failure here, such as a missing value or one that is not an integer, is
            // swallowed and leaves the default of true; a stored 0 gives false and 3 gives true.
            using (RegistryKey rkStandardSettings = Registry.CurrentUser.OpenSubKey("Software\\ZalriLio\\SQL Log Rescue"))
            if (rkStandardSettings != null)
            {
                object o = rkStandardSettings.GetValue("Retrieve Live Log");
                int count = int.Parse(o.ToString());
                retrieveLiveLog = count > 0;
            }
        }
        catch
        {
        }

        // Steps run in this order: live database system tables, then log file processing, then
        // post-processing of the extracts.
        mEngine.InitRetrieveLiveDatabaseSysTables();
        mEngine.InitProcessLogFiles(retrieveLiveLog);
        mEngine.InitPostProcessLogEntryExtracts();
    }

    /// <summary>
    /// Errors from Close are ignored and the field is always cleared, so disposal and re-setup go
    /// on; with no engine it does nothing.
    /// </summary>
    private void DoEngineClose()
    {
        if (mEngine == null)
            return;
        try
        {
            mEngine.Close();
        }
        catch
        {
        }
        mEngine = null;
    }

    public RecoveryProject Project
    {
        get { return mProject; }
    }

    /// <summary>
    /// Closes any previous engine before storing the new one, then passes SetupEngine and the
    /// engine to a progress dialog whose texts cover start, cancel and abort.
    /// </summary>
    private void DoSetup(LogEngine engine, RecoveryProject project)
    {
        DoEngineClose();
        
        mEngine = engine;
        mProject = project;
        using (ProgressDialog setupDialog = new ProgressDialog(true))
        {
            ProgressDialogStart start = new ProgressDialogStart(this.SetupEngine);
            setupDialog.StartedText = Messages.GetResourceString("MSG_PROCESSINGLOG");
            setupDialog.AbortedText = Messages.GetResourceString("MSG_LOGRETRIEVALABORTED");
            setupDialog.CanceledText = Messages.GetResourceString("MSG_LOGRETRIEVALCANCELLED");
            setupDialog.CancellingText = Messages.GetResourceString("MSG_CANCELLINGLOGRETRIEVAL");
            setupDialog.Image = Messages.UICache["ZalriLio.LogRescue.UI.images.logo48.png"];
            setupDialog.Icon = Messages.Icon;
            setupDialog.Run(mEngine, start);
        }

        // Taken after the dialog, so it comes from the engine once setup has run.
        mFilter = mEngine.GetFilter();
    }

    internal void CloseGridPopup()
    {
        lightweightGrid1.ClosePopup();
    }

    /// <summary>
    /// Sets up the engine, then shows only the extracts its filter returns; when there are none it
    /// throws NoResultsException before any list is applied, so callers must handle that case.
    /// </summary>
    internal void LoadFilteredResults(LogEngine engine, RecoveryProject project)
    {
        DoSetup(engine, project);
        
        FilteredLogEntryExtracts filteredList = mEngine.GetFilteredLogEntryExtracts();
        mFilteredRowCount = filteredList.Count;
        mNoResults = mFilteredRowCount == 0;
        if (mNoResults)
            throw new NoResultsException();

        // Marks every matching extract as found before the list is wrapped and applied.
        foreach (LogEntryExtract extract in filteredList)
            extract.UserFindSelected = true;

        this.ApplyExtracts(mEngine, new FilteredLogEntryExtractList(filteredList), false);
    }

    /// <summary>
    /// Swaps in a list and rebuilds the name lists; unlike ApplyExtracts, it does not subscribe to
    /// the new list's Insertion event, set up the grids or raise ContentRefreshed.
    /// </summary>
    public void SetExtracts(LogEngine engine, ILogEntryExtractList logEntryExtractList)
    {
        // Detaches from the old list first, so its later insertions no longer reach this control;
        // failures while detaching are ignored.
        if (mLogEntryEntractList != null)
        {
            try
            {
                mLogEntryEntractList.Insertion -= mLogEntryExtractsInsertionHandler;
            }
            catch
            {
            }
        }

        mEngine = engine;
        // The engine must not be null, as its filter is read at once.
        mFilter = mEngine.GetFilter();

        mTableNameList = null;
        mUserNameList = null;

        mLogEntryEntractList = logEntryExtractList;

        DoRecountTables();
        DoRecountUsers();
    }

    /// <summary>
    /// Marshals to the UI thread with Invoke, so the caller waits. It then replaces engine, filter
    /// and list, subscribes to insertions, clears filters if this is a search, and rebuilds names
    /// and grids through DoRecount.
    /// </summary>
    public void ApplyExtracts(LogEngine engine, ILogEntryExtractList logEntryExtractList, bool doSearch)
    {
        if (InvokeRequired)
        {
            ApplyExtractsHandler method = delegate(LogEngine _engine, ILogEntryExtractList _logEntryExtractList, bool _doingSearch)
                    { ApplyExtracts(_engine, _logEntryExtractList, _doingSearch); };
            this.Invoke(method, engine, logEntryExtractList, doSearch);
            return;
        }

        try
        {
            if (mLogEntryEntractList != null)
            {
                try
                {
                    mLogEntryEntractList.Insertion -= mLogEntryExtractsInsertionHandler;
                }
                catch
                {
                }
            }

            mEngine = engine;
            mFilter = mEngine.GetFilter();

            mTableNameList = null;
            mUserNameList = null;

            mLogEntryEntractList = logEntryExtractList;

            
            // Attached only after the old list was detached, so the previous list stops feeding
            // insertion updates.
            mLogEntryEntractList.Insertion += mLogEntryExtractsInsertionHandler;

            // A search starts from an unfiltered view: both the values in mFilter and the grid's
            // own filters are cleared.
            if (doSearch)
            {
                mDoingSearch = true;
                ClearFilters();
            }

            DoRecount();
        }
        finally
        {
            // The flag is reset even if recounting throws.
            if (doSearch)
            {
                mDoingSearch = false;
            }
        }
        
    }

    /// <summary>
    /// Rebuilds the grid columns and then restarts the grid, so the new filter takes effect.
    /// </summary>
    private void DoSetFilter()
    {
        ResetGridColumns();
        lightweightGrid1.Start(false, false, true);
    }

    public void ApplyFilter(Filter filter)
    {
        // Stored before marshaling, so the field is set on the calling thread while the grid work
        // runs on the UI thread.
        mFilter = filter;

        if (InvokeRequired)
        {
            MethodInvoker method = delegate() { DoSetFilter(); };
            this.Invoke(method);
            return;
        }

        DoSetFilter();
    }

    /// <summary>
    /// Updates the view as the subscribed list grows; it may be called from the thread that fills
    /// the list.
    /// </summary>
    private void OnLogEntryExtractInsertion(object sender, LogEntryExtractListEventArgs e)
    {
        if (InvokeRequired)
        {
            try
            {
                // Queues this same handler on the UI thread without waiting, so the producing
                // thread is not blocked.
                this.BeginInvoke(mLogEntryExtractsInsertionHandler, new object[2] { sender, e });
            }
            catch (NullReferenceException)
            {
                // if we're exiting, then the form may already have been closed, so just ignore the exception
            }
        }
        else
        {
            mDoingSearch = true;
            try
            {
                long tm = Environment.TickCount;
                // The grid restarts only if more than 1000 ms have passed since the last restart
                // or the list count is a multiple of 50; counts 51 to 99 arriving within a second
                // cause no restart, but 100 does.
                if ((tm - mLastRefreshAttempt) > 1000 || mLogEntryEntractList.Count % 50 == 0)
                {
                    lightweightGrid1.Start(false, false);
                    mLastRefreshAttempt = tm;
                }
                int firstIndex = e.FirstIndex;
                // The inserted range is inclusive: FirstIndex 10 and LastIndex 14 give a rowCount
                // of 5.
                int rowCount = e.LastIndex - firstIndex + 1;
                DoRecountTablesList(firstIndex, rowCount);
                DoRecountUsersList(firstIndex, rowCount);
            }
            finally
            {
                mDoingSearch = false;
            }
        }
    }
    
    /// <summary>
    /// One flag turns the grid's filtering, grouping, column moving and sorting on or off together;
    /// NavigateToExtract also checks it.
    /// </summary>
    internal bool CanNavigate
    {
        get
        {
            return mCanFilter;
        }
        set
        {
            mCanFilter = value;
            lightweightGrid1.CanFilter = value;
            lightweightGrid1.CanGroup = value;
            lightweightGrid1.CanMoveColumns = value;
            lightweightGrid1.CanSort = value;
        }
    }

    /// <summary>
    /// Posted without waiting when called off the UI thread; it restarts and repaints the grid,
    /// then raises ContentRefreshed and FilterApplied in that order.
    /// </summary>
    internal void RefreshDisplay()
    {
        if (this.InvokeRequired)
        {
            this.BeginInvoke(new RefreshHandler(RefreshDisplay));
            return;
        }

        lightweightGrid1.Start(false, false);
        lightweightGrid1.Invalidate();
        OnContentRefreshed();
        OnFilterApplied();    
    }

    /// <summary>
    /// Rebuilds mSelectedRowCount by scanning every extract; the count is zero when there is no
    /// list.
    /// </summary>
    private void DoRecountSelectedRows()
    {
        mSelectedRowCount = 0;
        if (mLogEntryEntractList == null)
            return;
        for (int row = 0, mRowCount = mLogEntryEntractList.Count; row < mRowCount; row++)
            if (mLogEntryEntractList[row].UserSelected)
                mSelectedRowCount++;

    }

    /// <summary>
    /// Name lists are rebuilt first, then the grids are set up, and ContentRefreshed is raised
    /// last.
    /// </summary>
    private void DoRecount()
    {
        DoRecountTables();
        DoRecountUsers();
        SetUpGrids();
        OnContentRefreshed();
    }

    private void DoRecountTables()
    {
        DoRecountTablesList(0, (mLogEntryEntractList == null) ? 0 : mLogEntryEntractList.Count);
    }

    /// <summary>
    /// Rebuilds the whole table list from the engine's TableNameDictionary, reusing the collection
    /// if it exists, then sorts it.
    /// </summary>
    private void DoRecountTablesList(int fromRow, int rowCount)
    {
        if (mTableNameList == null)
            mTableNameList = new NamedValueCollection();
        mTableNameList.Clear();
        IDictionary tables = mEngine.TableNameDictionary;
        foreach (int tableId in tables.Keys)
        {
            // Keys are table ids; a value that is not a string becomes a null name through the as
            // cast.
            mTableNameList.Add(new NamedValue((tables[tableId] as string), tableId));
        }
        mTableNameList.Sort();
    }

    private void DoRecountUsers()
    {
        DoRecountUsersList(0, (mLogEntryEntractList == null) ? 0 : mLogEntryEntractList.Count);
    }

    /// <summary>
    /// Rebuilds the whole user list from the engine's UserNameDictionary, in the same way as the
    /// table list.
    /// </summary>
    private void DoRecountUsersList(int fromRow, int rowCount)
    {
        if (mUserNameList == null)
            mUserNameList = new NamedValueCollection();
        mUserNameList.Clear();
        IDictionary users = mEngine.UserNameDictionary;
        foreach (short userId in users.Keys)
        {
            mUserNameList.Add(new NamedValue((users[userId] as string), userId));
        }
        // Adds an extra entry for user id -1, named by the engine, so that id also appears in the
        // list.
        mUserNameList.Add(new NamedValue(mEngine.UserIDToName(-1), (short)-1));
        mUserNameList.Sort();
    }

    /// <summary>
    /// Each row change reports the new row's extract and then raises DataChanged.
    /// </summary>
    private void lightweightGrid1_RowChange(object sender, RowEventArgs e)
    {
        ShowDependencyDetails(e, false);
        OnDataChanged();
    }

    /// <summary>
    /// Reports a row's checkbox from the extract's UserSelected flag; a row outside the list reads
    /// as unchecked.
    /// </summary>
    private void lightweightGrid1_GetCellCheck(object sender, CellCheckEventArgs e)
    {
        if (mLogEntryEntractList == null)
            return;

        try
        {
            LogEntryExtract extract = mLogEntryEntractList[e.Row];
            e.Value = extract.UserSelected;
        }
        catch (ArgumentOutOfRangeException)
        {
            e.Value = false;
        }
    }

    /// <summary>
    /// Stores a new check state on the extract and moves the selected count by one only when the
    /// value actually changes, so repeated sets do not skew the count.
    /// </summary>
    private void lightweightGrid1_SetCellCheck(object sender, CellCheckEventArgs e)
    {
        if (mLogEntryEntractList == null)
            return;

        int row = e.Row;
        LogEntryExtract extract = mLogEntryEntractList[row];
        bool value = e.Value;
        if (value != extract.UserSelected)
        {
            extract.UserSelected = value;
            if (extract.UserSelected)
                mSelectedRowCount++;
            else
                mSelectedRowCount--;
            OnDataChanged();
        }
    }

    public bool ShowGroupingBar
    {
        get
        {
            return lightweightGrid1.ShowGroupingBar;
        }
        set
        {
            lightweightGrid1.ShowGroupingBar = value;
        }
    }

    public int SelectedCount
    {
        get
        {
            return mSelectedRowCount;
        }
    }

    /// <summary>
    /// Actual row indexes nearest the grid's selected visible row, as returned by the grid; the
    /// navigation methods below start from this array.
    /// </summary>
    public int[] SelectedRows
    {
        get
        {
            return lightweightGrid1.GetNearestActualRows(lightweightGrid1.SelectedVisibleRow);
        }
    }

    public bool ShowCheckboxes
    {
        get
        {
            return lightweightGrid1.ShowCheckboxes;
        }
        set
        {
            lightweightGrid1.ShowCheckboxes = value;
        }
    }

    public bool AllowSelection
    {
        get { return mAllowSelection; }
        set { mAllowSelection = value; }
    }

    public bool AllowGrouping
    {
        get { return mAllowGrouping; }
        set { mAllowGrouping = value; }
    }

    protected void OnDataChanged()
    {
        if (DataChanged != null)
            DataChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Null when the grid has no selected actual row, that is, when the index is below zero.
    /// </summary>
    public LogEntryExtract SelectedExtract
    {
        get
        {
            int selectedRow = lightweightGrid1.SelectedActualRow;
            if (selectedRow < 0)
                return null;
            return mLogEntryEntractList[selectedRow];
        }
    }

    /// <summary>
    /// Expands the grid down to the row, then repaints.
    /// </summary>
    private void ShowSelectedRecordInView(int selectedRow)
    {
        lightweightGrid1.ExpandToActualRow(selectedRow);
        lightweightGrid1.Invalidate();
    }

    /// <summary>
    /// Walks back through checked rows from the start row until none remain, keeping the last one
    /// found, which is the earliest checked row; does nothing if there is none.
    /// </summary>
    public void ScrollToPreviousSelected()
    {
        int[] selectedRows = SelectedRows;
        if (selectedRows == null || selectedRows.Length == 0)
            return;
        // With more than one entry the second element is the start row; otherwise the only entry
        // is used.
        int selectedRow = selectedRows[selectedRows.Length == 1 ? 0 : 1];
        int earliestSelection = -1;
        while ((selectedRow = PreviousSelectedRow(selectedRow)) > -1)
            earliestSelection = selectedRow;
        if (earliestSelection >= 0)
            ShowSelectedRecordInView(earliestSelection);
    }

    /// <summary>
    /// Steps back at least one row until a checked extract is found and returns -1 if none is
    /// found; from row 5 with only row 2 checked, it tests 4, 3 and 2 and returns 2.
    /// </summary>
    private int PreviousSelectedRow(int row)
    {
        do
        {
            int newRow = row - 1;
            row = newRow;
        } while ((row >= 0) && !(mLogEntryEntractList[row].UserSelected));
        return row;
    }

    /// <summary>
    /// Moves to the nearest checked row before the start row; returns false if there is none or
    /// nothing is selected.
    /// </summary>
    public bool SelectPreviousSelected()
    {
        int[] selectedRows = SelectedRows;
        if (selectedRows == null || selectedRows.Length == 0)
            return false;
        int selectedRow = selectedRows[selectedRows.Length == 1 ? 0 : 1];
        selectedRow = PreviousSelectedRow(selectedRow);
        if (selectedRow >= 0)
        {
            ShowSelectedRecordInView(selectedRow);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Steps forward at least one row until a checked extract is found and returns -1 once it runs
    /// past the last row; with 10 extracts and nothing checked after row 7, rows 8 and 9 are tested
    /// and -1 is returned.
    /// </summary>
    private int NextSelectedRow(int row)
    {
        int rowcount = this.ExtractCount;
        do
        {
            int newRow = row + 1;
            row = newRow;
        } while ((row < rowcount) && !(mLogEntryEntractList[row].UserSelected));
        if (row >= rowcount)
            row = -1;
        return row;
    }

    /// <summary>
    /// Starts from the first element of SelectedRows, unlike the backward methods.
    /// </summary>
    public bool SelectNextSelected()
    {
        int[] selectedRows = SelectedRows;
        if (selectedRows == null || selectedRows.Length == 0)
            return false;
        int selectedRow = selectedRows[0];
        selectedRow = NextSelectedRow(selectedRow);
        if (selectedRow < this.ExtractCount && selectedRow >= 0)
        {
            ShowSelectedRecordInView(selectedRow);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks forward through checked rows until none remain, so the last one kept is the latest
    /// checked row.
    /// </summary>
    public void ScrollToLastSelected()
    {
        int[] selectedRows = SelectedRows;
        if (selectedRows == null || selectedRows.Length == 0)
            return;
        int selectedRow = selectedRows[0];
        int latestSelection = -1;
        while ((selectedRow = NextSelectedRow(selectedRow)) > -1)
            latestSelection = selectedRow;
        if (latestSelection >= 0)
            ShowSelectedRecordInView(latestSelection);
    }

    /// <summary>
    /// True when any operation, table or user is filtered, or when either date bound differs from
    /// its open default of MinValue or MaxValue.
    /// </summary>
    public bool HasFilter
    {
        get
        {
            if (mFilter == null)
                return false;
            return (mFilter.Operations.Count > 0 ||
                mFilter.Tables.Count > 0 ||
                mFilter.Users.Count > 0 ||
                mFilter.MinimumDateTime != DateTime.MinValue ||
                mFilter.MaximumDateTime != DateTime.MaxValue);
        }
    }

    /// <summary>
    /// Resets the filter to the open state HasFilter tests for and clears the grid's own filters;
    /// does nothing without a filter.
    /// </summary>
    public void ClearFilters()
    {
        if (mFilter == null)
            return;

        mFilter.Operations.RemoveAll();
        mFilter.Tables.Clear();
        mFilter.Users.Clear();
        mFilter.MinimumDateTime = DateTime.MinValue;
        mFilter.MaximumDateTime = DateTime.MaxValue;
        lightweightGrid1.ClearFilters();
    }

    /// <summary>
    /// Clears every find flag in the engine, marks the extracts its filter now returns, and shows
    /// them through ApplyExtracts without a search.
    /// </summary>
    public void ReapplyFilteredResults()
    {
        if (mEngine == null)
            return;

        mEngine.ClearUserFindSelectedFlags();
        FilteredLogEntryExtracts fle = mEngine.GetFilteredLogEntryExtracts();
        foreach (LogEntryExtract fl in fle)
            fl.UserFindSelected = true;

        ApplyExtracts(mEngine, new FilteredLogEntryExtractList(fle), false);
    }

    /// <summary>
    /// Brings an extract into view; it does nothing without an engine, list or extract, and it
    /// warns instead of moving while navigation is disabled.
    /// </summary>
    public void NavigateToExtract(LogEntryExtract le)
    {
        if (mEngine == null)
            return;
        if (mLogEntryEntractList == null)
            return;
        if (le == null)
            return;

        if (!mCanFilter)
        {
            MessageBox.Show(this, Messages.GetResourceString("WARN_CANNOTNAVIGATEWHILSTSEARCHING"),
                    Messages.GetResourceString("CAPTION_LOGVIEW"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // -1 when the extract is not in the shown list.
        int leFilteredIndex = mLogEntryEntractList.IndexOf(le);

        if (leFilteredIndex < 0)
        {
            // When the shown list holds fewer extracts than ResultCount, the user is asked whether
            // to clear filters and reload; 40 shown of 100 brings the prompt, while 100 of 100
            // goes straight to the not-found warning.
            if (mLogEntryEntractList.Count < this.ResultCount)
            {
                DialogResult result = MessageBox.Show(this, Messages.GetResourceString("WARN_CANNOTFINDMUSTCLEARFILTERS"),
                    Messages.GetResourceString("CAPTION_LOGVIEW"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                // Answering No leaves the view unchanged with no further warning.
                if (result == DialogResult.Yes)
                {
                    ClearFilters();
                    ReapplyFilteredResults();
                    leFilteredIndex = mLogEntryEntractList.IndexOf(le);
                }
                else
                {
                    return;
                }
            }
        }

        if (leFilteredIndex < 0)
        {
            MessageBox.Show(this, Messages.GetResourceString("WARN_CANNOTFINDLOGENTRY"),
                Messages.GetResourceString("CAPTION_LOGVIEW"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // The grid is expanded to the row before its visible index is looked up, and it scrolls
        // only when that index is in range.
        lightweightGrid1.ExpandToActualRow(leFilteredIndex);
        int visibleRow = lightweightGrid1.GetVisibleRowIndex(leFilteredIndex);
        if (visibleRow >= 0 && visibleRow < lightweightGrid1.VisibleRowCount)
        {
            lightweightGrid1.EnsureRowIsVisible(visibleRow);
        }
        lightweightGrid1.Invalidate();
    }

    /// <summary>
    /// Event-handler form of NavigateToExtract for any source raising ComparisonEventArgs.
    /// </summary>
    public void HandleNavigate(object sender, ComparisonEventArgs e)
    {
        NavigateToExtract(e.Extract);
    }


    /// <summary>
    /// Raises ExtractSelected for the given row; a negative row still raises the event, with a null
    /// extract.
    /// </summary>
    private void ShowDependencyDetails(RowEventArgs e, bool forceDisplay)
    {
        if (mLogEntryEntractList == null)
            return;

        LogEntryExtract extract = null;
        if (e.Row >= 0)
            extract = mLogEntryEntractList[e.Row];
        OnExtractSelected(new ExtractSelectedEventArgs(extract, mEngine, forceDisplay));
    }

    private void lightweightGrid1_RowDoubleClick(object sender, RowEventArgs e)
    {
        OnRowActivated();
    }

    /// <summary>
    /// Opens the reconstruction wizard over the current list only if at least one extract is
    /// checked. It returns the wizard's RecoveryRun when the wizard closes with OK, and false on
    /// cancel, missing data or any error, which is shown to the user.
    /// </summary>
    public bool ShowSearchDialog(bool isUndo)
    {
        if (mLogEntryEntractList == null)
            return false;

        if (mEngine == null)
            return false;

        bool itemSelected = false;
        for (int i = 0; i < mLogEntryEntractList.Count; i++)
        {
            if (mLogEntryEntractList[i].UserSelected)
            {
                itemSelected = true;
                break;
            }
        }
        if (!itemSelected)
            return false;

        ReconstructionWizardForm wizardForm = null;
        try
        {
            wizardForm = new ReconstructionWizardForm();
            wizardForm.EntryExtractList = mLogEntryEntractList;
            wizardForm.SourceEngine = this.mEngine;
            wizardForm.IsUndo = isUndo;
            if (wizardForm.ShowDialog() == DialogResult.OK)
                return wizardForm.RecoveryRun;
            else
                return false;
        }
        catch (Exception ex)
        {
            RescueUtilities.ShowError(ex);
            return false;
        }
        finally
        {
            // The wizard is disposed on every path, including errors.
            if (wizardForm != null)
                wizardForm.Dispose();
        }
    }

    /// <summary>
    /// Checks only the rows the grid currently shows.
    /// </summary>
    internal void CheckAllRows()
    {
        for (int a = 0; a < lightweightGrid1.VisibleRowCount; a++)
        {
            lightweightGrid1.SetChecked(a, true);
        }
        // The count is rebuilt from the list, so rows that were not visible are counted correctly.
        DoRecountSelectedRows();
        lightweightGrid1.Invalidate();
    }

    /// <summary>
    /// Unchecks the visible rows and rebuilds the count from the whole list, as CheckAllRows does.
    /// </summary>
    internal void UncheckAllRows()
    {
        for (int a = 0; a < lightweightGrid1.VisibleRowCount; a++)
        {
            lightweightGrid1.SetChecked(a, false);
        }
        DoRecountSelectedRows();
        lightweightGrid1.Invalidate();
    }

    /// <summary>
    /// Counts checked extracts in the row range the grid asks about; FromRow 20 with RowCount 5
    /// scans rows 20 to 24.
    /// </summary>
    private void lightweightGrid1_GetCellCheckCount(object sender, CellCheckCountEventArgs e)
    {
        if (mLogEntryEntractList == null)
            return;
        int checkCount = 0;
        for (int i = e.FromRow; i < e.FromRow + e.RowCount; i++)
        {
            if (mLogEntryEntractList[i].UserSelected)
                checkCount++;
        }
        e.CheckCount = checkCount;
    }

    /// <summary>
    /// Each grouping method passes its stored column to the grid; RemoveGrouping undoes any of
    /// them.
    /// </summary>
    public void GroupByTableColumn()
    {
        lightweightGrid1.GroupBy(mTableColumn);
    }
    public void GroupByUserColumn()
    {
        lightweightGrid1.GroupBy(mUserColumn);
    }

    public void GroupByOperationColumn()
    {
        lightweightGrid1.GroupBy(mOperationColumn);
    }
    public void GroupByTimeColumn()
    {
        lightweightGrid1.GroupBy(mTimeColumn);
    }
    public void GroupBySourceColumn()
    {
        lightweightGrid1.GroupBy(mSourceColumn);
    }
    public void RemoveGrouping()
    {
        lightweightGrid1.RemoveGrouping();
    }

    /// <summary>
    /// Delegate types used to marshal ApplyExtracts and RefreshDisplay to the UI thread.
    /// </summary>
    private delegate void ApplyExtractsHandler(LogEngine engine, ILogEntryExtractList extracts, bool doingSearch);
    private delegate void RefreshHandler();
}

/// <summary>
/// Carries the extract chosen in the grid, which may be null, together with its engine and the
/// caller's ForceDisplay flag; all values are fixed at construction.
/// </summary>
internal class ExtractSelectedEventArgs : EventArgs
{
    private LogEntryExtract mExtract;
    private bool forceDisplay;
    private LogEngine mEngine;

    public ExtractSelectedEventArgs(LogEntryExtract extract, LogEngine engine, bool forceDisplay)
    {
        mExtract = extract;
        mEngine = engine;
        this.forceDisplay = forceDisplay;
    }

    public LogEntryExtract Extract
    {
        get { return mExtract; }
    }

    public LogEngine Engine
    {
        get { return mEngine; }
    }

    public bool ForceDisplay
    {
        get { return forceDisplay; }
    }
}
