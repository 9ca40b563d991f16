/*
 * Shows a list of history entries in a grid and, for the selected entry, its message, the paths it
 * changed and the text difference of one chosen path. Setting BoundValue fills the grid, may
 * append a shared placeholder row for a branch, and then runs the selection logic by hand. A
 * selection change clears the panes, raises OnSelectionChanged with an invalid selection and
 * starts a cancellable operation that loads the entry's changed files. When that list has loaded,
 * the control raises a valid selection event and records whether revert is possible. Picking a
 * path starts a second operation that loads that file's difference. Right-clicking offers revert
 * when one row is selected and revision comparison when two are selected.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Linq;
  using System.Windows.Forms;
  using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid;
  using ZalriLio.SQLSourceControl.CommonUI.EventArguments;
  using ZalriLio.SQLSourceControl.CommonUI.Forms;
  using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;
  using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
  using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
  using ZalriLio.SQLSourceControl.Engine.Utils;
  using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
  using ZalriLio.SQLSourceControl.Engine.Utils.Task;
  using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
  using ZalriLio.Vcs.Common.Common;
  using HistoryEntry = ZalriLio.Vcs.Common.Common.HistoryEntry;

  /// <summary>
  /// Presents a list of history entries to the GUI in a user friendly manner, together with
  /// the comment, the affected paths and the text differences of the selected entry.
  /// </summary>
  internal class HistoryGridControl : UserControl, IBindTo<IHistoryEntries>
  {
    /// <summary>
    /// Placeholder row shared by every instance and built in the static constructor; IsBranchRow
    /// finds it by reference, so it must stay this same object.
    /// </summary>
    private static readonly IHistoryEntry s_BranchEntry;

    /// <summary>
    /// Fires with an invalid selection on every grid selection change, and again with a valid one
    /// once the changed paths of a single selected row have loaded.
    /// </summary>
    internal event EventHandler<HistorySelectionChangedEvent> OnSelectionChanged;

    public HistoryGridControl()
    {
      InitializeComponent();
      RevertMenuEnabled = true;
      m_HistoryGrid.DefaultCellStyle.SelectionBackColor = UIColors.HighlightColor;
      m_HistoryGrid.DefaultCellStyle.SelectionForeColor = SystemColors.WindowText;
      revisionDataGridViewTextBoxColumn.HeaderText = UiStrings.HistoryGrid_RevisionHeader;
      dateDataGridViewTextBoxColumn.HeaderText = UiStrings.HistoryGrid_DateHeader;
      userDataGridViewTextBoxColumn.HeaderText = UiStrings.HistoryGrid_UserHeader;
      m_MessageColumn.HeaderText = UiStrings.HistoryGrid_MessageHeader;
      // Choosing a path in the affected-paths grid starts loading that path's difference for the
      // selected entry.
      m_AffectedPathsGrid.BindableControl.OnFilePathChanged += (sender, e) => SelectedPathsSelectionChange(e);
      m_AffectedPathsGrid.BindableControl.OnFilePathListLoaded += (sender, e) => SelectionHandler(e);

      var contextMenu = CreateSingleRowContextMenu();
      var multipleRowsContextMenuStrip = CreateMultipleRowContextMenu();
      // Picks the menu for each right-clicked row. With one selected row, the revert menu shows
      // only when reverting is enabled, the last loaded path list had schema or data changes, and
      // the row is not the branch placeholder. Exactly two rows get the comparison menu, and any
      // other count leaves the event's menu unchanged.
      m_HistoryGrid.RowContextMenuStripNeeded += (sender, e) =>
      {
        if (m_HistoryGrid.SelectedRows.Count == 1)
        {
          var row = m_HistoryGrid.Rows[e.RowIndex];
          // The menu item's click carries no row, so the revert handler reads the row index stored
          // here.
          m_LastContextMenuRow = e.RowIndex;
          var showRevertMenu = RevertMenuEnabled && m_SelectedRowHasRevertableChanges && !IsBranchRow((HistoryEntry) row.DataBoundItem);
          e.ContextMenuStrip = showRevertMenu ? contextMenu : null;
        }
        else if (m_HistoryGrid.SelectedRows.Count == 2)
        {
          e.ContextMenuStrip = multipleRowsContextMenuStrip;
        }
      };

      // A second handler on the same event, which keeps the flag that the context menu checks
      // current for the loaded entry.
      m_AffectedPathsGrid.BindableControl.OnFilePathListLoaded += (sender, e) =>
      {
        m_SelectedRowHasRevertableChanges = e.HasSchemaChanges || e.HasDataChanges;
      };
    }

    public IHistoryEntries BoundValue
    {
      set
      {
        // A null value is ignored and the rows already shown stay.
        if (value == null)
        {
          return;
        }

        // Copied into a new list, so the placeholder can be appended without changing the caller's
        // collection.
        m_HistoryEntries = value.ToList();
        // True only when the last entry is a branch; an empty list yields false from
        // LastOrDefault.
        var showBranchRow = m_HistoryEntries.Select(e => e.IsBranch()).LastOrDefault();
        if (showBranchRow)
        {
          // If showing the branch row, we do this first so that
          // we don't refresh the grid twice, which causes flickering.
          m_HistoryEntries.Add(s_BranchEntry);
        }

        m_HistoryGrid.DataSource = m_HistoryEntries;

        if (showBranchRow)
        {
          // Runs after DataSource is set, because it styles the grid's last row, which must
          // already be the placeholder.
          StyleBranchMessage();
        }

        HandleNoHistory();
        // Called directly so the panes and listeners reflect the new rows even if binding raised
        // no selection change.
        GridSelectionChanged();
      }
    }

    /// <summary>
    /// Hides the placeholder's revision with a transparent text color. Its selection back color
    /// equals the grid's normal back color, so selecting it shows no highlight. Its message cell is
    /// drawn in the disabled color. Throws if the last row is not the placeholder.
    /// </summary>
    private void StyleBranchMessage()
    {
      var branchRow = m_HistoryGrid.Rows[m_HistoryGrid.Rows.Count - 1];
      if (!IsBranchRow((HistoryEntry) branchRow.DataBoundItem)) throw new InvalidOperationException("The branch row should be bound to the branch record");
      branchRow.DefaultCellStyle = new DataGridViewCellStyle()
      {
        ForeColor = Color.Transparent // Hides the revision number
        , SelectionBackColor = m_HistoryGrid.DefaultCellStyle.BackColor
        , SelectionForeColor = Color.Transparent
      };

      var messageStyle = new DataGridViewCellStyle()
      {
        ForeColor = UIColors.DisabledRowForeColor,
        SelectionForeColor = UIColors.DisabledRowForeColor
      };
      branchRow.Cells[m_MessageColumn.Name].Style = messageStyle;
    }

    private bool IsBranchRow(HistoryEntry entry)
    {
      // Reference equality: only the static placeholder matches, even if another entry has equal
      // values.
      return entry == s_BranchEntry;
    }

    /// <summary>
    /// With no entries, both panes are cleared and then covered with the no-history message.
    /// </summary>
    private void HandleNoHistory()
    {
      if (m_HistoryEntries.Count == 0)
      {
        m_CancellableTextDifferencePane.StartOperation(null);
        m_CancellableTextDifferencePane.SetCoverMessage(UiStrings.ShowHistoryNoHistoryAvailable);
        m_AffectedPathsGrid.StartOperation(null);
        m_AffectedPathsGrid.SetCoverMessage(UiStrings.ShowHistoryNoHistoryAvailable);
      }
    }

    private void GridSelectionChanged(object sender, EventArgs e)
    {
      GridSelectionChanged();
    }

    private void GridSelectionChanged()
    {
      var selectedRows = m_HistoryGrid.SelectedRows.Cast<DataGridViewRow>().Select(row => (HistoryEntry) row.DataBoundItem).ToList();
      // Reset until the newly selected entry's path list loads, so a stale revert menu cannot
      // appear.
      m_SelectedRowHasRevertableChanges = false;
      OnSelectionChanged?.Invoke(this, HistorySelectionChangedEvent.InvalidSelection());
      // Only the first entry in SelectedRows is checked for the placeholder; if it is the
      // placeholder, or nothing is selected, the comment and both panes are cleared.
      if (selectedRows.Count == 0 || IsBranchRow(selectedRows.First()))
      {
        m_CommentBox.Text = string.Empty;
        m_AffectedPathsGrid.StartOperation(null);
        m_CancellableTextDifferencePane.StartOperation(null);
      } else
      {
        UpdateDisplayPane(selectedRows);
      }
    }

    /// <summary>
    /// Wraps the work in a MutexedCancellableOperation, using a status handler factory taken from
    /// the service locator; the panes run it via StartOperation.
    /// </summary>
    private ICancellableOperation<T> CreateOperation<T>(Func<ICancellableOperationStatus, T> func)
    {
      var statusHandlerFactory = ServiceLocator.Get<IStatusHandlerFactory>();
      return new MutexedCancellableOperation<T>(status => func(status), statusHandlerFactory);
    }

    private ContextMenuStrip CreateMultipleRowContextMenu()
    {
      var compareRevisionMenuItem = new ToolStripMenuItem();
      var compareDataRevisionMenuItem = new ToolStripMenuItem();
      compareRevisionMenuItem.Text = UiStrings.HistoryGrid_CompareRevisions;
      compareDataRevisionMenuItem.Text = UiStrings.HistoryGrid_DataCompareRevisions;
      compareRevisionMenuItem.Click += GetCompareRevisionsClickHandler();
      compareDataRevisionMenuItem.Click += GetDataCompareRevisionsClickHandler();
      // Owned by the components container, so Dispose releases it along with the control.
      var contextMenuStrip = new ContextMenuStrip(components);
      contextMenuStrip.Items.AddRange(new ToolStripItem[] {
                        compareRevisionMenuItem,
                        compareDataRevisionMenuItem
                        });
      return contextMenuStrip;
    }

    private ContextMenuStrip CreateSingleRowContextMenu()
    {
      var revertHistoryItem = new ToolStripMenuItem();
      var revertDataHistoryItem = new ToolStripMenuItem();
      revertHistoryItem.Text = UiStrings.HistoryGrid_RevertMenuItem;
      revertDataHistoryItem.Text = UiStrings.HistoryGrid_RevertDataMenuItem;
      revertDataHistoryItem.Click += GetRevertClickHandler(RevertClickedEvent.DataRevert);
      revertHistoryItem.Click += GetRevertClickHandler(RevertClickedEvent.SchemaRevert);
      var contextMenuStrip = new ContextMenuStrip(components);
      contextMenuStrip.Items.AddRange(new ToolStripItem[] {
                        revertHistoryItem,
                        revertDataHistoryItem});
      contextMenuStrip.Name = "m_ContextMenu";
      contextMenuStrip.Size = new Size(238, 48);
      return contextMenuStrip;
    }

    private EventHandler GetCompareRevisionsClickHandler() => GetCompareRevisionsClickHandler(ShowHistoryForm.RevertType.Schema);

    private EventHandler GetDataCompareRevisionsClickHandler() => GetCompareRevisionsClickHandler(ShowHistoryForm.RevertType.Data);

    /// <summary>
    /// Throws unless exactly two rows are selected. The last entry in SelectedRows is passed as the
    /// top revision and the first as the bottom, together with the schema or data comparison type.
    /// </summary>
    private EventHandler GetCompareRevisionsClickHandler(ShowHistoryForm.RevertType comparisonType)
    {
      return (sender, e) =>
      {
        if (2 != m_HistoryGrid.SelectedRows.Count) throw new InvalidOperationException($"We should only ever have this menu available when exactly two rows are selected\r\n Expected {2} actual {m_HistoryGrid.SelectedRows.Count}");
        var topRow = (HistoryEntry) m_HistoryGrid.SelectedRows.Cast<DataGridViewRow>().Last().DataBoundItem;
        var bottomRow = (HistoryEntry) m_HistoryGrid.SelectedRows.Cast<DataGridViewRow>().First().DataBoundItem;
        OnCompareRevisionsClicked?.Invoke(this, new CompareRevisionsEventArgs(topRow.Revision, bottomRow.Revision, comparisonType));
      };
    }

    /// <summary>
    /// The getter, such as RevertClickedEvent.DataRevert, turns the stored row's revision and
    /// message into the event arguments. The bounds check skips the event if the stored index no
    /// longer names a row, for example after a rebind with fewer entries.
    /// </summary>
    private EventHandler GetRevertClickHandler(Func<SourceControlRevision, string, RevertClickedEvent> eventArgsGetter)
    {
      return (sender, e) =>
      {
        var rowIndex = m_LastContextMenuRow;
        if (m_HistoryGrid.Rows.Count > rowIndex && rowIndex >= 0)
        {
          var row = (HistoryEntry) m_HistoryGrid.Rows[rowIndex].DataBoundItem;
          OnRevertToRevisionClicked?.Invoke(this, eventArgsGetter(row.Revision, row.Message));
        }
      };
    }

    /// <summary>
    /// This method handles the specific case when the file path list changes because GetAffectedPathsFunc has finished.
    /// </summary>
    private void SelectionHandler(HistoryFilePathGridControl.HistoryFilePathListLoadedEventArgs loaded)
    {
      // Handles a path list that has finished loading. A valid selection is raised only for
      // exactly one selected row, so with several rows listeners keep the invalid state sent
      // earlier.
      var firstSelectedRow = m_HistoryGrid.SelectedRows.Cast<DataGridViewRow>().FirstOrDefault();
      if (firstSelectedRow != null && m_HistoryGrid.SelectedRows.Count == 1)
      {
        var entryAtSelectedRow = (HistoryEntry) firstSelectedRow.DataBoundItem;

        OnSelectionChanged?.Invoke(this, HistorySelectionChangedEvent.ValidSelection(loaded.HasSchemaChanges, loaded.HasDataChanges, entryAtSelectedRow.Revision, entryAtSelectedRow.Message));
      }
    }

    /// <summary>
    /// Update the UI with the new selection.
    /// </summary>
    private void UpdateDisplayPane(List<HistoryEntry> selectedRows)
    {
      // GridSelectionChanged calls this only with a non-empty list, so the throw guards that
      // precondition.
      var firstRow = selectedRows.FirstOrDefault();
      if (firstRow == null) throw new InvalidOperationException("At least one row should be selected");

      // The difference pane is cleared because no path of the new entry has been picked yet.
      m_CancellableTextDifferencePane.StartOperation(null);
      // Loads the first entry's changed files; when they finish, OnFilePathListLoaded drives
      // SelectionHandler and the revert flag.
      m_AffectedPathsGrid.StartOperation(CreateOperation(firstRow.GetChangedFiles));
      m_CommentBox.Text = firstRow.Message;
    }

    private void SelectedPathsSelectionChange(HistoryFilePathGridControl.HistoryFilePathSelectionChangedEventArgs e)
    {
      // Paths exist only after an entry was selected, so an empty selection is treated as an
      // error; the first selected row supplies the entry.
      var selectedRow = m_HistoryGrid.SelectedRows.Cast<DataGridViewRow>().FirstOrDefault();
      if (selectedRow == null) throw new InvalidOperationException("You should only get this event if you have a commit selected");
      var selectedHistoryEntry = (HistoryEntry) selectedRow.DataBoundItem;
      m_CancellableTextDifferencePane.StartOperation(CreateOperation(selectedHistoryEntry.GetFileDiffFunc(e.Path, e.HistoryChange)));
    }

    /// <summary>
    /// Disposing components also releases the binding source and the two context menus created in
    /// the constructor.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
      m_LayoutControl = new DevExpress.XtraLayout.LayoutControl();
      m_CommentBox = new System.Windows.Forms.TextBox();
      m_HistoryGrid = new System.Windows.Forms.DataGridView();
      revisionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      dateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      userDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      m_MessageColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      historyEntryBindingSource = new System.Windows.Forms.BindingSource(components);
      m_AffectedPathsGrid = new ZalriLio.SQLSourceControl.CommonUI.Controls.CancellableHistoryFilePathGridControl();
      m_CancellableTextDifferencePane = new ZalriLio.SQLSourceControl.CommonUI.Controls.CancellableTextDifferencePaneControl();
      layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
      m_HistoryGridLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
      m_AffectedPathsGridLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
      m_TextDifferencePaneLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
      m_BottomSplitter = new DevExpress.XtraLayout.SplitterItem();
      m_TopSplitter = new DevExpress.XtraLayout.SplitterItem();
      m_CommentTextBoxLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
      m_MiddleSplitter = new DevExpress.XtraLayout.SplitterItem();
      m_ChangesetAndDifferenceViewerControlGroup = new DevExpress.XtraLayout.LayoutControlGroup();
      ((System.ComponentModel.ISupportInitialize)(m_LayoutControl)).BeginInit();
      m_LayoutControl.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(m_HistoryGrid)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(historyEntryBindingSource)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(m_AffectedPathsGrid.BindableControl)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(layoutControlGroup1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(m_HistoryGridLayoutItem)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(m_AffectedPathsGridLayoutItem)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(m_TextDifferencePaneLayoutItem)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(m_BottomSplitter)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(m_TopSplitter)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(m_CommentTextBoxLayoutItem)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(m_MiddleSplitter)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(m_ChangesetAndDifferenceViewerControlGroup)).BeginInit();
      this.SuspendLayout();
      // 
      // m_LayoutControl
      // 
      m_LayoutControl.AllowCustomization = false;
      m_LayoutControl.Controls.Add(m_CommentBox);
      m_LayoutControl.Controls.Add(m_HistoryGrid);
      m_LayoutControl.Controls.Add(m_AffectedPathsGrid);
      m_LayoutControl.Controls.Add(m_CancellableTextDifferencePane);
      m_LayoutControl.Cursor = System.Windows.Forms.Cursors.Default;
      m_LayoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
      m_LayoutControl.Location = new System.Drawing.Point(0, 0);
      m_LayoutControl.Name = "m_LayoutControl";
      m_LayoutControl.Root = layoutControlGroup1;
      m_LayoutControl.Size = new System.Drawing.Size(662, 578);
      m_LayoutControl.TabIndex = 1;
      m_LayoutControl.Text = "layoutControl1";
      m_LayoutControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      // 
      // m_CommentBox
      // 
      m_CommentBox.BackColor = System.Drawing.SystemColors.Window;
      m_CommentBox.Location = new System.Drawing.Point(6, 160);
      m_CommentBox.MinimumSize = new System.Drawing.Size(100, 20);
      m_CommentBox.Multiline = true;
      m_CommentBox.Name = "m_CommentBox";
      m_CommentBox.ReadOnly = true;
      m_CommentBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      m_CommentBox.Size = new System.Drawing.Size(650, 40);
      m_CommentBox.TabIndex = 1;
      // 
      // m_HistoryGrid
      // 
      m_HistoryGrid.AllowUserToAddRows = false;
      m_HistoryGrid.AllowUserToDeleteRows = false;
      m_HistoryGrid.AllowUserToResizeRows = false;
      m_HistoryGrid.AutoGenerateColumns = false;
      m_HistoryGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      m_HistoryGrid.BackgroundColor = System.Drawing.SystemColors.Window;
      m_HistoryGrid.CausesValidation = false;
      m_HistoryGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
      m_HistoryGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Sunken;
      m_HistoryGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      m_HistoryGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            revisionDataGridViewTextBoxColumn,
            dateDataGridViewTextBoxColumn,
            userDataGridViewTextBoxColumn,
            m_MessageColumn});
      m_HistoryGrid.DataSource = historyEntryBindingSource;
      m_HistoryGrid.Location = new System.Drawing.Point(6, 6);
      m_HistoryGrid.MinimumSize = new System.Drawing.Size(100, 42);
      m_HistoryGrid.MultiSelect = true;
      m_HistoryGrid.Name = "m_HistoryGrid";
      m_HistoryGrid.RowHeadersVisible = false;
      m_HistoryGrid.RowTemplate.Height = 24;
      m_HistoryGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      m_HistoryGrid.ShowEditingIcon = false;
      m_HistoryGrid.Size = new System.Drawing.Size(650, 138);
      m_HistoryGrid.TabIndex = 0;
      m_HistoryGrid.SelectionChanged += GridSelectionChanged;
      // 
      // revisionDataGridViewTextBoxColumn
      // 
      revisionDataGridViewTextBoxColumn.DataPropertyName = "Revision";
      dataGridViewCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
      revisionDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle;
      revisionDataGridViewTextBoxColumn.FillWeight = 12F;
      revisionDataGridViewTextBoxColumn.HeaderText = "Revision";
      revisionDataGridViewTextBoxColumn.Name = "revisionDataGridViewTextBoxColumn";
      revisionDataGridViewTextBoxColumn.ReadOnly = true;
      revisionDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // dateDataGridViewTextBoxColumn
      // 
      dateDataGridViewTextBoxColumn.DataPropertyName = "Date";
      dateDataGridViewTextBoxColumn.FillWeight = 14F;
      dateDataGridViewTextBoxColumn.HeaderText = "Date";
      dateDataGridViewTextBoxColumn.Name = "dateDataGridViewTextBoxColumn";
      dateDataGridViewTextBoxColumn.ReadOnly = true;
      dateDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // userDataGridViewTextBoxColumn
      // 
      userDataGridViewTextBoxColumn.DataPropertyName = "User";
      userDataGridViewTextBoxColumn.FillWeight = 14F;
      userDataGridViewTextBoxColumn.HeaderText = "Author";
      userDataGridViewTextBoxColumn.Name = "userDataGridViewTextBoxColumn";
      userDataGridViewTextBoxColumn.ReadOnly = true;
      userDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // m_MessageColumn
      // 
      m_MessageColumn.DataPropertyName = "Message";
      m_MessageColumn.FillWeight = 60F;
      m_MessageColumn.HeaderText = "Comment";
      m_MessageColumn.Name = "messageDataGridViewTextBoxColumn";
      m_MessageColumn.ReadOnly = true;
      m_MessageColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // historyEntryBindingSource
      // 
      historyEntryBindingSource.DataSource = typeof(HistoryEntry);
      // 
      // m_AffectedPathsGrid
      // 
      m_AffectedPathsGrid.Location = new System.Drawing.Point(6, 263);
      m_AffectedPathsGrid.MinimumSize = new System.Drawing.Size(100, 60);
      m_AffectedPathsGrid.Name = "m_AffectedPathsGrid";
      m_AffectedPathsGrid.BindableControl.RowHeadersVisible = false;
      m_AffectedPathsGrid.Size = new System.Drawing.Size(650, 117);
      m_AffectedPathsGrid.TabIndex = 2;
      // 
      // m_CancellableTextDifferencePane
      // 
      m_CancellableTextDifferencePane.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      m_CancellableTextDifferencePane.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      m_CancellableTextDifferencePane.Location = new System.Drawing.Point(6, 396);
      m_CancellableTextDifferencePane.Name = "m_CancellableTextDifferencePane";
      m_CancellableTextDifferencePane.Size = new System.Drawing.Size(650, 176);
      m_CancellableTextDifferencePane.TabIndex = 3;
      m_CancellableTextDifferencePane.MinimumSize = new System.Drawing.Size(400, 100);
      // 
      // layoutControlGroup1
      // 
      layoutControlGroup1.CustomizationFormText = "layoutControlGroup1";
      layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            m_HistoryGridLayoutItem,
            m_TopSplitter,
            m_CommentTextBoxLayoutItem,
            m_MiddleSplitter,
            m_ChangesetAndDifferenceViewerControlGroup});
      layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
      layoutControlGroup1.Name = "layoutControlGroup1";
      layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
      layoutControlGroup1.Size = new System.Drawing.Size(662, 578);
      layoutControlGroup1.Text = "layoutControlGroup1";
      layoutControlGroup1.TextVisible = false;
      // 
      // m_HistoryGridLayoutItem
      // 
      m_HistoryGridLayoutItem.Control = m_HistoryGrid;
      m_HistoryGridLayoutItem.CustomizationFormText = "m_HistoryGridLayoutItem";
      m_HistoryGridLayoutItem.Location = new System.Drawing.Point(0, 0);
      m_HistoryGridLayoutItem.Name = "m_HistoryGridLayoutItem";
      m_HistoryGridLayoutItem.Padding = new DevExpress.XtraLayout.Utils.Padding(5, 5, 5, 5);
      m_HistoryGridLayoutItem.Size = new System.Drawing.Size(660, 148);
      m_HistoryGridLayoutItem.MinSize = new System.Drawing.Size(100, 42);
      m_HistoryGridLayoutItem.Text = "m_HistoryGridLayoutItem";
      m_HistoryGridLayoutItem.TextSize = new System.Drawing.Size(0, 0);
      m_HistoryGridLayoutItem.TextToControlDistance = 0;
      m_HistoryGridLayoutItem.TextVisible = false;
      // 
      // m_AffectedPathsGridLayoutItem
      // 
      m_AffectedPathsGridLayoutItem.Control = m_AffectedPathsGrid;
      m_AffectedPathsGridLayoutItem.CustomizationFormText = "m_AffectedPathsGridLayoutItem";
      m_AffectedPathsGridLayoutItem.Location = new System.Drawing.Point(0, 257);
      m_AffectedPathsGridLayoutItem.Name = "m_AffectedPathsGridLayoutItem";
      m_AffectedPathsGridLayoutItem.Padding = new DevExpress.XtraLayout.Utils.Padding(5, 5, 5, 5);
      m_AffectedPathsGridLayoutItem.Size = new System.Drawing.Size(660, 127);
      m_AffectedPathsGridLayoutItem.Text = "m_AffectedPathsGridLayoutItem";
      m_AffectedPathsGridLayoutItem.TextSize = new System.Drawing.Size(0, 0);
      m_AffectedPathsGridLayoutItem.TextToControlDistance = 0;
      m_AffectedPathsGridLayoutItem.TextVisible = false;
      // 
      // m_TextDifferencePaneLayoutItem
      // 
      m_TextDifferencePaneLayoutItem.Control = m_CancellableTextDifferencePane;
      m_TextDifferencePaneLayoutItem.CustomizationFormText = "layoutControlItem3";
      m_TextDifferencePaneLayoutItem.Location = new System.Drawing.Point(0, 390);
      m_TextDifferencePaneLayoutItem.Name = "m_TextDifferencePaneLayoutItem";
      m_TextDifferencePaneLayoutItem.Padding = new DevExpress.XtraLayout.Utils.Padding(5, 5, 5, 5);
      m_TextDifferencePaneLayoutItem.Size = new System.Drawing.Size(660, 186);
      m_TextDifferencePaneLayoutItem.Text = "m_TextDifferencePaneLayoutItem";
      m_TextDifferencePaneLayoutItem.TextSize = new System.Drawing.Size(0, 0);
      m_TextDifferencePaneLayoutItem.TextToControlDistance = 0;
      m_TextDifferencePaneLayoutItem.TextVisible = false;
      // 
      // m_BottomSplitter
      // 
      m_BottomSplitter.AllowHotTrack = true;
      m_BottomSplitter.CustomizationFormText = "m_BottomSplitter";
      m_BottomSplitter.Location = new System.Drawing.Point(0, 384);
      m_BottomSplitter.Name = "m_BottomSplitter";
      m_BottomSplitter.Size = new System.Drawing.Size(660, 6);
      // 
      // m_TopSplitter
      // 
      m_TopSplitter.AllowHotTrack = true;
      m_TopSplitter.CustomizationFormText = "m_TopSplitter";
      m_TopSplitter.Location = new System.Drawing.Point(0, 148);
      m_TopSplitter.Name = "m_TopSplitter";
      m_TopSplitter.Size = new System.Drawing.Size(660, 6);
      // 
      // m_CommentTextBoxLayoutItem
      // 
      m_CommentTextBoxLayoutItem.Control = m_CommentBox;
      m_CommentTextBoxLayoutItem.CustomizationFormText = "m_CommentTextBoxLayoutItem";
      m_CommentTextBoxLayoutItem.Location = new System.Drawing.Point(0, 154);
      m_CommentTextBoxLayoutItem.Name = "m_CommentTextBoxLayoutItem";
      m_CommentTextBoxLayoutItem.Padding = new DevExpress.XtraLayout.Utils.Padding(5, 5, 5, 5);
      m_CommentTextBoxLayoutItem.Size = new System.Drawing.Size(660, 40);
      m_CommentTextBoxLayoutItem.Text = "m_CommentTextBoxLayoutItem";
      m_CommentTextBoxLayoutItem.TextSize = new System.Drawing.Size(0, 0);
      m_CommentTextBoxLayoutItem.TextToControlDistance = 0;
      m_CommentTextBoxLayoutItem.TextVisible = false;
      // 
      // m_MiddleSplitter
      // 
      m_MiddleSplitter.AllowHotTrack = true;
      m_MiddleSplitter.CustomizationFormText = "m_MiddleSplitter";
      m_MiddleSplitter.Location = new System.Drawing.Point(0, 155);
      m_MiddleSplitter.Name = "m_MiddleSplitter";
      m_MiddleSplitter.Size = new System.Drawing.Size(660, 6);
      // 
      // m_ChangesetAndDifferenceViewerControlGroup
      // 
      m_ChangesetAndDifferenceViewerControlGroup.CustomizationFormText = "layoutControlGroup2";
      m_ChangesetAndDifferenceViewerControlGroup.HeaderButtonsLocation = DevExpress.Utils.GroupElementLocation.BeforeText;
      m_ChangesetAndDifferenceViewerControlGroup.ExpandButtonVisible = true;
      m_ChangesetAndDifferenceViewerControlGroup.ExpandOnDoubleClick = true;
      m_ChangesetAndDifferenceViewerControlGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            m_TextDifferencePaneLayoutItem,
            m_AffectedPathsGridLayoutItem,
            m_BottomSplitter});
      m_ChangesetAndDifferenceViewerControlGroup.Location = new System.Drawing.Point(0, 259);
      m_ChangesetAndDifferenceViewerControlGroup.Name = "layoutControlGroup2";
      m_ChangesetAndDifferenceViewerControlGroup.Size = new System.Drawing.Size(881, 495);
      m_ChangesetAndDifferenceViewerControlGroup.GroupBordersVisible = false;
      // 
      // HistoryGridControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add(m_LayoutControl);
      this.Name = "HistoryGridControl";
      this.Size = new System.Drawing.Size(662, 578);
      ((System.ComponentModel.ISupportInitialize)(m_LayoutControl)).EndInit();
      m_LayoutControl.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(m_HistoryGrid)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(historyEntryBindingSource)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(m_AffectedPathsGrid.BindableControl)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(layoutControlGroup1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(m_HistoryGridLayoutItem)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(m_AffectedPathsGridLayoutItem)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(m_TextDifferencePaneLayoutItem)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(m_BottomSplitter)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(m_TopSplitter)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(m_CommentTextBoxLayoutItem)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(m_MiddleSplitter)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(m_ChangesetAndDifferenceViewerControlGroup)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion


    /// <summary>
    /// Lets a host read the grid's header height, for example to align its own layout.
    /// </summary>
    internal int HistoryGridColumnHeadersHeight => m_HistoryGrid.ColumnHeadersHeight;
    internal event EventHandler<RevertClickedEvent> OnRevertToRevisionClicked;

    internal event EventHandler<CompareRevisionsEventArgs> OnCompareRevisionsClicked;

    /// <summary>
    /// Set to true by the constructor; false hides the revert menu whatever the row.
    /// </summary>
    internal bool RevertMenuEnabled
    {
      get;
      set;
    }

    IList<IHistoryEntry> m_HistoryEntries;
    /// <summary>
    /// Index of the row last right-clicked with one row selected; used by the revert handlers.
    /// </summary>
    int m_LastContextMenuRow;
    /// <summary>
    /// True when the last loaded path list had schema or data changes.
    /// </summary>
    bool m_SelectedRowHasRevertableChanges;

    protected System.ComponentModel.IContainer components;
    private System.Windows.Forms.BindingSource historyEntryBindingSource;
    private DevExpress.XtraLayout.LayoutControl m_LayoutControl;
    private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
    protected System.Windows.Forms.DataGridView m_HistoryGrid;
    protected CancellableHistoryFilePathGridControl m_AffectedPathsGrid;
    protected CancellableTextDifferencePaneControl m_CancellableTextDifferencePane;
    private DevExpress.XtraLayout.LayoutControlItem m_HistoryGridLayoutItem;
    private DevExpress.XtraLayout.LayoutControlItem m_AffectedPathsGridLayoutItem;
    private DevExpress.XtraLayout.LayoutControlItem m_TextDifferencePaneLayoutItem;
    private DevExpress.XtraLayout.SplitterItem m_BottomSplitter;
    private DevExpress.XtraLayout.SplitterItem m_TopSplitter;
    protected System.Windows.Forms.TextBox m_CommentBox;
    private DevExpress.XtraLayout.LayoutControlItem m_CommentTextBoxLayoutItem;
    private DevExpress.XtraLayout.SplitterItem m_MiddleSplitter;
    private System.Windows.Forms.DataGridViewTextBoxColumn revisionDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn dateDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn userDataGridViewTextBoxColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn m_MessageColumn;
    private DevExpress.XtraLayout.LayoutControlGroup m_ChangesetAndDifferenceViewerControlGroup;

    static HistoryGridControl()
    {
      // Revision -1, an empty message and an empty change map; the shown text comes from the
      // branch message string.
      s_BranchEntry = new HistoryEntry(DateTime.Now, new SourceControlRevision(-1), string.Empty, UiStrings.HistoryGrid_BranchMessage, new Dictionary<string, HistoryChange>(), null, null, null);
    }
  }
}
