/*
 * Shows one grid row per compared table, with count cells for source-only, different and
 * target-only rows whose check boxes switch the row-level selections held by
 * RowLevelSelectionsService. InitializeDataSources builds m_DataRows, which the count, sort, draw
 * and click handlers then index through GetDataSourceRowIndex. It must therefore run, with the
 * service already injected, before any of them. Clicks, context menus and messages change
 * selections through SetCheckBox, ToggleCheckBox or SetTableDifferenceState, then flush the
 * binding's count caches, refresh the grid and call UpdateTitle. Group rows get custom text, and
 * the different group also gets an action button that opens the actions menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Ninject;
using ZalriLio.Compare.CommonUI.Shared.Data;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Data;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.Honeycomb.Winforms.ScreenResolution;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Events;
using ZalriLio.SqlServer.SharedGUI.Forwarders;
using ZalriLio.SqlServer.SharedGUI.Images.DifferencesGridImages.CheckBoxImages;
using ZalriLio.SqlServer.SharedGUI.Images.DifferencesGridImages.GroupingImages;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.Utils.Data;
using Control = System.Windows.Forms.Control;
using MenuItem = System.Windows.Forms.MenuItem;
using SynchronizationDirection = ZalriLio.Compare.CommonUI.Shared.Model.SynchronizationDirection;

namespace ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid.Data
{
    /// <summary>
    /// Data-comparison grid that supplies the hooks BaseObjectGridControl declares for
    /// BindableDataRow rows. It also takes RowStateChanged and SynchronizationDirectionChanged
    /// messages through its two OnNext methods.
    /// </summary>
    public class DataDifferencesGridControl : 
        BaseObjectGridControl<BindableDataRow>,
        IListener<RowStateChanged>,
        IListener<SynchronizationDirectionChanged>
    {
        /// <summary>
        /// The column fields stay null until AddColumns assigns them. CompareRows, HandleMouseDown,
        /// GroupRowCenterWidth and GetCentreLeftEdge compare against or read them, so these rely on
        /// AddColumns having run.
        /// </summary>
        internal GridColumn AllDifferentRecords;
        internal GridColumn DifferenceType;
        internal GridColumn Different;
        internal GridColumn IdenticalRecords;
        internal GridColumn LObjectName;
        internal GridColumn LOnly;
        internal GridColumn LOwner;
        /// <summary>
        /// Hover state of the action button drawn on group row -1. CustomGridView_MouseMove sets it
        /// to Hot or Normal, and CustomDrawGroupings reads it to decide whether to draw the
        /// highlighted background.
        /// </summary>
        private ObjectState m_ActionButtonState = ObjectState.Normal;
        /// <summary>
        /// Snapshots of each context menu's items, filled by SetupMenuItemArrays. GetContextMenu
        /// adds these same MenuItem objects to every new ContextMenu it builds.
        /// </summary>
        private MenuItem[] m_ActionsItems;
        private ContextMenu m_ActionsMenu;
        private MenuItem[] m_CompKeyItems;
        /// <summary>
        /// Binding list behind the grid, replaced on every InitializeDataSources call. It is null
        /// before the first call, which the count properties and the Invalidated handler check for.
        /// </summary>
        private BindableDataRows m_DataRows;
        private ContextMenu m_EditComparisonKey;
        private MenuItem m_ExcludeAllDifferentMenuItem;
        private MenuItem m_ExcludeAllSourceMenuItem;
        private MenuItem m_ExcludeAllTargetMenuItem;
        private MenuItem m_ExcludeSelectedItemsMenuItem;
        private MenuItem m_IncludeAllDifferentMenuItem;
        private MenuItem m_IncludeAllSourceMenuItem;
        private MenuItem m_IncludeAllTargetMenuItem;
        private MenuItem m_IncludeSelectedItemsMenuItem;
        private ContextMenu m_MuliSelectContextMenu;
        private MenuItem[] m_MultiSelectActionsItems;
        private ContextMenu m_RemapContextMenu;
        private MenuItem[] m_RemapItems;
        private MenuItem m_RemapTableOrViewMenuItem;
        private MenuItem m_SelectAll;
        private MenuItem m_SelectNone;
        private MenuItem m_Separator0MenuItem;
        private MenuItem m_Separator1MenuItem;
        private MenuItem m_Separator2MenuItem;
        private MenuItem m_Separator3MenuItem;
        private MenuItem m_SetComparisonKeyMenuItem;
        private MenuItem m_ViewObjectDeploymentMenuItem;
        /// <summary>
        /// Check editors for the count columns. Each maps 1, 0 and -1 to checked, unchecked and
        /// grayed, which are the values DrawCheckBoxCell reads back from e.CellValue.
        /// </summary>
        private RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private RepositoryItemCheckEdit repositoryItemCheckEdit2;
        private RepositoryItemCheckEdit repositoryItemCheckEdit3;
        private RepositoryItemCheckEdit repositoryItemCheckEdit4;
        internal GridColumn RObjectName;
        internal GridColumn ROnly;
        internal GridColumn ROwner;
        public GridColumn Type;

        /// <summary>
        /// Registers this instance with the shared forwarder, then builds the menus.
        /// SetupMenuItemArrays reads the menus InitializeMenusDataCompare creates, so the two calls
        /// must keep this order. The mouse and Invalidated handlers are hooked last.
        /// </summary>
        public DataDifferencesGridControl()
        {
            ObjectFactory.Get<DifferencesGridControlForwarder>().DifferencesGridControl = this;
            InitializeMenusDataCompare();
            SetupMenuItemArrays();
            m_CustomGridView.MouseMove += CustomGridView_MouseMove;
            m_CustomGridView.MouseDown += CustomGridView_MouseDown;
            m_CustomGridView.DoubleClick += CustomGridView_DoubleClick;
            Invalidated += AllObjectsControlDataCompare_Invalidated;
        }

        /// <summary>
        /// Set by Ninject property injection. InitializeDataSources passes it into
        /// BindableDataRows, and the selection helpers ask it for each table's RowLevelSelections,
        /// so it must be assigned before data is loaded.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IRowLevelSelectionsService RowLevelSelectionsService { get; set; }

        /// <summary>
        /// True when at least one table has a row-level selection with a selected row. Tables whose
        /// RowLevelSelections is null count as unselected, and a grid with no data reports false.
        /// </summary>
        public override bool IsDifferenceSelected
        {
            get
            {
                if (m_DataRows == null)
                    return false;

                return m_DataRows.Any(row => row.RowLevelSelections != null && row.RowLevelSelections.GetSelectedRowCount() > 0);
            }
        }

        /// <summary>
        /// Sums selected row counts across all tables, skipping tables with no RowLevelSelections.
        /// For example, selections of 4 and 7 rows give 11; with no data the result is 0.
        /// </summary>
        public int TotalSelected
        {
            get
            {
                if (m_DataRows == null)
                    return 0;

                return m_DataRows.Sum(row => row.RowLevelSelections != null ? row.RowLevelSelections.GetSelectedRowCount() : 0);
            }
        }

        /// <summary>
        /// Counts rows that can be synchronized: different, left-only and right-only rows, leaving
        /// identical rows out. A table with 3 different, 2 left-only, 1 right-only and 10 identical
        /// rows adds 6.
        /// </summary>
        public int TotalDifferences
        {
            get
            {
                if (m_DataRows == null)
                    return 0;

                var diffCount = 0;

                foreach (var row in m_DataRows)
                {
                    diffCount += row.DifferentCount;
                    diffCount += row.LOnlyCount;
                    diffCount += row.ROnlyCount;
                }

                return diffCount;
            }
        }

        /// <summary>
        /// Same sum as TotalDifferences plus identical rows. The table from the example above adds
        /// 16 here.
        /// </summary>
        public int TotalDifferencesIncludingIdentical
        {
            get
            {
                if (m_DataRows == null)
                    return 0;

                var diffCount = 0;

                foreach (var row in m_DataRows)
                {
                    diffCount += row.IdenticalCount;
                    diffCount += row.DifferentCount;
                    diffCount += row.LOnlyCount;
                    diffCount += row.ROnlyCount;
                }

                return diffCount;
            }
        }

        /// <summary>
        /// Opts out of grouping check boxes and a header check-box column. Selection is changed
        /// through the count cells, the context menus and the messages handled below.
        /// </summary>
        protected override bool UseGroupingCheckBoxes
        {
            get { return false; }
        }

        protected override GridColumn HeaderCheckBoxColumn
        {
            get { return null; }
        }

        /// <summary>
        /// Width of the centre band made of the visible LOnly, Different and ROnly columns. With
        /// each at 70 pixels the result is 210, and a hidden column adds 0.
        /// </summary>
        protected override int GroupRowCenterWidth
        {
            get
            {
                return (LOnly.Visible ? LOnly.VisibleWidth : 0) + (Different.Visible ? Different.VisibleWidth : 0) + (ROnly.Visible ? ROnly.VisibleWidth : 0);
            }
        }

        /// <summary>
        /// Exposes m_DataRows to the base class and to the cache flushes in this class. It is null
        /// until InitializeDataSources runs.
        /// </summary>
        protected override IFilterableDataBinding FilterableDataBinding
        {
            get { return m_DataRows; }
        }

        #region Events

        /// <summary>
        /// Repaints after a selection change only when exactly one grid row is selected. It
        /// refreshes that row and invalidates its parent group row, if that group is valid and not
        /// hidden, so the group counts redraw, then updates the title. With zero or several
        /// selected rows nothing is redrawn here. SetRowTypeState sends this message after its bulk
        /// changes.
        /// </summary>
        public void OnNext(RowStateChanged rsc)
        {
            var rows = m_CustomGridView.GetSelectedRows();
            if (rows.Length == 1)
            {
                var handle = rows[0];
                m_CustomGridView.RefreshRow(handle);

                var parentRowHandle = m_CustomGridView.GetParentRowHandle(handle);
                if (parentRowHandle != GridControl.InvalidRowHandle && m_CustomGridView.IsGroupRow(parentRowHandle) && m_CustomGridView.IsValidRowHandle(parentRowHandle) && m_CustomGridView.IsRowVisible(parentRowHandle) != RowVisibleState.Hidden)
                {
                    m_CustomGridView.InvalidateRow(parentRowHandle);
                }
                UpdateTitle();
            }
        }

        /// <summary>
        /// Swaps the left-only and right-only captions with the synchronization direction. With
        /// SourceToTarget, LOnly reads Source Only and ROnly reads Target Only. In the other
        /// direction the left side is the target, so the captions are reversed.
        /// </summary>
        public void OnNext(SynchronizationDirectionChanged message)
        {
            LOnly.Caption = (CurrentProjectService.SynchronizationDirection == SynchronizationDirection.SourceToTarget) ? "Source Only" : "Target Only";
            ROnly.Caption = (CurrentProjectService.SynchronizationDirection == SynchronizationDirection.SourceToTarget) ? "Target Only" : "Source Only";
        }

        /// <summary>
        /// Raised by the Set comparison key and Remap menu items with EventArgs.Empty. Nothing is
        /// raised when there are no subscribers.
        /// </summary>
        public event EventHandler EditComparisonKeysRequested;

        public event EventHandler EditObjectMappingRequested;
        #endregion

        /// <summary>
        /// Comparer for columns with ColumnSortMode.Custom. The two indices are data source indices
        /// into m_DataRows, not grid row handles. Columns not handled below return 0 and so compare
        /// as equal.
        /// </summary>
        public int CompareRows(GridColumn gridColumn, int listSourceRowIndex1, int listSourceRowIndex2)
        {
            if (gridColumn == Type)
            {
                var ddr1 = m_DataRows[listSourceRowIndex1];
                var ddr2 = m_DataRows[listSourceRowIndex2];

                // A table present on only one side has only one description, so the left
                // description is used with the right one as fallback.
                var obtd1 = ddr1.LObjectTypeDescription ?? ddr1.RObjectTypeDescription;
                var obtd2 = ddr2.LObjectTypeDescription ?? ddr2.RObjectTypeDescription;

                // A row with no description on either side sorts after one that has a description,
                // and two such rows compare as equal.
                if (obtd1 == null)
                {
                    if (obtd2 != null)
                        return 1;

                    return 0;
                }

                return obtd1.CompareTo(obtd2);
            }

            if (gridColumn == AllDifferentRecords)
            {
                var ddr1 = m_DataRows[listSourceRowIndex1];
                var ddr2 = m_DataRows[listSourceRowIndex2];

                // Sorts by the same sum the All different cell shows; for example, 3 different + 2
                // left-only + 1 right-only gives 6.
                var diffCount1 = ddr1.DifferentCount + ddr1.LOnlyCount + ddr1.ROnlyCount;
                var diffCount2 = ddr2.DifferentCount + ddr2.LOnlyCount + ddr2.ROnlyCount;

                return diffCount1.CompareTo(diffCount2);
            }
            if (gridColumn == LOnly)
            {
                var ddr1 = m_DataRows[listSourceRowIndex1];
                var ddr2 = m_DataRows[listSourceRowIndex2];

                return ddr1.LOnlyCount.CompareTo(ddr2.LOnlyCount);
            }
            if (gridColumn == Different)
            {
                var ddr1 = m_DataRows[listSourceRowIndex1];
                var ddr2 = m_DataRows[listSourceRowIndex2];

                return ddr1.DifferentCount.CompareTo(ddr2.DifferentCount);
            }
            if (gridColumn == ROnly)
            {
                var ddr1 = m_DataRows[listSourceRowIndex1];
                var ddr2 = m_DataRows[listSourceRowIndex2];

                return ddr1.ROnlyCount.CompareTo(ddr2.ROnlyCount);
            }
            if (gridColumn == IdenticalRecords)
            {
                var ddr1 = m_DataRows[listSourceRowIndex1];
                var ddr2 = m_DataRows[listSourceRowIndex2];

                return ddr1.IdenticalCount.CompareTo(ddr2.IdenticalCount);
            }

            return 0;
        }

        /// <summary>
        /// Supplies the phrase CustomDrawGroupings passes to DrawGroupingsText for a group row.
        /// Values other than the four listed types get an empty string.
        /// </summary>
        public string GetTextForGroupRow(DataDifferenceType dataDifferenceType)
        {
            switch (dataDifferenceType)
            {
                case DataDifferenceType.Different:
                    return "different";

                case DataDifferenceType.Identical:
                    return "identical";

                case DataDifferenceType.Broken:
                    return "that could not be compared";

                case DataDifferenceType.Excluded:
                    return "excluded";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Yields the difference row of every table with a nonzero AllDifferentRecords value, the
        /// same tables IsIncludedDifference reports as included when that value is positive.
        /// </summary>
        public override IEnumerable<IDifferenceRow> GetIncludedDifferences()
        {
            return m_DataRows.Where(row => row.AllDifferentRecords != 0).Select(row => row.DifferenceRow);
        }

        /// <summary>
        /// Opens the actions menu when a left or right click lands on the action button of a group
        /// row whose first child is a Different table. Returning true with Handled set marks the
        /// click as consumed; every other click returns false.
        /// </summary>
        protected override bool DoCustomGroupRowWork(object sender, MouseEventArgs e)
        {
            var da = DXMouseEventArgs.GetMouseArgs(e);
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                var hi = m_CustomGridView.CalcHitInfo(e.X, e.Y);
                if (hi.InRow && hi.RowHandle < 0 && IsGroupHandleDifferenceType(hi.RowHandle, DataDifferenceType.Different))
                {
                    // The button sits in a 150-pixel strip ending at the grid's right edge, or at
                    // Left + 600 when the grid is 600 pixels wide or less. On a 400-pixel grid at
                    // Left 0 the strip spans x 450 to 600. CustomDrawGroupings and
                    // CustomGridView_MouseMove use the same rule and must stay in step with it.
                    var gridRight = ((m_CustomGrid.Width > 600) ? m_CustomGrid.Right : m_CustomGrid.Left + 600);
                    // The strip's vertical bounds always come from group row handle -1, the first
                    // group row, whichever group row was hit.
                    var gridRow = GetGridViewInfo(m_CustomGridView).RowsInfo.GetInfoByHandle(-1);
                    var buttonRect = new Rectangle(gridRight - 150, gridRow.Bounds.Top, 150, gridRow.Bounds.Height);

                    var buttonRectangle = buttonRect.CenterInRect(new Size(100, 20));
                    var mouseLocation = new Point(e.X, e.Y);
                    if (buttonRectangle.Contains(mouseLocation))
                    {
                        // Estimates the widest item as its measured text in the menu font, rounded
                        // up, plus 28 pixels. An item measuring 131.2 pixels gives 160.
                        var maxWidth = 0;
                        using (var graphicsContext = m_CustomGrid.CreateGraphics())
                        {
                            foreach (var item in m_ActionsItems)
                            {
                                var itemWidth = 28 + (int) Math.Ceiling(
                                    graphicsContext.MeasureString(item.Text, SystemInformation.MenuFont).Width);
                                if (itemWidth > maxWidth)
                                    maxWidth = itemWidth;
                            }
                        }

                        // Builds the menu's expected screen rectangle below the button at 12
                        // pixels per item, so 13 items give 156. If it fits in the working area of
                        // the screen under the mouse, the menu opens at the button's left edge;
                        // otherwise it opens at the right edge. In both cases it opens one pixel
                        // below the button.
                        var fullMenuRectangle = m_CustomGrid.RectangleToScreen(new Rectangle(buttonRectangle.X, buttonRectangle.Bottom, maxWidth, m_ActionsItems.Length * 12));
                        var screenArea = Screen.GetWorkingArea(Control.MousePosition);
                        var menuLocation = screenArea.Contains(fullMenuRectangle) ? new Point(buttonRectangle.X, buttonRectangle.Bottom + 1) : new Point(buttonRectangle.Right, buttonRectangle.Bottom + 1);

                        GetContextMenu(MenuTypes.Actions).Show(m_CustomGrid, menuLocation);
                        da.Handled = true;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Includes or excludes every row type for each selected table row; negative handles are
        /// group rows and are skipped. Each changed row and its parent group are invalidated. After
        /// the loop, the count caches are flushed before RefreshDataSource so the refreshed cells
        /// and UpdateTitle read new counts.
        /// </summary>
        protected override void SetSelectedState(bool selected)
        {
            foreach (var handle in m_CustomGridView.GetSelectedRows())
            {
                if (handle >= 0)
                {
                    // Grid handles change with sorting and grouping, so the handle is turned into
                    // a data source index before m_DataRows is indexed.
                    var selectedRow = m_CustomGridView.GetDataSourceRowIndex(handle);
                    var ddr = m_DataRows[selectedRow];
                    SetTableDifferenceState(ddr, DataRowType.Any, selected);

                    m_CustomGridView.InvalidateRow(handle);

                    var parentRowHandle = m_CustomGridView.GetParentRowHandle(handle);
                    if (parentRowHandle != GridControl.InvalidRowHandle)
                    {
                        m_CustomGridView.InvalidateRow(parentRowHandle);
                    }
                }
            }

            FilterableDataBinding.FlushObjectCountCaches();
            m_CustomGrid.RefreshDataSource();
            UpdateTitle();
        }

        /// <summary>
        /// Replaces the whole binding with a new one built from the given differences and hands it
        /// RowLevelSelectionsService, from which the selection helpers read and write each table's
        /// selections.
        /// </summary>
        protected override void InitializeDataSources(IEnumerable<IDifferenceRow> dataDifferenceList)
        {
            m_DataRows = new BindableDataRows(RowLevelSelectionsService);
            m_DataRows.AddRows(dataDifferenceList);
            // Owner column visibility depends on m_DataRows.MultipleOwners, so it is set after the
            // rows are added and before the grid is bound.
            SetColumnVisibilities();

            // PreventDifferencesGridShowing stays true while rebinding. Clearing DataSource before
            // assigning the new list makes the grid bind again even when it already held a list,
            // and BeginUpdate/EndUpdate batch the repaint.
            PreventDifferencesGridShowing = true;
            m_CustomGrid.BeginUpdate();
            m_CustomGrid.DataSource = null;
            m_CustomGrid.DataSource = m_DataRows;
            m_CustomGrid.EndUpdate();
            PreventDifferencesGridShowing = false;
        }

        protected override void CalculateColumnProperties() { }

        /// <summary>
        /// Whole-grid counts, the same values GetGroupDifferenceCounts returns for groups other
        /// than Different.
        /// </summary>
        protected override void GetDifferenceCounts(out int total, out int totalIncludingEqual, out int selected)
        {
            total = TotalDifferences;
            totalIncludingEqual = TotalDifferencesIncludingIdentical;
            selected = TotalSelected;
        }

        /// <summary>
        /// For any group value other than Different, returns whole-grid counts. For the Different
        /// group it locates that group row with GetGroupRowIndexForState and sums only children
        /// whose type DataDifferenceTypeHasData accepts. Children with (different, left-only,
        /// right-only, identical, selected) of (2,1,0,5,3) and (0,4,1,0,0) give total 8,
        /// totalIncludingEqual 13 and selected 3.
        /// </summary>
        protected override void GetGroupDifferenceCounts(object groupingData, int groupingStyle, out int total, out int totalIncludingEqual, out int selected)
        {
            var dataDifferenceType = (DataDifferenceType) groupingData;

            total = totalIncludingEqual = selected = 0;

            if (dataDifferenceType != DataDifferenceType.Different)
            {
                total = TotalDifferences;
                totalIncludingEqual = TotalDifferencesIncludingIdentical;
                selected = TotalSelected;

                return;
            }

            var ruleHandle = GetGroupRowIndexForState(dataDifferenceType);
            var childRows = m_CustomGridView.GetChildRowCount(ruleHandle);
            for (var i = 0; i < childRows; i++)
            {
                var rowHandle = m_CustomGridView.GetChildRowHandle(ruleHandle, i);
                var listIndex = (m_CustomGridView.GetDataSourceRowIndex(rowHandle));
                var ddr = m_DataRows[listIndex];

                if (DataDifferenceTypeUtils.DataDifferenceTypeHasData(ddr.DifferenceType))
                {
                    total += ddr.DifferentCount + ddr.LOnlyCount + ddr.ROnlyCount;
                    totalIncludingEqual += ddr.DifferentCount + ddr.LOnlyCount + ddr.ROnlyCount + ddr.IdenticalCount;

                    selected += ddr.RowLevelSelections.GetSelectedRowCount();
                }
            }
        }

        /// <summary>
        /// Only records the row under the pointer. ViewObjectDeploymentMenuItem_Click later reads
        /// m_ActionMenuRowHandle to pick the table whose script to show.
        /// </summary>
        protected override void ShowMenu(object sender, PopupMenuShowingEventArgs e)
        {
            m_ActionMenuRowHandle = e.HitInfo.RowHandle;
        }

        /// <summary>
        /// Include or exclude for the whole grid maps to SetRowTypeState with DataRowType.Any
        /// through SetAllTablesToState.
        /// </summary>
        protected override void SelectAllNoneEx(bool include)
        {
            SetAllTablesToState(include);
        }

        /// <summary>
        /// Header tooltips are keyed by column Tag, not Name, and the left and right texts name the
        /// Summary of the matching comparison source. Headers with other tags, and any hit outside
        /// the column panel, get null.
        /// </summary>
        protected override ToolTipControlInfo GetTooltipControlInfo(GridHitInfo hitInfo)
        {
            if (hitInfo.InColumnPanel)
            {
                var tag = hitInfo.Column.Tag as string;
                switch (tag)
                {
                    case "Type":
                        return new ToolTipControlInfo(hitInfo.Column.Tag as string, "Table type");
                    case "AllRecords":
                        return new ToolTipControlInfo(hitInfo.Column.Tag as string, "The number of rows that differ between the two databases");
                    case "LOwner":
                        return new ToolTipControlInfo(hitInfo.Column.Tag as string, string.Format("The owner of the table in {0}", CurrentProjectService.LeftComparisonSource.Summary));
                    case "LName":
                        return new ToolTipControlInfo(hitInfo.Column.Tag as string, string.Format("The name of the table in {0}", CurrentProjectService.LeftComparisonSource.Summary));
                    case "LOnly":
                        return new ToolTipControlInfo(hitInfo.Column.Tag as string, string.Format("The number of rows that exist only in {0}", CurrentProjectService.LeftComparisonSource.Summary));
                    case "Different":
                        return new ToolTipControlInfo(hitInfo.Column.Tag as string, string.Format("The number of rows that exist in both {0} and {1} but differ", CurrentProjectService.LeftComparisonSource.Summary, CurrentProjectService.RightComparisonSource.Summary));
                    case "ROnly":
                        return new ToolTipControlInfo(hitInfo.Column.Tag as string, string.Format("The number of rows that exist only in {0}", CurrentProjectService.RightComparisonSource.Summary));
                    case "RName":
                        return new ToolTipControlInfo(hitInfo.Column.Tag as string, string.Format("The name of the table in {0}", CurrentProjectService.RightComparisonSource.Summary));
                    case "ROwner":
                        return new ToolTipControlInfo(hitInfo.Column.Tag as string, string.Format("The owner of the table in {0}", CurrentProjectService.RightComparisonSource.Summary));
                    case "IdenticalRecords":
                        return new ToolTipControlInfo(hitInfo.Column.Tag as string, "The number of identical rows in the two tables");
                }
            }
            return null;
        }

        /// <summary>
        /// Handles clicks on a data row. For different or identical tables, a right click opens the
        /// actions, remap and comparison key menu. A left click on a count cell's check box toggles
        /// that row type and, if the clicked row is part of the selection, applies the result to
        /// the other selected rows. Broken tables react only to right clicks.
        /// </summary>
        protected override void HandleMouseDown(MouseEventArgs e, GridHitInfo ghi)
        {
            var da = DXMouseEventArgs.GetMouseArgs(e);
            var index = m_CustomGridView.GetDataSourceRowIndex(ghi.RowHandle);
            var difference = m_DataRows[index];
            if (difference.DifferenceType == DataDifferenceType.Different || difference.DifferenceType == DataDifferenceType.Identical)
            {
                if (e.Button == MouseButtons.Right)
                {
                    var menuTypes = MenuTypes.Actions | MenuTypes.Remap | MenuTypes.ComparisonKey;

                    GetContextMenu(menuTypes).Show(m_CustomGrid, new Point(e.X, e.Y));
                    da.Handled = true;
                    return;
                }
                // Maps the clicked column to a page index: 0 all different, 1 left-only, 2
                // different, 3 right-only, 4 identical, and -1 for anything else.
                // ConvertPageIndexToDataRowType uses the same numbering.
                var pageIndex = -1;

                if (ghi.Column.Name == AllDifferentRecords.Name)
                    pageIndex = 0;
                else if (ghi.Column.Name == LOnly.Name)
                    pageIndex = 1;
                else if (ghi.Column.Name == Different.Name)
                    pageIndex = 2;
                else if (ghi.Column.Name == ROnly.Name)
                    pageIndex = 3;
                else if (ghi.Column.Name == IdenticalRecords.Name)
                    pageIndex = 4;

                // Only indices 0 to 3 have check boxes. Index 4, the identical column, is kept out
                // here because ConvertPageIndexToDataRowType throws for it.
                if (pageIndex >= 0 && pageIndex < 4)
                {
                    // The hit area has the size of the unchecked check-box image, placed 2 pixels
                    // in from the cell's left and centred vertically. A 20-pixel-high cell at Y
                    // 100 with a 13-pixel image gives a box from Y 104 to 117.
                    var gridCellInfo = GetGridViewInfo(m_CustomGridView).GetGridCellInfo(ghi.RowHandle, ghi.Column);
                    var center = gridCellInfo.Bounds.Location + Half(gridCellInfo.Bounds.Size);
                    var size = CheckBoxImageHelper.GetCheckBoxImage(CheckState.Unchecked, CheckBoxType.Normal, true).Size;
                    var r = new Rectangle(new Point(gridCellInfo.Bounds.X + 2, center.Y - size.Height / 2), size);

                    if (r.Contains(e.Location))
                    {
                        // ToggleCheckBox returns null when the table has nothing of that row type
                        // to synchronize. In that case only the clicked row is refreshed and
                        // nothing spreads to other rows.
                        var includeFlag = ToggleCheckBox(difference, pageIndex);

                        // Writes -1, the grayed value configured on the check editors, into the
                        // cell and refreshes the row so it is drawn again.
                        m_CustomGridView.SetRowCellValue(ghi.RowHandle, ghi.Column, -1);
                        m_CustomGridView.RefreshRow(ghi.RowHandle);

                        if (includeFlag != null)
                        {
                            // The new state spreads only when the clicked row is itself selected.
                            // SetCheckBox sets the exact flag instead of toggling, so rows that
                            // started in mixed states all end up matching the clicked one.
                            if (m_CustomGridView.GetSelectedRows().Any(row => row == ghi.RowHandle))
                            {
                                foreach (var childRow in m_CustomGridView.GetSelectedRows())
                                {
                                    if (childRow != ghi.RowHandle)
                                    {
                                        var childIndex = m_CustomGridView.GetDataSourceRowIndex(childRow);
                                        SetCheckBox(m_DataRows[childIndex], pageIndex, (bool)includeFlag);

                                        m_CustomGridView.SetRowCellValue(childRow, ghi.Column, -1);
                                        m_CustomGridView.RefreshRow(childRow);
                                    }
                                }
                            }
                        }
                        // The parent group's counts change with the row, so a valid, visible group
                        // row is invalidated before UpdateTitle recomputes the header counts.
                        var parentRowHandle = m_CustomGridView.GetParentRowHandle(ghi.RowHandle);
                        if (parentRowHandle != GridControl.InvalidRowHandle && m_CustomGridView.IsGroupRow(parentRowHandle) && m_CustomGridView.IsValidRowHandle(parentRowHandle) && m_CustomGridView.IsRowVisible(parentRowHandle) != RowVisibleState.Hidden)
                        {
                            m_CustomGridView.InvalidateRow(parentRowHandle);
                        }
                        UpdateTitle();
                        da.Handled = true;
                        return;
                    }
                }
            }
            else if (difference.DifferenceType == DataDifferenceType.Broken)
            {
                if (e.Button == MouseButtons.Right)
                {
                    var index2 = m_CustomGridView.GetDataSourceRowIndex(ghi.RowHandle);
                    var ddr2 = m_DataRows[index2];

                    var menuTypes = MenuTypes.Remap;

                    // When the table exists on only one side, Set comparison key is offered along
                    // with Remap; when it exists on both sides, only Remap is offered.
                    if (!ddr2.LExists || !ddr2.RExists)
                    {
                        menuTypes |= MenuTypes.ComparisonKey;
                    }

                    GetContextMenu(menuTypes).Show(m_CustomGrid, new Point(e.X, e.Y));
                    da.Handled = true;
                }
            }
        }

        /// <summary>
        /// Creates and configures every column and the check editors, then adds them to the view
        /// inside BeginInit/EndInit. Tag strings are the keys CustomDrawCell and
        /// GetTooltipControlInfo switch on, and HandleMouseDown compares Name values. Renaming
        /// either needs matching changes there.
        /// </summary>
        protected override void AddColumns()
        {
            int verySmallColumnWidth;
            int smallColumnWidth;
            int defaultColumnWidth;
            int defaultColumnMinWidth;
            // Widths scale with horizontal DPI relative to 96 and are truncated. At 144 DPI, 70,
            // 85, 135 and 50 become 105, 127, 202 and 75.
            using (var graphics = CreateGraphics())
            {
                verySmallColumnWidth = (int)(70.0 * (graphics.DpiX / 96.0));
                smallColumnWidth = (int)(85.0 * (graphics.DpiX / 96.0));
                defaultColumnWidth = (int)(135.0 * (graphics.DpiX / 96.0));
                defaultColumnMinWidth = (int)(50.0 * (graphics.DpiX / 96.0));
            }
            // m_GroupingColumn from the base class is bound to DifferenceType but kept hidden.
            // HandleGroupingColumn groups with the DifferenceType column instead.
            m_GroupingColumn.Caption = "DifferenceType";
            m_GroupingColumn.FieldName = "DifferenceType";
            m_GroupingColumn.Name = "m_GroupingColumn";
            m_GroupingColumn.OptionsColumn.AllowEdit = false;
            m_GroupingColumn.OptionsFilter.AllowFilter = false;
            m_GroupingColumn.Tag = "DiffState";
            m_GroupingColumn.Width = 116;
            m_GroupingColumn.Visible = false;

            repositoryItemCheckEdit4 = new RepositoryItemCheckEdit();
            repositoryItemCheckEdit1 = new RepositoryItemCheckEdit();
            repositoryItemCheckEdit2 = new RepositoryItemCheckEdit();
            repositoryItemCheckEdit3 = new RepositoryItemCheckEdit();
            ((ISupportInitialize)(repositoryItemCheckEdit4)).BeginInit();
            ((ISupportInitialize)(repositoryItemCheckEdit1)).BeginInit();
            ((ISupportInitialize)(repositoryItemCheckEdit2)).BeginInit();
            ((ISupportInitialize)(repositoryItemCheckEdit3)).BeginInit();
            // 
            // repositoryItemCheckEdit4
            // 
            repositoryItemCheckEdit4.AutoHeight = false;
            repositoryItemCheckEdit4.Caption = "";
            repositoryItemCheckEdit4.GlyphAlignment = HorzAlignment.Near;
            repositoryItemCheckEdit4.Name = "repositoryItemCheckEdit4";
            repositoryItemCheckEdit4.ValueChecked = 1;
            repositoryItemCheckEdit4.ValueGrayed = -1;
            repositoryItemCheckEdit4.ValueUnchecked = 0;
            // 
            // repositoryItemCheckEdit1
            // 
            repositoryItemCheckEdit1.AllowGrayed = true;
            repositoryItemCheckEdit1.AutoHeight = false;
            repositoryItemCheckEdit1.Caption = "";
            repositoryItemCheckEdit1.DisplayFormat.FormatType = FormatType.Numeric;
            repositoryItemCheckEdit1.EditFormat.FormatType = FormatType.Numeric;
            repositoryItemCheckEdit1.GlyphAlignment = HorzAlignment.Near;
            repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            repositoryItemCheckEdit1.ValueChecked = 1;
            repositoryItemCheckEdit1.ValueGrayed = -1;
            repositoryItemCheckEdit1.ValueUnchecked = 0;
            // 
            // repositoryItemCheckEdit2
            // 
            repositoryItemCheckEdit2.AutoHeight = false;
            repositoryItemCheckEdit2.Caption = "";
            repositoryItemCheckEdit2.GlyphAlignment = HorzAlignment.Near;
            repositoryItemCheckEdit2.Name = "repositoryItemCheckEdit2";
            repositoryItemCheckEdit2.ValueChecked = 1;
            repositoryItemCheckEdit2.ValueGrayed = -1;
            repositoryItemCheckEdit2.ValueUnchecked = 0;
            // 
            // repositoryItemCheckEdit3
            // 
            repositoryItemCheckEdit3.AutoHeight = false;
            repositoryItemCheckEdit3.Caption = "";
            repositoryItemCheckEdit3.GlyphAlignment = HorzAlignment.Near;
            repositoryItemCheckEdit3.Name = "repositoryItemCheckEdit3";
            repositoryItemCheckEdit3.ValueChecked = 1;
            repositoryItemCheckEdit3.ValueGrayed = -1;
            repositoryItemCheckEdit3.ValueUnchecked = 0;
            // 
            // DifferenceType
            // 
            DifferenceType = new GridColumn
                                 {
                                     Caption = "DifferenceType",
                                     FieldName = "DifferenceType",
                                     Name = "DifferenceType",
                                     Tag = "DifferenceType",
                                     UnboundType = UnboundColumnType.Integer,
                                     Width = 20
                                 };
            // The DifferenceType column is the grouping key used by HandleGroupingColumn and the
            // ascending sort key set in SortInfo below. It is narrow, fixed in width and kept out
            // of the customization form.
            DifferenceType.OptionsColumn.AllowEdit = false;
            DifferenceType.OptionsColumn.FixedWidth = true;
            DifferenceType.OptionsColumn.ReadOnly = true;
            DifferenceType.OptionsFilter.AllowFilter = false;
            DifferenceType.OptionsColumn.AllowMove = false;
            DifferenceType.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // Type
            // 
            Type = new GridColumn
                                 {
                                     Caption = "Type",
                                     FieldName = "Type",
                                     Name = "Type",
                                     SortMode = ColumnSortMode.Custom,
                                     Tag = "Type",
                                     UnboundType = UnboundColumnType.String,
                                     Visible = true,
                                     VisibleIndex = 0,
                                     Width = defaultColumnMinWidth
                                 };
            // Type shows only the image drawn by DrawTypeCell and, because of its custom sort
            // mode, sorts through CompareRows. It cannot be resized, moved, grouped or filtered.
            Type.OptionsColumn.AllowEdit = false;
            Type.OptionsColumn.AllowFocus = false;
            Type.OptionsColumn.AllowGroup = DefaultBoolean.False;
            Type.OptionsColumn.AllowIncrementalSearch = false;
            Type.OptionsColumn.AllowMerge = DefaultBoolean.False;
            Type.OptionsColumn.AllowMove = false;
            Type.OptionsColumn.AllowSize = false;
            Type.OptionsColumn.AllowSort = DefaultBoolean.True;
            Type.OptionsColumn.FixedWidth = true;
            Type.OptionsColumn.ReadOnly = true;
            Type.OptionsFilter.AllowFilter = false;
            Type.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // AllDifferentRecords
            // 
            AllDifferentRecords = new GridColumn();
            // All different sorts on the sum of the three synchronizable counts via CompareRows.
            // It draws as a check-box cell whose toggle acts on DataRowType.Any.
            AllDifferentRecords.AppearanceCell.Options.UseTextOptions = true;
            AllDifferentRecords.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            AllDifferentRecords.AppearanceCell.TextOptions.VAlignment = VertAlignment.Center;
            AllDifferentRecords.AppearanceHeader.Options.UseTextOptions = true;
            AllDifferentRecords.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            AllDifferentRecords.AppearanceHeader.TextOptions.VAlignment = VertAlignment.Center;
            AllDifferentRecords.Caption = "All different";
            AllDifferentRecords.ColumnEdit = repositoryItemCheckEdit4;
            AllDifferentRecords.FieldName = "AllDifferentRecords";
            AllDifferentRecords.Name = "AllDifferentRecords";
            AllDifferentRecords.OptionsColumn.AllowEdit = false;
            AllDifferentRecords.OptionsColumn.AllowGroup = DefaultBoolean.False;
            AllDifferentRecords.OptionsColumn.AllowIncrementalSearch = false;
            AllDifferentRecords.OptionsColumn.AllowMerge = DefaultBoolean.False;
            AllDifferentRecords.OptionsColumn.AllowMove = false;
            AllDifferentRecords.OptionsColumn.AllowSize = false;
            AllDifferentRecords.OptionsColumn.AllowSort = DefaultBoolean.True;
            AllDifferentRecords.OptionsColumn.FixedWidth = true;
            AllDifferentRecords.OptionsColumn.ShowInCustomizationForm = false;
            AllDifferentRecords.OptionsFilter.AllowAutoFilter = false;
            AllDifferentRecords.OptionsFilter.AllowFilter = false;
            AllDifferentRecords.OptionsFilter.ImmediateUpdateAutoFilter = false;
            AllDifferentRecords.SortMode = ColumnSortMode.Custom;
            AllDifferentRecords.Tag = "AllRecords";
            AllDifferentRecords.UnboundType = UnboundColumnType.Integer;
            AllDifferentRecords.Visible = true;
            AllDifferentRecords.VisibleIndex = 1;
            AllDifferentRecords.Width = smallColumnWidth;
            // 
            // LOwner
            // 
            LOwner = new GridColumn();
            // The owner columns start visible, but SetColumnVisibilities hides both unless
            // m_DataRows.MultipleOwners is true.
            LOwner.AppearanceCell.Options.UseTextOptions = true;
            LOwner.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
            LOwner.AppearanceCell.TextOptions.VAlignment = VertAlignment.Center;
            LOwner.Caption = "Owner";
            LOwner.FieldName = "LOwner";
            LOwner.Name = "LOwner";
            LOwner.OptionsColumn.AllowEdit = false;
            LOwner.OptionsColumn.AllowFocus = false;
            LOwner.OptionsColumn.AllowGroup = DefaultBoolean.False;
            LOwner.OptionsColumn.AllowIncrementalSearch = false;
            LOwner.OptionsColumn.AllowMerge = DefaultBoolean.False;
            LOwner.OptionsColumn.AllowMove = false;
            LOwner.OptionsColumn.AllowSize = false;
            LOwner.OptionsColumn.FixedWidth = true;
            LOwner.OptionsColumn.ReadOnly = true;
            LOwner.OptionsColumn.ShowInCustomizationForm = false;
            LOwner.OptionsFilter.AllowAutoFilter = false;
            LOwner.OptionsFilter.AllowFilter = false;
            LOwner.OptionsFilter.ImmediateUpdateAutoFilter = false;
            LOwner.Tag = "LOwner";
            LOwner.UnboundType = UnboundColumnType.String;
            LOwner.Visible = true;
            LOwner.VisibleIndex = 2;
            LOwner.Width = 70;
            // 
            // LObjectName
            // 
            LObjectName = new GridColumn();
            // FieldName, Name and Tag are all LName, so HandleMouseDown, CustomDrawCell and the
            // tooltips all see the same key for this column.
            LObjectName.AppearanceCell.Options.UseTextOptions = true;
            LObjectName.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
            LObjectName.AppearanceCell.TextOptions.VAlignment = VertAlignment.Center;
            LObjectName.AppearanceHeader.Options.UseTextOptions = true;
            LObjectName.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Far;
            LObjectName.Caption = "Table Name";
            LObjectName.FieldName = "LName";
            LObjectName.MinWidth = 120;
            LObjectName.Name = "LName";
            LObjectName.OptionsColumn.AllowEdit = false;
            LObjectName.OptionsColumn.AllowFocus = false;
            LObjectName.OptionsColumn.AllowGroup = DefaultBoolean.False;
            LObjectName.OptionsColumn.AllowMerge = DefaultBoolean.False;
            LObjectName.OptionsColumn.ReadOnly = true;
            LObjectName.OptionsFilter.AllowFilter = false;
            LObjectName.OptionsColumn.AllowMove = false;
            LObjectName.OptionsColumn.ShowInCustomizationForm = false;
            LObjectName.Tag = "LName";
            LObjectName.UnboundType = UnboundColumnType.Bound;
            LObjectName.Visible = true;
            LObjectName.VisibleIndex = 3;
            LObjectName.Width = 120;
            // 
            // LOnly
            // 
            LOnly = new GridColumn();
            // ImageIndex values 0, 1 and 2 give the LOnly, Different and ROnly headers their
            // images. The caption set here is replaced whenever SynchronizationDirectionChanged
            // arrives.
            LOnly.AppearanceCell.Options.UseTextOptions = true;
            LOnly.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            LOnly.AppearanceCell.TextOptions.VAlignment = VertAlignment.Center;
            LOnly.Caption = "Source Only";
            LOnly.ColumnEdit = repositoryItemCheckEdit1;
            LOnly.FieldName = "LOnly";
            LOnly.ImageAlignment = StringAlignment.Center;
            LOnly.ImageIndex = 0;
            LOnly.Name = "LOnly";
            LOnly.OptionsColumn.AllowEdit = false;
            LOnly.OptionsColumn.AllowFocus = false;
            LOnly.OptionsColumn.AllowSort = DefaultBoolean.True;
            LOnly.OptionsColumn.FixedWidth = true;
            LOnly.SortMode = ColumnSortMode.Custom;
            LOnly.OptionsFilter.AllowFilter = false;
            LOnly.OptionsColumn.AllowMove = false;
            LOnly.OptionsColumn.ShowInCustomizationForm = false;
            LOnly.Tag = "LOnly";
            LOnly.Visible = true;
            LOnly.VisibleIndex = 4;
            LOnly.Width = verySmallColumnWidth;
            // 
            // Different
            // 
            Different = new GridColumn();
            Different.AppearanceCell.Options.UseTextOptions = true;
            Different.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            Different.AppearanceCell.TextOptions.VAlignment = VertAlignment.Center;
            Different.Caption = "Different";
            Different.ColumnEdit = repositoryItemCheckEdit2;
            Different.FieldName = "Different";
            Different.ImageAlignment = StringAlignment.Center;
            Different.ImageIndex = 1;
            Different.Name = "Different";
            Different.OptionsColumn.AllowEdit = false;
            Different.OptionsColumn.AllowFocus = false;
            Different.OptionsColumn.AllowSort = DefaultBoolean.True;
            Different.OptionsColumn.FixedWidth = true;
            Different.SortMode = ColumnSortMode.Custom;
            Different.OptionsFilter.AllowFilter = false;
            Different.OptionsColumn.AllowMove = false;
            Different.OptionsColumn.ShowInCustomizationForm = false;
            Different.Tag = "Different";
            Different.UnboundType = UnboundColumnType.Boolean;
            Different.Visible = true;
            Different.VisibleIndex = 5;
            Different.Width = verySmallColumnWidth;
            // 
            // ROnly
            // 
            ROnly = new GridColumn();
            ROnly.AppearanceCell.Options.UseTextOptions = true;
            ROnly.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            ROnly.AppearanceCell.TextOptions.VAlignment = VertAlignment.Center;
            ROnly.AppearanceHeader.Options.UseTextOptions = true;
            ROnly.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            ROnly.AppearanceHeader.TextOptions.VAlignment = VertAlignment.Center;
            ROnly.Caption = "Target Only";
            ROnly.ColumnEdit = repositoryItemCheckEdit3;
            ROnly.FieldName = "ROnly";
            ROnly.ImageAlignment = StringAlignment.Center;
            ROnly.ImageIndex = 2;
            ROnly.Name = "ROnly";
            ROnly.OptionsColumn.AllowEdit = false;
            ROnly.OptionsColumn.AllowFocus = false;
            ROnly.OptionsColumn.AllowSort = DefaultBoolean.True;
            ROnly.OptionsColumn.FixedWidth = true;
            ROnly.SortMode = ColumnSortMode.Custom;
            ROnly.OptionsFilter.AllowFilter = false;
            ROnly.OptionsColumn.AllowMove = false;
            ROnly.OptionsColumn.ShowInCustomizationForm = false;
            ROnly.Tag = "ROnly";
            ROnly.UnboundType = UnboundColumnType.Boolean;
            ROnly.Visible = true;
            ROnly.VisibleIndex = 6;
            ROnly.Width = verySmallColumnWidth;
            // 
            // RObjectName
            // 
            RObjectName = new GridColumn
            {
                Caption = "Table Name",
                FieldName = "RName",
                MinWidth = 120,
                Name = "RName",
                Tag = "RName",
                UnboundType = UnboundColumnType.String,
                Visible = true,
                VisibleIndex = 7,
                Width = 120,
            };
            RObjectName.OptionsColumn.AllowEdit = false;
            RObjectName.OptionsColumn.AllowFocus = false;
            RObjectName.OptionsColumn.ReadOnly = true;
            RObjectName.OptionsFilter.AllowFilter = false;
            RObjectName.OptionsColumn.AllowMove = false;
            RObjectName.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // ROwner
            // 
            ROwner = new GridColumn
                         {
                             Caption = "Owner",
                             FieldName = "ROwner",
                             Name = "ROwner",
                             Tag = "ROwner",
                             UnboundType = UnboundColumnType.String,
                             Visible = true,
                             VisibleIndex = 8,
                             Width = 70
                         };
            ROwner.OptionsColumn.AllowEdit = false;
            ROwner.OptionsColumn.AllowFocus = false;
            ROwner.OptionsColumn.FixedWidth = true;
            ROwner.OptionsColumn.ReadOnly = true;
            ROwner.OptionsFilter.AllowFilter = false;
            ROwner.OptionsColumn.AllowMove = false;
            ROwner.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // IdenticalRecords
            // 
            IdenticalRecords = new GridColumn();
            // Identical is bound to IdenticalCount. It draws its count without a check box and has
            // no clickable page index, so its numbers are display only.
            IdenticalRecords.AppearanceCell.Options.UseTextOptions = true;
            IdenticalRecords.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
            IdenticalRecords.AppearanceCell.TextOptions.VAlignment = VertAlignment.Center;
            IdenticalRecords.Caption = "Identical";
            IdenticalRecords.FieldName = "IdenticalCount";
            IdenticalRecords.Name = "IdenticalRecords";
            IdenticalRecords.OptionsColumn.AllowEdit = false;
            IdenticalRecords.OptionsColumn.AllowFocus = false;
            IdenticalRecords.OptionsColumn.AllowGroup = DefaultBoolean.False;
            IdenticalRecords.OptionsColumn.AllowIncrementalSearch = false;
            IdenticalRecords.OptionsColumn.AllowMerge = DefaultBoolean.False;
            IdenticalRecords.OptionsColumn.AllowMove = false;
            IdenticalRecords.OptionsColumn.AllowSize = false;
            IdenticalRecords.OptionsColumn.AllowSort = DefaultBoolean.True;
            IdenticalRecords.OptionsColumn.FixedWidth = true;
            IdenticalRecords.OptionsColumn.ReadOnly = true;
            IdenticalRecords.OptionsFilter.AllowFilter = false;
            IdenticalRecords.OptionsColumn.ShowInCustomizationForm = false;
            IdenticalRecords.Tag = "IdenticalRecords";
            IdenticalRecords.UnboundType = UnboundColumnType.Integer;
            IdenticalRecords.Visible = true;
            IdenticalRecords.VisibleIndex = 9;
            IdenticalRecords.Width = defaultColumnWidth;
            // 
            // m_CustomGridView
            // 
            m_CustomGridView.BeginInit();
            m_CustomGridView.Columns.AddRange(new[] { m_GroupingColumn, DifferenceType, Type, AllDifferentRecords, LOwner, LObjectName, LOnly, Different, ROnly, RObjectName, ROwner, IdenticalRecords});
            m_CustomGridView.SortInfo.AddRange(new[] { new GridColumnSortInfo(DifferenceType, ColumnSortOrder.Ascending)});
            ((ISupportInitialize)(repositoryItemCheckEdit4)).EndInit();
            ((ISupportInitialize)(repositoryItemCheckEdit1)).EndInit();
            ((ISupportInitialize)(repositoryItemCheckEdit2)).EndInit();
            ((ISupportInitialize)(repositoryItemCheckEdit3)).EndInit();
            // The editors' EndInit calls run after the columns are added, inside the view's
            // BeginInit/EndInit. The column, footer and group panel menus are switched off so
            // right clicks reach this control's own context menus.
            m_CustomGridView.OptionsMenu.EnableColumnMenu = false;
            m_CustomGridView.OptionsMenu.EnableFooterMenu = false;
            m_CustomGridView.OptionsMenu.EnableGroupPanelMenu = false;
            m_CustomGridView.EndInit();

        }

        /// <summary>
        /// Forwards the grid's custom sort event to the public CompareRows, so grid sorting and
        /// direct callers share one comparison.
        /// </summary>
        protected override int CompareRows(CustomColumnSortEventArgs e)
        {
            return CompareRows(e.Column, e.ListSourceRowIndex1, e.ListSourceRowIndex2);
        }
        /// <summary>
        /// Dispatches drawing by column Tag. Every branch except non-empty name and owner cells
        /// sets Handled, and unlisted tags, such as the grouping columns, keep the grid's default
        /// drawing.
        /// </summary>
        protected override void CustomDrawCell(RowCellCustomDrawEventArgs e)
        {
            var row = m_CustomGridView.GetDataSourceRowIndex(e.RowHandle);
            var ddr = m_DataRows[row];

            switch ((string)e.Column.Tag)
            {
                case "Type":
                    DrawTypeCell(ddr, e);
                    break;
                case "AllRecords":
                    // AllRecords shows left-only + different + right-only, for example 2 + 3 + 1 =
                    // 6, with a check box. IdenticalRecords passes false, so only its number is
                    // drawn.
                    DrawCheckBoxCell(ddr.LOnlyCount + ddr.DifferentCount + ddr.ROnlyCount, true, ddr, e);
                    break;
                case "LOnly":
                    DrawCheckBoxCell(ddr.LOnlyCount, true, ddr, e);
                    break;
                case "Different":
                    DrawCheckBoxCell(ddr.DifferentCount, true, ddr, e);
                    break;
                case "ROnly":
                    DrawCheckBoxCell(ddr.ROnlyCount, true, ddr, e);
                    break;
                case "IdenticalRecords":
                    DrawCheckBoxCell(ddr.IdenticalCount, false, ddr, e);
                    break;
                case "LName":
                    DrawNameCell(ddr.LName, e);
                    break;
                case "RName":
                    DrawNameCell(ddr.RName, e);
                    break;
                case "LOwner":
                    DrawNameCell(ddr.LOwner, e);
                    break;
                case "ROwner":
                    DrawNameCell(ddr.ROwner, e);
                    break;
            }
        }

        /// <summary>
        /// Uses the left type description, falling back to the right one, and draws its image in
        /// the rectangle CenterInRect returns for the cell, replacing default drawing.
        /// </summary>
        private static void DrawTypeCell(BindableDataRow ddr, RowCellCustomDrawEventArgs e)
        {
            var ddt = ddr.LObjectTypeDescription ?? ddr.RObjectTypeDescription;
            var image = ddt.ObjectTypeImage;

            var centeredImage = e.Bounds.CenterInRect(image.Size);

            e.Graphics.DrawImage(image, centeredImage.X, centeredImage.Y, centeredImage.Width, centeredImage.Height);
            e.Handled = true;
        }

        /// <summary>
        /// A non-empty name returns without setting Handled, so the grid draws the text itself. An
        /// empty or null name, as for a table on one side only, is covered with the hatch instead.
        /// </summary>
        private static void DrawNameCell(string name, RowCellCustomDrawEventArgs e)
        {
            if (!String.IsNullOrEmpty(name))
            {
                return;
            }

            DrawEmptyCell(e);
            e.Handled = true;
        }

        /// <summary>
        /// Fills the cell with a hatch brush built from OnlyInXHatchColor over the row's background
        /// colour. The brush is disposed once the fill is done.
        /// </summary>
        private static void DrawEmptyCell(RowCellCustomDrawEventArgs e)
        {
            using (var hatchBrush = UIColors.CreateHatchBrush(UIColors.OnlyInXHatchColor, e.Appearance.BackColor))
            {
                e.Bounds.Inflate(0, 2);
                e.Graphics.FillRectangle(hatchBrush, e.Bounds);
            }
        }

        /// <summary>
        /// Every Invalidated event drops the binding's cached counts so the next paint recomputes
        /// them. Before data is loaded there is nothing to flush.
        /// </summary>
        private void AllObjectsControlDataCompare_Invalidated(object sender, InvalidateEventArgs e)
        {
            if (m_DataRows != null)
            {
                m_DataRows.FlushObjectCountCaches();
            }
        }

        /// <summary>
        /// No table is ever shown as disabled, and IsIncludableDifference below returns true for
        /// every row handle.
        /// </summary>
        protected override bool IsDisabledDifference(int rowHandle)
        {
            return false;
        }

        /// <summary>
        /// A table counts as included when AllDifferentRecords is above zero, matching the tables
        /// GetIncludedDifferences yields.
        /// </summary>
        protected override bool IsIncludedDifference(int rowHandle)
        {
            var listIndex = m_CustomGridView.GetDataSourceRowIndex(rowHandle);
            return m_DataRows[listIndex].AllDifferentRecords > 0;
        }

        protected override int GetBoundWidth()
        {
            return GetCentreLeftEdge();
        }

        /// <summary>
        /// Draws a group row's image, child count and the phrase from GetTextForGroupRow, starting
        /// at x = imgWidth + offset. A group value that is not a DataDifferenceType is drawn as
        /// Different. Different groups also get the action button at the right, drawn with the
        /// row's clip removed and then restored.
        /// </summary>
        protected override void CustomDrawGroupings(RowObjectCustomDrawEventArgs e, int x, int width, int offset, int imgWidth)
        {
            var gri = e.Info as GridGroupRowInfo;
            if (gri == null)
            {
                return;
            }

            var dataDifferenceType = DataDifferenceType.Different;
            if (gri.EditValue is DataDifferenceType)
            {
                dataDifferenceType = (DataDifferenceType) gri.EditValue;
            }

            var childRows = m_CustomGridView.GetChildRowCount(e.RowHandle);

            var groupRowImage = GroupingImageHelper.GetImage(dataDifferenceType).Scale();
            var combinedText = GetTextForGroupRow(dataDifferenceType);

            var r = new Rectangle(imgWidth + offset, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
            DrawGroupingsText(e.Graphics, groupRowImage, childRows, combinedText, r);

            if (dataDifferenceType == DataDifferenceType.Different)
            {
                // The clip is saved and reset so the button can paint even where it lies outside
                // the group row's clip. SetClip with Replace then restores it so later drawing is
                // clipped as before.
                var currentClip = e.Graphics.Clip;
                e.Graphics.ResetClip();

                // Uses the same strip rule as DoCustomGroupRowWork. The drawn button is 22 scaled
                // pixels square, while MouseMove tests a 23-pixel square and DoCustomGroupRowWork
                // a 100 by 20 one.
                var gridRight = ((m_CustomGrid.Width > 600) ? m_CustomGrid.Right : m_CustomGrid.Left + 600);
                var buttonRect = new Rectangle(gridRight - 150, e.Bounds.Top, 150, e.Bounds.Height);

                var buttonRectangle = buttonRect.CenterInRect(new Size(22.Scale(), 22.Scale()));
                // In the Hot state set by MouseMove, the button gets a light fill and a 1.5-pixel
                // dark border before the settings image is drawn over it.
                if (m_ActionButtonState == ObjectState.Hot)
                {
                    e.Graphics.FillRectangle(SystemBrushes.ControlLightLight, buttonRectangle);

                    using (var pen = new Pen(SystemBrushes.ControlDark, 1.5f))
                        e.Graphics.DrawRectangle(pen, buttonRectangle);
                }

                var actionImage = HoneycombImageCache.GetImage(ZalriLio.SqlServer.SharedGUI.Images.Helpers.HoneycombImage.settings_16x16, Hue.Black).Scale();

                var textLocation = buttonRectangle.CenterInRect(actionImage.Size);
                e.Graphics.DrawImage(actionImage, textLocation);

                e.Graphics.SetClip(currentClip, CombineMode.Replace);
            }
        }

        protected override void ResizeColumnsForCentreLine() { }

        /// <summary>
        /// Identical groups are the equal groups, Broken and Excluded groups are ignored, and no
        /// group counts as a deletion group. UpdateTitle uses the first two tests to skip groups
        /// when summing.
        /// </summary>
        protected override bool IsEqualGroupingRow(object rowData)
        {
            return (int) rowData == (int) DataDifferenceType.Identical;
        }

        protected override bool IsDeletionGroupingRow(object rowData)
        {
            return false;
        }

        protected override bool IsIgnoreGroupingRow(object rowData)
        {
            return (int)rowData == (int)DataDifferenceType.Broken || (int)rowData == (int)DataDifferenceType.Excluded;
        }

        /// <summary>
        /// Sums the visible widths of Type, left name, left owner and LOnly. With Type 50, name
        /// 120, owner hidden and LOnly 70, the edge is at 240. GetBoundWidth returns this same
        /// value.
        /// </summary>
        protected override int GetCentreLeftEdge()
        {
            return (Type.Visible ? Type.VisibleWidth : 0) + (LObjectName.Visible ? LObjectName.VisibleWidth : 0) + (LOwner.Visible ? LOwner.VisibleWidth : 0) + (LOnly.Visible ? LOnly.VisibleWidth : 0);
        }

        protected override void MarkGroup(object groupInfo, bool include) {}

        protected override bool IsIncludableDifference(int rowHandle)
        {
            return true;
        }

        protected override void HandleInclusionExclusion(GridColumn gc, int rowHandle, bool include)
        {
        }

        protected override void OnSelectionChanged()
        {
        }

        /// <summary>
        /// Grouping-level inclusion changes no selection here; it only flushes the count caches.
        /// </summary>
        protected override void HandleGroupingInclusionExclusion(GridColumn gc, int groupingStyle, object rowValue, bool include)
        {
            if (m_DataRows != null)
            {
                m_DataRows.FlushObjectCountCaches();
            }
        }

        /// <summary>
        /// Switches on the field m_GroupingStyle rather than the groupingStyle argument.
        /// ByRuleThenName makes DifferenceType the single group level. ByName removes grouping,
        /// which leaves no group rows and sends UpdateTitle down its no-group path. Other styles
        /// change nothing.
        /// </summary>
        protected override void HandleGroupingColumn(GridColumn groupingColumn, int groupingStyle)
        {
            switch ((DataGroupingStyle)m_GroupingStyle)
            {
                case DataGroupingStyle.ByRuleThenName:
                    m_GroupingColumn.Visible = false;
                    DifferenceType.GroupIndex = 0;
                    m_CustomGridView.GroupCount = 1;
                    break;
                case DataGroupingStyle.ByName:
                    m_GroupingColumn.Visible = false;
                    DifferenceType.GroupIndex = -1;
                    m_CustomGridView.GroupCount = 0;
                    break;
            }
        }
        /// <summary>
        /// Returns the bound row object for a grid handle through the view, rather than through a
        /// data source index into m_DataRows.
        /// </summary>
        protected override BindableDataRow GetDifference(int selectedRow)
        {
            return (BindableDataRow)m_CustomGridView.GetRow(selectedRow);
        }
        /// <summary>
        /// Integer halving truncates, so 21 by 17 gives 10 by 8.
        /// </summary>
        private static Size Half(Size size)
        {
            return new Size(size.Width / 2, size.Height / 2);
        }

        /// <summary>
        /// Page indices 0 to 3 follow the column mapping in HandleMouseDown. Index 4, the identical
        /// column, and any other value throw InvalidOperationException.
        /// </summary>
        private static DataRowType ConvertPageIndexToDataRowType(int pageIndex)
        {
            switch (pageIndex)
            {
                case 0:
                    return DataRowType.Any;
                case 1:
                    return DataRowType.SourceOnly;
                case 2:
                    return DataRowType.Different;
                case 3:
                    return DataRowType.TargetOnly;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// For DataRowType.Any the result is true if any of the different, source-only or
        /// target-only counts is above zero, so identical and not-compared rows alone never make a
        /// table selectable. Any other type checks only its own count.
        /// </summary>
        private static bool RowHasSynchronizableDifferences(IDataDifferenceRow row, DataRowType rowType)
        {
            if (rowType == DataRowType.Any)
            {
                return row.DifferenceCount(DataRowType.Different) > 0 ||
                    row.DifferenceCount(DataRowType.SourceOnly) > 0 ||
                    row.DifferenceCount(DataRowType.TargetOnly) > 0;
            }
            
            return row.DifferenceCount(rowType) > 0;
        }

        /// <summary>
        /// Returns the integer group value of a valid group row. It returns -1 for a data row, an
        /// invalid handle or a group value that is not a boxed int.
        /// </summary>
        internal int GetGroupRowState(int rowHandle)
        {
            if (!m_CustomGridView.IsGroupRow(rowHandle) || !m_CustomGridView.IsValidRowHandle(rowHandle))
            {
                return -1;
            }

            var rowData = m_CustomGridView.GetGroupRowValue(rowHandle);
            if (!(rowData is int))
            {
                return -1;
            }
            return (int)rowData;
        }

        /// <summary>
        /// Opens context menus for right clicks on data rows. With more than one grid row selected,
        /// the multi-select include/exclude menu replaces the per-table menu. Otherwise different
        /// and identical tables get actions, remap and comparison key, and broken tables get remap
        /// and comparison key. Excluded tables and left clicks are left alone.
        /// </summary>
        private void CustomGridView_MouseDown(object sender, MouseEventArgs e)
        {
            var da = DXMouseEventArgs.GetMouseArgs(e);
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                var hi = m_CustomGridView.CalcHitInfo(e.X, e.Y);
                if (hi.InRow && hi.RowHandle >= 0)
                {
                    var index = m_CustomGridView.GetDataSourceRowIndex(hi.RowHandle);
                    var dataRow = m_DataRows[index];
                    if (dataRow.DifferenceType == DataDifferenceType.Identical || dataRow.DifferenceType == DataDifferenceType.Different)
                    {
                        if (e.Button == MouseButtons.Right && hi.InRow)
                        {
                            var menuType = m_CustomGridView.SelectedRowsCount > 1
                                ? GetContextMenu(MenuTypes.MultiSelectActions)
                                : GetContextMenu(MenuTypes.Actions | MenuTypes.Remap | MenuTypes.ComparisonKey);
                            menuType.Show(m_CustomGrid, e.Location);
                            da.Handled = true;
                            return;
                        }
                    }
                    else if (dataRow.DifferenceType == DataDifferenceType.Broken && e.Button == MouseButtons.Right)
                    {
                        var menuType = m_CustomGridView.SelectedRowsCount > 1
                            ? GetContextMenu(MenuTypes.MultiSelectActions)
                            : GetContextMenu(MenuTypes.Remap | MenuTypes.ComparisonKey);
                        menuType.Show(m_CustomGrid, e.Location);
                        da.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Marks the event handled for double clicks on group rows and column headers. For any hit
        /// with a column it sends MainGridDoubleClick carrying that column's Name, whether or not
        /// the click was marked handled.
        /// </summary>
        private void CustomGridView_DoubleClick(object sender, EventArgs e)
        {
            var da = (DXMouseEventArgs)e;
            var mp = m_CustomGridView.CalcHitInfo(da.X, da.Y);

            if (mp.InRow)
            {
                if (mp.RowHandle < 0)
                {
                    da.Handled = true;
                }
            }
            else if (mp.InColumn)
            {
                da.Handled = true;
            }

            if (mp.Column != null)
            {
                EventAggregator.SendMessage(new MainGridDoubleClick(mp.Column.Name));
            }
        }

        /// <summary>
        /// Creates the actions menu and the single-item comparison key, single-item remap and
        /// two-item multi-select menus, and wires every Click handler. The actions menu holds
        /// include/exclude all, then source, different and target pairs, then the deployment script
        /// item. Items whose Text is "-" show as separators.
        /// </summary>
        private void InitializeMenusDataCompare()
        {
            m_ActionsMenu = new ContextMenu();
            m_SelectAll = new MenuItem();
            m_SelectNone = new MenuItem();
            m_Separator0MenuItem = new MenuItem();
            m_IncludeAllSourceMenuItem = new MenuItem();
            m_ExcludeAllSourceMenuItem = new MenuItem();
            m_Separator1MenuItem = new MenuItem();
            m_IncludeAllDifferentMenuItem = new MenuItem();
            m_ExcludeAllDifferentMenuItem = new MenuItem();
            m_Separator2MenuItem = new MenuItem();
            m_IncludeAllTargetMenuItem = new MenuItem();
            m_ExcludeAllTargetMenuItem = new MenuItem();
            m_Separator3MenuItem = new MenuItem();
            m_ViewObjectDeploymentMenuItem = new MenuItem();
            m_SetComparisonKeyMenuItem = new MenuItem();
            m_RemapTableOrViewMenuItem = new MenuItem();
            m_RemapContextMenu = new ContextMenu();
            m_MuliSelectContextMenu = new ContextMenu();
            m_IncludeSelectedItemsMenuItem = new MenuItem();
            m_ExcludeSelectedItemsMenuItem = new MenuItem();
            m_EditComparisonKey = new ContextMenu();
            m_ActionsMenu.MenuItems.AddRange(new[]
                                                 {
                                                     m_SelectAll,
                                                     m_SelectNone,
                                                     m_Separator0MenuItem,
                                                     m_IncludeAllSourceMenuItem,
                                                     m_ExcludeAllSourceMenuItem,
                                                     m_Separator1MenuItem,
                                                     m_IncludeAllDifferentMenuItem,
                                                     m_ExcludeAllDifferentMenuItem,
                                                     m_Separator2MenuItem,
                                                     m_IncludeAllTargetMenuItem,
                                                     m_ExcludeAllTargetMenuItem,
                                                     m_Separator3MenuItem,
                                                     m_ViewObjectDeploymentMenuItem
                                                 });

            m_SelectAll.Index = 0;
            m_SelectAll.Text = "Include &All";
            m_SelectAll.Click += m_SelectAll_Click;
            m_SelectNone.Index = 1;
            m_SelectNone.Text = "&Exclude All";
            m_SelectNone.Click += m_SelectNone_Click;
            m_Separator0MenuItem.Index = 2;
            m_Separator0MenuItem.Text = "-";
            m_IncludeAllSourceMenuItem.Index = 3;
            m_IncludeAllSourceMenuItem.Text = "Include all in source";
            m_IncludeAllSourceMenuItem.Click += m_IncludeAllInSourceMenuItem_Click;
            m_ExcludeAllSourceMenuItem.Index = 4;
            m_ExcludeAllSourceMenuItem.Text = "Exclude all in source";
            m_ExcludeAllSourceMenuItem.Click += m_ExcludeAllInSourceMenuItem_Click;
            m_Separator1MenuItem.Index = 5;
            m_Separator1MenuItem.Text = "-";
            m_IncludeAllDifferentMenuItem.Index = 6;
            m_IncludeAllDifferentMenuItem.Text = "Include all different";
            m_IncludeAllDifferentMenuItem.Click += m_IncludeAllDifferentMenuItem_Click;
            m_ExcludeAllDifferentMenuItem.Index = 7;
            m_ExcludeAllDifferentMenuItem.Text = "Exclude all different";
            m_ExcludeAllDifferentMenuItem.Click += m_ExcludeAllDifferentMenuItem_Click;
            m_Separator2MenuItem.Index = 8;
            m_Separator2MenuItem.Text = "-";
            m_IncludeAllTargetMenuItem.Index = 9;
            m_IncludeAllTargetMenuItem.Text = "Include all in target";
            // The target pair is wired to handlers passing true and false. The exclude item uses
            // m_IncludeAllInTargetMenuItem_Click, which passes false and therefore excludes.
            m_IncludeAllTargetMenuItem.Click += m_IncludeAllInTargetOnlyMenuItem_Click;
            m_ExcludeAllTargetMenuItem.Index = 10;
            m_ExcludeAllTargetMenuItem.Text = "Exclude all in target";
            m_ExcludeAllTargetMenuItem.Click += m_IncludeAllInTargetMenuItem_Click;
            m_Separator3MenuItem.Index = 11;
            m_Separator3MenuItem.Text = "-";
            m_ViewObjectDeploymentMenuItem.Index = 12;
            m_ViewObjectDeploymentMenuItem.Text = "&Show object deployment script...";
            m_ViewObjectDeploymentMenuItem.Click += ViewObjectDeploymentMenuItem_Click;
            m_SetComparisonKeyMenuItem.Index = 0;
            m_SetComparisonKeyMenuItem.Text = "Set comparison key...";
            m_SetComparisonKeyMenuItem.Click += m_SetComparisonKeyMenuItem_Click;
            m_EditComparisonKey.MenuItems.AddRange(new[]
                                                       {
                                                           m_SetComparisonKeyMenuItem
                                                       });
            m_RemapContextMenu.MenuItems.AddRange(new[]
                                                       {
                                                           m_RemapTableOrViewMenuItem
                                                       });
            m_RemapTableOrViewMenuItem.Index = 0;
            m_RemapTableOrViewMenuItem.Text = "Remap table or view...";
            m_RemapTableOrViewMenuItem.Click += m_RemapTableOrViewMenuItem_Click;
            m_MuliSelectContextMenu.MenuItems.AddRange(new[]
                                                           {
                                                               m_IncludeSelectedItemsMenuItem,
                                                               m_ExcludeSelectedItemsMenuItem
                                                           });
            m_IncludeSelectedItemsMenuItem.Index = 0;
            m_IncludeSelectedItemsMenuItem.Text = "&Include selected tables";
            m_IncludeSelectedItemsMenuItem.Click += m_IncludeSelectedItemsMenuItem_Click;
            m_ExcludeSelectedItemsMenuItem.Index = 1;
            m_ExcludeSelectedItemsMenuItem.Text = "&Exclude selected tables";
            m_ExcludeSelectedItemsMenuItem.Click += m_ExcludeSelectedItemsMenuItem_Click;
        }

        /// <summary>
        /// Shows the deployment script for the row recorded by ShowMenu. When that handle yields no
        /// BindableDataRow, nothing opens.
        /// </summary>
        void ViewObjectDeploymentMenuItem_Click(object sender, EventArgs e)
        {
            var row = m_CustomGridView.GetRow(m_ActionMenuRowHandle) as BindableDataRow;
            if (row == null)
            {
                return;
            }

            ObjectSyncScriptFormLauncher.DisplayObjectSyncScriptForm(row.DifferenceRow);
        }

        private void m_IncludeSelectedItemsMenuItem_Click(object sender, EventArgs e)
        {
            SetSelectedState(true);
        }

        private void m_ExcludeSelectedItemsMenuItem_Click(object sender, EventArgs e)
        {
            SetSelectedState(false);
        }

        private void m_RemapTableOrViewMenuItem_Click(object sender, EventArgs e)
        {
            if (EditObjectMappingRequested != null)
            {
                EditObjectMappingRequested(this, EventArgs.Empty);
            }
        }

        private void m_SetComparisonKeyMenuItem_Click(object sender, EventArgs e)
        {
            if (EditComparisonKeysRequested != null)
            {
                EditComparisonKeysRequested(this, EventArgs.Empty);
            }
        }

        private void m_SelectAll_Click(object sender, EventArgs e)
        {
            SetAllTablesToState(true);
        }

        private void m_SelectNone_Click(object sender, EventArgs e)
        {
            SetAllTablesToState(false);
        }

        /// <summary>
        /// Source and target map to left or right by synchronization direction. With
        /// SourceToTarget, source rows are SourceOnly; otherwise they are TargetOnly. The target
        /// handlers below apply the reverse mapping.
        /// </summary>
        private void m_IncludeAllInSourceMenuItem_Click(object sender, EventArgs e)
        {
            SetRowTypeState(CurrentProjectService.SynchronizationDirection == SynchronizationDirection.SourceToTarget ? DataRowType.SourceOnly : DataRowType.TargetOnly, true);
        }

        private void m_ExcludeAllInSourceMenuItem_Click(object sender, EventArgs e)
        {
            SetRowTypeState(CurrentProjectService.SynchronizationDirection == SynchronizationDirection.SourceToTarget ? DataRowType.SourceOnly : DataRowType.TargetOnly, false);
        }

        private void m_IncludeAllDifferentMenuItem_Click(object sender, EventArgs e)
        {
            SetRowTypeState(DataRowType.Different, true);
        }

        private void m_ExcludeAllDifferentMenuItem_Click(object sender, EventArgs e)
        {
            SetRowTypeState(DataRowType.Different, false);
        }

        private void m_IncludeAllInTargetOnlyMenuItem_Click(object sender, EventArgs e)
        {
            SetRowTypeState(CurrentProjectService.SynchronizationDirection == SynchronizationDirection.SourceToTarget ? DataRowType.TargetOnly : DataRowType.SourceOnly, true);
        }

        private void m_IncludeAllInTargetMenuItem_Click(object sender, EventArgs e)
        {
            SetRowTypeState(CurrentProjectService.SynchronizationDirection == SynchronizationDirection.SourceToTarget ? DataRowType.TargetOnly : DataRowType.SourceOnly, false);
        }

        /// <summary>
        /// Tells a group row's type from its first child, so a group with no children yields false.
        /// The group value itself is never read.
        /// </summary>
        private bool IsGroupHandleDifferenceType(int handle, DataDifferenceType dataDifferenceType)
        {
            return m_CustomGridView.GetChildRowHandle(handle, 0) != GridControl.InvalidRowHandle && GetDifference(m_CustomGridView.GetChildRowHandle(handle, 0)).DifferenceType == dataDifferenceType;
        }

        /// <summary>
        /// Keeps the action button's hover state and the cursor in step with the pointer. Over
        /// group row -1 whose first child is Different, the state is Hot inside a 23 scaled-pixel
        /// square in the button strip and Normal outside, and the row is invalidated on each move.
        /// Over other rows, or outside any row, a Hot state is reset to Normal.
        /// </summary>
        private void CustomGridView_MouseMove(object sender, MouseEventArgs e)
        {
            var hi = m_CustomGridView.CalcHitInfo(e.X, e.Y);

            if (hi.InRow)
            {
                if (hi.RowHandle == -1)
                {
                    if (IsGroupHandleDifferenceType(-1, DataDifferenceType.Different))
                    {
                        var gridRight = (m_CustomGrid.Width > 600) ? m_CustomGrid.Right : m_CustomGrid.Left + 600;
                        GridRowInfo gridRow = GetGridViewInfo(m_CustomGridView).RowsInfo.GetInfoByHandle(-1);
                        var buttonRect = new Rectangle(gridRight - 150, gridRow.Bounds.Top, 150, gridRow.Bounds.Height);

                        var buttonRectangle = buttonRect.CenterInRect(new Size(23.Scale(), 23.Scale()));
                        if (buttonRectangle.Contains(e.Location))
                        {
                            m_ActionButtonState = ObjectState.Hot;
                            m_CustomGridView.InvalidateRow(-1);
                        }
                        else
                        {
                            m_ActionButtonState = ObjectState.Normal;
                            m_CustomGridView.InvalidateRow(-1);
                        }
                    }
                }
                else if (m_ActionButtonState != ObjectState.Normal)
                {
                    m_ActionButtonState = ObjectState.Normal;
                    m_CustomGridView.InvalidateRow(-1);
                }

                // The cursor is a hand over any row and the default elsewhere. It is assigned only
                // when it differs, avoiding a property set on every mouse move.
                if (Cursor != Cursors.Hand)
                {
                    Cursor = Cursors.Hand;
                }
            }
            else
            {
                if (Cursor != Cursors.Default)
                {
                    Cursor = Cursors.Default;
                }

                if (m_ActionButtonState != ObjectState.Normal)
                {
                    m_ActionButtonState = ObjectState.Normal;
                    m_CustomGridView.InvalidateRow(-1);
                }
            }
        }

        /// <summary>
        /// Copies each menu's items into an array of the same size. The arrays hold the MenuItem
        /// objects apart from the menus they were first added to, so GetContextMenu can add the
        /// same items to every menu it builds.
        /// </summary>
        private void SetupMenuItemArrays()
        {
            m_ActionsItems = new MenuItem[m_ActionsMenu.MenuItems.Count];
            m_RemapItems = new MenuItem[m_RemapContextMenu.MenuItems.Count];
            m_CompKeyItems = new MenuItem[m_EditComparisonKey.MenuItems.Count];
            m_MultiSelectActionsItems = new MenuItem[m_MuliSelectContextMenu.MenuItems.Count];

            m_MuliSelectContextMenu.MenuItems.CopyTo(m_MultiSelectActionsItems, 0);
            m_ActionsMenu.MenuItems.CopyTo(m_ActionsItems, 0);
            m_RemapContextMenu.MenuItems.CopyTo(m_RemapItems, 0);
            m_EditComparisonKey.MenuItems.CopyTo(m_CompKeyItems, 0);
        }

        /// <summary>
        /// Both owner columns follow MultipleOwners together, so they appear or disappear as a
        /// pair.
        /// </summary>
        private void SetColumnVisibilities()
        {
            LOwner.Visible = m_DataRows.MultipleOwners;
            ROwner.Visible = m_DataRows.MultipleOwners;
        }

        /// <summary>
        /// Builds a fresh ContextMenu from the flags in a fixed order: actions, multi-select,
        /// comparison key, remap. A separator precedes the comparison key item when actions or
        /// multi-select items came first. bAdded is then reset, so remap follows the comparison key
        /// without a separator and gets one only directly after action items.
        /// </summary>
        private ContextMenu GetContextMenu(MenuTypes types)
        {
            var menu = new ContextMenu();

            var bAdded = false;

            if ((types & MenuTypes.Actions) > 0)
            {
                menu.MenuItems.AddRange(m_ActionsItems);
                bAdded = true;
            }

            if ((types & MenuTypes.MultiSelectActions) > 0)
            {
                menu.MenuItems.AddRange(m_MultiSelectActionsItems);
                bAdded = true;
            }

            if ((types & MenuTypes.ComparisonKey) > 0)
            {
                if (bAdded)
                    menu.MenuItems.Add("-");

                menu.MenuItems.AddRange(m_CompKeyItems);
                bAdded = false;
            }

            if ((types & MenuTypes.Remap) > 0)
            {
                if (bAdded)
                    menu.MenuItems.Add("-");
                menu.MenuItems.AddRange(m_RemapItems);
            }

            return menu;
        }

        /// <summary>
        /// Recomputes the selected and total counts in the title unless a find is active. It walks
        /// group handles while each is a valid group row, skips identical, broken and excluded
        /// groups, and sums GetGroupDifferenceCounts for the rest. Without group rows it asks for
        /// Identical, which returns whole-grid totals. The selected count is also stored in
        /// m_SelectedItems.
        /// </summary>
        private void UpdateTitle()
        {
            if (IsFindActive)
            {
                return;
            }

            var selectedCounts = 0;
            var totalCounts = 0;

            var rowFound = false;

            // Group rows have negative handles starting at -1, so the loop counts down until the
            // first handle that is not a valid group row.
            for (var g = -1; m_CustomGridView.IsValidRowHandle(g) && m_CustomGridView.IsGroupRow(g); g--)
            {
                rowFound = true;

                if (IsEqualGroupingRow(m_CustomGridView.GetGroupRowValue(g)) || IsIgnoreGroupingRow(m_CustomGridView.GetGroupRowValue(g)))
                    continue;

                int selected;
                int total;
                int totalIncludingEqual;

                GetGroupDifferenceCounts(m_CustomGridView.GetGroupRowValue(g), m_GroupingStyle, out total, out totalIncludingEqual, out selected);
                selectedCounts += selected;
                totalCounts += total;
            }

            if (!rowFound)
            {
                // This is the case for the top-level grouping when its type isn't group rows (and so has no group rows)
                int selected;
                int total;
                int totalIncludingEqual;

                GetGroupDifferenceCounts(DataDifferenceType.Identical, m_GroupingStyle, out total, out totalIncludingEqual, out selected);
                selectedCounts += selected;
                totalCounts += total;
            }

            m_SelectedItems = selectedCounts;
            m_TitleControl.SetCounts(selectedCounts, totalCounts);
        }

        /// <summary>
        /// Sets, rather than toggles, one row type's selection for a table. For DataRowType.Any the
        /// count leaves out not-compared rows, so 10 rows that are all not compared give 0. A zero
        /// count returns without touching the selection or sending SelectedItemsChanged. Caches are
        /// flushed before the change so later reads recompute.
        /// </summary>
        private void SetCheckBox(BindableDataRow difference, int pageindex, bool value)
        {
            var temp = RowLevelSelectionsService.GetRowLevelSelections(difference.DataDifferenceRow);

            var rowType = ConvertPageIndexToDataRowType(pageindex);

            var count = difference.DataDifferenceRow.DifferenceCount(rowType);
            if (rowType == DataRowType.Any)
            {
                count -= difference.DataDifferenceRow.DifferenceCount(DataRowType.NotCompared);
            }

            if (count == 0)
                return;

            FilterableDataBinding.FlushObjectCountCaches();

            temp.SetTypeSelected(rowType, value);

            EventAggregator.SendMessage<SelectedItemsChanged>();
        }

        /// <summary>
        /// Flips one row type's selection for a table. If every row of that type is selected, it
        /// deselects all; from none or a partial selection, it selects all. It returns whether the
        /// type is now fully selected, or null without any change when
        /// RowHasSynchronizableDifferences finds nothing of that type.
        /// </summary>
        private bool? ToggleCheckBox(BindableDataRow difference, int pageindex)
        {
            var temp = RowLevelSelectionsService.GetRowLevelSelections(difference.DataDifferenceRow);

            var rowType = ConvertPageIndexToDataRowType(pageindex);

            if (!RowHasSynchronizableDifferences(difference.DataDifferenceRow, rowType))
                return null;

            var currentEnabled = temp.GetTypeSelected(rowType);
            temp.SetTypeSelected(rowType, currentEnabled != TypeSelectionState.All);

            EventAggregator.SendMessage<SelectedItemsChanged>();

            return (temp.GetTypeSelected(rowType) == TypeSelectionState.All);
        }

        private void SetAllTablesToState(bool state)
        {
            SetRowTypeState(DataRowType.Any, state);
        }

        /// <summary> Sets the include state of every table for the given kind of rows. </summary>
        /// <param name="rowType">Changing state of all checkboxes in this column</param>
        /// <param name="state">new state</param>
        private void SetRowTypeState(DataRowType rowType, bool state)
        {
            foreach (var ddr in m_DataRows)
            {
                SetTableDifferenceState(ddr, rowType, state);
            }

            // After every table is set, one RowStateChanged message is sent. Caches are then
            // flushed before RefreshDataSource and UpdateTitle so both see the new counts.
            EventAggregator.SendMessage(new RowStateChanged(state, 0));

            FilterableDataBinding.FlushObjectCountCaches();
            m_CustomGrid.RefreshDataSource();
            UpdateTitle();
        }

        /// <summary>
        /// Tables with nothing of the requested type are left untouched. Otherwise the type is set
        /// on the table's RowLevelSelections and SelectedItemsChanged is sent once per changed
        /// table.
        /// </summary>
        private void SetTableDifferenceState(BindableDataRow ddr, DataRowType rowType, bool state)
        {
            if (!RowHasSynchronizableDifferences(ddr.DataDifferenceRow, rowType))
                return;

            RowLevelSelectionsService.GetRowLevelSelections(ddr.DataDifferenceRow).SetTypeSelected(rowType, state);

            EventAggregator.SendMessage<SelectedItemsChanged>();
        }

        /// <summary>
        /// Draws a count cell, and broken tables get the hatch instead. The count is drawn 22
        /// pixels in at 96 DPI (33 at 144) and centred vertically. To its left, a check box in a
        /// rectangle as tall as the cell and 7 pixels wider is drawn only for counts above zero
        /// when showCheckbox is true.
        /// </summary>
        private void DrawCheckBoxCell(long count, bool showCheckbox, BindableDataRow ddr, RowCellCustomDrawEventArgs e)
        {
            if (ddr.DifferenceType == DataDifferenceType.Broken)
            {
                DrawEmptyCell(e);
                e.Handled = true;
                return;
            }

            var drawRect = new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Height + 7, e.Bounds.Height);
            Rectangle checkBoxBounds;

            // Grey out the count if there are no synchronizable differences in that column
            var checkBoxColor = count == 0 ? GetDisabledTextColor(e.RowHandle) : e.Appearance.ForeColor;
            var groupText = count.ToString();
            var groupTextSize = TextRenderer.MeasureText(e.Graphics, groupText, UIColors.NormalFont);
            var textX = (int)(22f * (e.Graphics.DpiX / 96f));
            var textY = e.Bounds.Height / 2 - (groupTextSize.Height/2);
            if (count > 0 & showCheckbox)
            {
                CheckState state;
                // The cell value picks the box state: 1 is checked, 0 is unchecked, and anything
                // else, including the grayed -1, is indeterminate. The cast needs the cell value
                // to be a boxed int.
                if ((int)e.CellValue == 1)
                    state = CheckState.Checked;
                else if ((int)e.CellValue == 0)
                    state = CheckState.Unchecked;
                else
                    state = CheckState.Indeterminate;

                DrawCheckBox(e.Graphics, drawRect, state, CheckBoxType.Arrow, e.RowHandle, out checkBoxBounds);
            }

            // Draw text
            var textPoint = new Point(e.Bounds.X + textX, e.Bounds.Y + textY);
            var textRectangle = new Rectangle(textPoint, new Size(e.Bounds.Right - textPoint.X, e.Bounds.Bottom - textPoint.Y));
            var flags = TextFormatFlags.Default;
            TextRenderer.DrawText(e.Graphics, groupText, UIColors.NormalFont, textRectangle, checkBoxColor, flags);

            e.Handled = true;
        }

        /// <summary>
        /// Finds the group row whose first child has the given difference type by checking group
        /// handles -1 down to -4. It returns InvalidRowHandle when none matches, for example when
        /// the grid is not grouped.
        /// </summary>
        private int GetGroupRowIndexForState(DataDifferenceType dataDifferenceType)
        {
            for (var rule = -1; rule >= -4; rule--)
            {
                var differenceRowHandle = m_CustomGridView.GetChildRowHandle(rule, 0);
                if (differenceRowHandle != GridControl.InvalidRowHandle)
                {
                    var ddr = GetDifference(differenceRowHandle);
                    if (ddr.DifferenceType == dataDifferenceType)
                        return rule;
                }
            }

            return GridControl.InvalidRowHandle;
        }
    }
}
