/*
 * Shows comparison differences in a DevExpress grid with one grouping level, where the user can
 * include or exclude rows for deployment through row cells, group-row checkboxes and a header
 * checkbox, and can filter, find and move around with mouse and keyboard. Subclasses supply the
 * data binding, columns, cell drawing, counts and the actual include/exclude changes through the
 * abstract members. The base class wires the grid events during construction and routes each one
 * to those hooks. Group expand/collapse state is kept per grouping style: RememberGroupState
 * copies it before data, filter or grouping changes, and RestoreGroupState reapplies the copy
 * afterwards. Selection changes are forwarded to the differences service, and include counts feed
 * the title control and the header checkbox. Project-change and warning messages arrive through
 * the two OnNext listeners.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Ninject;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Honeycomb.Winforms.ScreenResolution;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Controls.Messages;
using ZalriLio.SqlServer.SharedGUI.Events;
using ZalriLio.SqlServer.SharedGUI.Images.DifferencesGridImages;
using ZalriLio.SqlServer.SharedGUI.Images.DifferencesGridImages.CheckBoxImages;
using ZalriLio.SqlServer.SharedGUI.Images.DifferencesGridImages.ExpandContractImages;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid
{
    // ReSharper disable LocalizableElement
    public abstract class BaseObjectGridControl<TDifferenceRow> : UserControl, IDifferencesGridControl, IListener<MainformProjectChanged>, IListener<ShowWarnings> where TDifferenceRow : BindableRow
    {
        /// <summary>
        /// Empty means find is inactive (see IsFindActive). Find stores the phrase even before the
        /// grid view exists, and Populate reapplies it to each new data binding.
        /// </summary>
        public string FindPhrase { get; private set; } = string.Empty;
        /// <summary>
        /// The single column the view groups on. Subclasses configure it in HandleGroupingColumn;
        /// in find mode GroupByFindPhrase points it at the MatchesFind field instead.
        /// </summary>
        protected readonly GridColumn m_GroupingColumn;
        /// <summary>
        /// State for the include/exclude-all menu items. A group handle of int.MinValue together
        /// with m_ActionsMenuSelection false means the action applies to every difference.
        /// </summary>
        protected int m_ActionMenuGroupRowHandle;
        protected int m_ActionMenuRowHandle; //to keep track of user's menu selection.
        protected bool m_ActionsMenuSelection;
        /// <summary>
        /// Checkbox rectangles of group rows, keyed by group row handle. They are written while
        /// each group row is drawn and read by InGridRowCheckBox for mouse hit testing, so a row
        /// that has not been painted yet has no hit area.
        /// </summary>
        readonly Dictionary<int, GroupRowCheckBoxInfo> m_GridRowCheckBoxInfo = new Dictionary<int, GroupRowCheckBoxInfo>();
        private Label m_AllFilteredOutLabel;
        private RepositoryItemCheckEdit m_CheckEditResItem;
        protected GridControl m_CustomGrid;
        protected CustomGridView<TDifferenceRow> m_CustomGridView;
        /// <summary>
        /// Maps grouping style, then group value, to whether that group is expanded. It is updated
        /// as groups expand or collapse and snapshotted by RememberGroupState.
        /// </summary>
        private Dictionary<int, Dictionary<object, bool>> m_CurrentGroupState = new Dictionary<int, Dictionary<object, bool>>();
        /// <summary>
        /// The row under the mouse during a left-button drag. Together with m_StartRowHandle it
        /// drives drag selection; both are int.MinValue when no drag is in progress and are reset
        /// on mouse up.
        /// </summary>
        private int m_CurrentRowHandle = int.MinValue;

        protected int m_GroupingStyle;
        /// <summary>
        /// Where the header checkbox was last drawn. An empty rectangle means no header click can
        /// hit it.
        /// </summary>
        private Rectangle m_HeaderCheckBoxBounds;
        /// <summary>
        /// Data row whose Include cell received the left mouse down. Mouse up toggles inclusion
        /// only if it lands on the same row.
        /// </summary>
        private int m_IncludeInSyncRowHandle = int.MinValue;
        /// <summary>
        /// Set when a mouse down hits the header checkbox, so that the next mouse move outside the
        /// column header repaints the header and clears the stored point.
        /// </summary>
        private bool m_InCheckBoxColumnHeader;

        private int m_MouseOverRowHandle = -1;
        /// <summary>
        /// Last mouse point over a checkbox. The origin (0,0) is used to mean no point is stored.
        /// </summary>
        private Point m_MousePosition = new Point(0,0);
        /// <summary>
        /// Snapshot made by RememberGroupState. It stays null until the first snapshot, and until
        /// then RestoreGroupState does nothing.
        /// </summary>
        private Dictionary<int, Dictionary<object, bool>> m_SavedGroupState;
        /// <summary>
        /// Included count and total count of non-equal differences. PopulateCounts refreshes them
        /// from the subclass; the header checkbox and the A key set them directly after toggling
        /// everything.
        /// </summary>
        protected int m_SelectedItems;

        /// <summary>
        /// Dotted focus outlines are drawn only after keyboard use. Any key up turns them on and
        /// any mouse down turns them off.
        /// </summary>
        private bool m_ShowFocusRectangles;

        private int m_StartRowHandle = int.MinValue;
        protected ComparisonTitleControl m_TitleControl;
        private DevExpress.Utils.DefaultToolTipController m_ToolTipController;
        protected int m_TotalNonEqualDifferences;
        private Panel m_WarningMessagePanel;
        private WarningMessagesControl m_WarningMessagesControl;
        /// <summary>
        /// While true, selection changes are not forwarded to the differences service.
        /// </summary>
        protected bool PreventDifferencesGridShowing;

        protected BaseObjectGridControl()
        {
            // Injection must run first, because Initialize reaches UpdateTitleControl, which reads
            // CurrentProjectService. Abstract members called from here run in the subclass before
            // the subclass constructor body has run; only the subclass field initializers have
            // taken effect by then.
            ObjectFactory.Inject(this);

            // Created before Initialize so the grouping column already exists when subclass hooks
            // such as AddColumns run.
            m_GroupingColumn = new GridColumn();
            Initialize();
        }
        

#pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        /// These properties are filled by ObjectFactory.Inject through the Ninject [Inject]
        /// attribute. They are hidden from the designer so they are never serialized into form
        /// code.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDifferencesService DifferencesService { get; set; }

        [Inject]
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEventAggregator EventAggregator { get; set; }

        [Inject]
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IApplicationConfiguration ApplicationConfiguration { get; set; }

        [Inject]
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICurrentProjectService CurrentProjectService { get; set; }

        [Inject]
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IObjectSyncScriptFormLauncher ObjectSyncScriptFormLauncher { get; set; }
#pragma warning restore IDE1006 // Naming Styles

        /// <summary>
        /// Data rows have non-negative handles and show a hand cursor. Group rows (negative
        /// handles) and int.MinValue show the default cursor. The setter does nothing when the
        /// value is unchanged.
        /// </summary>
        public int MouseOverRowHandle
        {
            get { return m_MouseOverRowHandle; }
            set
            {
                if (m_MouseOverRowHandle != value)
                {
                    m_MouseOverRowHandle = value;
                    m_CustomGrid.Cursor = m_MouseOverRowHandle >= 0 ? Cursors.Hand : Cursors.Default;
                }
            }
        }

        public bool IsFindActive
        {
            get { return !string.IsNullOrEmpty(FindPhrase); }
        }

        /// <summary>
        /// When false, the header checkbox and group-row checkboxes are neither drawn nor hit
        /// tested, and the related clicks and key presses fall through to the other paths.
        /// </summary>
        protected abstract bool UseGroupingCheckBoxes { get; }
        /// <summary>
        /// The column whose header is drawn as the all/none checkbox.
        /// </summary>
        protected abstract GridColumn HeaderCheckBoxColumn { get; }
        /// <summary>
        /// Width of the centre band of a group row, where the count text and the checkbox go.
        /// </summary>
        protected abstract int GroupRowCenterWidth { get; }
        protected abstract IFilterableDataBinding FilterableDataBinding { get; }
        public abstract bool IsDifferenceSelected { get; }

        public abstract IEnumerable<IDifferenceRow> GetIncludedDifferences();

        protected abstract void AddColumns();

        /// <summary>
        /// Called by SortColumns for every column sort; its result replaces the grid's own
        /// comparison.
        /// </summary>
        protected abstract int CompareRows(CustomColumnSortEventArgs e);

        protected abstract void CustomDrawCell(RowCellCustomDrawEventArgs e);

        protected abstract void SetSelectedState(bool selected);

        protected abstract bool IsDisabledDifference(int rowHandle);

        protected abstract bool IsIncludedDifference(int rowHandle);

        protected abstract int GetBoundWidth();

        protected abstract void CustomDrawGroupings(RowObjectCustomDrawEventArgs e, int x, int width, int offset, int imgWidth);

        protected abstract void ShowMenu(object sender, PopupMenuShowingEventArgs e);

        protected abstract void ResizeColumnsForCentreLine();

        /// <summary>
        /// Classify a group row's value. Equal rows show an equals image, deletion rows get a
        /// deletion checkbox, and ignored rows get nothing in the centre unless find is active.
        /// </summary>
        protected abstract bool IsEqualGroupingRow(object rowData);

        protected abstract bool IsDeletionGroupingRow(object rowData);

        protected abstract bool IsIgnoreGroupingRow(object rowData);

        protected abstract int GetCentreLeftEdge();

        /// <summary>
        /// Called while a group row is painted outside find mode, with true when every counted
        /// difference in the group is included.
        /// </summary>
        protected abstract void MarkGroup(object groupInfo, bool include);

        protected abstract bool IsIncludableDifference(int rowHandle);

        protected abstract void HandleInclusionExclusion(GridColumn gc, int rowHandle, bool include);

        protected abstract void OnSelectionChanged();

        protected abstract void HandleGroupingInclusionExclusion(GridColumn gc, int groupingStyle, object rowValue, bool include);

        protected abstract void HandleGroupingColumn(GridColumn groupingColumn, int groupingStyle);

        /// <summary>
        /// Maps a row handle to its bound row. GetRowHandleFromDiff tolerates a null result.
        /// </summary>
        protected abstract TDifferenceRow GetDifference(int selectedRow);

        protected abstract void HandleMouseDown(MouseEventArgs e, GridHitInfo ghi);

        /// <summary>
        /// Return true to take over a left click on a group row. The base then skips its checkbox
        /// and expand/collapse handling and leaves the event unhandled.
        /// </summary>
        protected abstract bool DoCustomGroupRowWork(object sender, MouseEventArgs e);

        #region Data Manipulation

        /// <summary>
        /// Maps each selected handle through GetDifference into a new list. The list is built
        /// eagerly, so it outlives a later ClearSelection; ApplyFilter depends on this.
        /// </summary>
        public virtual IEnumerable<IDifferenceRow> GetSelectedDifferences()
        {
            var rows = m_CustomGridView.GetSelectedRows();

            var selectedDifferenceRows = new List<IDifferenceRow>();
            foreach (var selectedRow in rows)
            {
                selectedDifferenceRows.Add(GetDifference(selectedRow).DifferenceRow);
            }

            return selectedDifferenceRows;
        }

        /// <summary>
        /// The steps run in this order: capture the selection, clear it, snapshot groups, filter,
        /// recount, refresh the view, update the empty-result label and title, restore groups, then
        /// reselect the survivors. Returns how many rows the filter hid; for example, 120
        /// unfiltered and 95 shown returns 25.
        /// </summary>
        public int ApplyFilter(IDifferenceFilter filter)
        {
            var previouslySelected = GetSelectedDifferences();
            ClearSelection();
            RememberGroupState();
            FilterableDataBinding.ApplyFilter(filter);
            PopulateCounts();
            m_CustomGridView.RefreshData();
            m_AllFilteredOutLabel.Visible = FilterableDataBinding.Count == 0; //Show this label when the user has filtered everything out
            // Computed after the filter has been applied, so both counts describe the same binding
            // state.
            var hiddenByFilter = FilterableDataBinding.UnfilteredCount - FilterableDataBinding.Count;
            m_TitleControl.SetCounts(m_SelectedItems, m_TotalNonEqualDifferences);
            RestoreGroupState();
            // Only previously selected items that the filter keeps are reselected. Items that
            // cannot be found in the grid are skipped by AddSelection.
            foreach (var item in previouslySelected)
            {
                if (!filter.IsExcluded(item))
                {
                    AddSelection(item);
                }
            }
            return hiddenByFilter;
        }

        public void AddSelection(IDifferenceRow diff)
        {
            // A linear search by left and right fully qualified names. It returns int.MinValue
            // when no data row matches, and then nothing is selected.
            var rowHandle = GetRowHandleFromDiff(diff);
            if (rowHandle != int.MinValue)
            {
                m_CustomGridView.SelectRow(rowHandle);
            }
        }

        public void Populate(IEnumerable<IDifferenceRow> differenceRows)
        {
            // The group state is snapshotted before the data source is replaced, so groups whose
            // values reappear in the new data are expanded again by RestoreGroupState.
            RememberGroupState();
            m_CustomGridView.ClearSelection();
            InitializeDataSources(differenceRows);
            // An active find phrase is pushed into the new binding so its find grouping keeps
            // working after the data changes.
            if (!string.IsNullOrEmpty(FindPhrase))
            {
                FilterableDataBinding.FindPhrase = FindPhrase;
            }

            PopulateCounts();
            RestoreGroupState();
            CalculateColumnProperties();
            m_TitleControl.SetCounts(m_SelectedItems, m_TotalNonEqualDifferences);
            // The header checkbox is redrawn so it reflects the new counts.
            if (UseGroupingCheckBoxes)
            {
                m_CustomGridView.InvalidateColumnHeader(HeaderCheckBoxColumn);
            }
            Invalidate(true);
            UpdateTitleControl();
        }

        protected abstract void InitializeDataSources(IEnumerable<IDifferenceRow> differenceBinding);

        protected abstract void CalculateColumnProperties();

        public void ClearSelection()
        {
            m_CustomGridView.ClearSelection();
            // Also drops the focused row, so no row keeps focus after the selection is cleared.
            m_CustomGridView.FocusedRowHandle = int.MinValue;
        }
        #endregion

        /// <summary>
        /// Subclass work is batched between BeginUpdate and EndUpdate. The count caches are flushed
        /// so later group counts reflect the change. m_SelectedItems is not updated here; callers
        /// such as the header checkbox and the A key set it themselves.
        /// </summary>
        public void SelectAllNone(bool include)
        {
            m_CustomGridView.BeginUpdate();
            SelectAllNoneEx(include);
            FilterableDataBinding.FlushObjectCountCaches();
            m_CustomGridView.EndUpdate();
        }

        protected abstract void SelectAllNoneEx(bool include);

        protected abstract void GetDifferenceCounts(out int total, out int totalIncludingEqual, out int selected);

        protected abstract void GetGroupDifferenceCounts(object groupingData, int groupingStyle, out int total,
            out int totalIncludingEqual, out int selected);

        protected abstract ToolTipControlInfo GetTooltipControlInfo(GridHitInfo hitInfo);

        /// <summary>
        /// Setting the same value again does nothing. A new style is pushed into the view and the
        /// grid is regrouped through RefreshGroupingStyle.
        /// </summary>
        public int GroupingStyle
        {
            get { return m_GroupingStyle; }
            set
            {
                if (m_GroupingStyle == value)
                {
                    return;
                }                
                m_GroupingStyle = value;
                m_CustomGridView.GroupingStyle = value;
                RefreshGroupingStyle();
            }
        }

        public void ClearFind()
        {
            Find(string.Empty);
        }

        /// <summary>
        /// A non-empty phrase regroups rows into matching and non-matching groups and clears the
        /// selection. An empty phrase restores the saved group state and reapplies the subclass's
        /// grouping style.
        /// </summary>
        public void Find(string findPhrase)
        {
            FindPhrase = findPhrase;
            // The phrase is kept even without a view, so a later Populate can apply it.
            if (m_CustomGridView == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(findPhrase))
            {
                GroupByFindPhrase(findPhrase);
                m_CustomGridView.ClearSelection();
            }
            else
            {
                RestoreGroupState();
                RefreshGroupingStyle();
            }
        }

        #region Event Handlers
        public void OnNext(MainformProjectChanged message)
        {
            UpdateTitleControl();
        }

        /// <summary>
        /// An empty warning list hides the panel; otherwise the panel is shown with the warnings.
        /// </summary>
        public void OnNext(ShowWarnings message)
        {
            if (message.Warnings.Count > 0)
            {
                m_WarningMessagePanel.Visible = true;
                m_WarningMessagesControl.ShowWarnings(message.Warnings);
            }
            else
            {
                m_WarningMessagePanel.Visible = false;
            }
        }
        #endregion

        /// <summary>
        /// Reads the view's private fViewInfo field through reflection. It depends on that
        /// DevExpress internal field name and returns null if the value is not a GridViewInfo.
        /// </summary>
        protected static GridViewInfo GetGridViewInfo(GridView view)
        {
            return typeof(GridView).GetField("fViewInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view) as GridViewInfo;
        }

        #region UI Initialization/Cleanup

        /// <summary>
        /// InitializeComponent creates the title and warning controls, InitializeGrids creates the
        /// grid, events are wired once both exist, and the header is set up last because it uses
        /// m_TitleControl.
        /// </summary>
        protected void Initialize()
        {
            InitializeComponent();
            InitializeGrids();
            InitializeEvents();
            InitializeHeader();
            m_ToolTipController = new DefaultToolTipController();
            // The tooltip stays up for 60 seconds; its content comes from
            // toolTipController1_GetActiveObjectInfo.
            m_ToolTipController.DefaultController.AutoPopDelay = 60 * 1000;
            m_ToolTipController.DefaultController.ToolTipType = ToolTipType.Standard;
            m_ToolTipController.DefaultController.GetActiveObjectInfo += toolTipController1_GetActiveObjectInfo;

            Name = "BaseObjectGridControl";
            Size = new Size(712, 520);
            SuspendLayout();
            //
            // m_CustomGrid
            //
            # region grid
            Controls.Add(m_CustomGrid);
            // Bringing the grid to the front makes WinForms dock it last, so with Fill it takes
            // the space left below the top-docked title and warning panel.
            m_CustomGrid.BringToFront();
            # endregion

            ResumeLayout(true);
        }

        /// <summary>
        /// The grid is registered with the sort persister only while this control is visible.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible)
            {
                DXGridSortPersister.RegisterGrid(m_CustomGridView);
            }
            else
            {
                DXGridSortPersister.UnregisterGrid(m_CustomGridView);
            }

            base.OnVisibleChanged(e);
        }

        protected void InitializeHeader()
        {
            // The deploy button runs the synchronization wizard command, and a double click on the
            // header switches the synchronization direction.
            m_TitleControl.DeployButtonClicked += (s, a) => CurrentProjectService.ShowSynchronizationWizard.Execute(null);
            m_TitleControl.HeaderDoubleClicked += (s, a) => CurrentProjectService.SwitchSynchronizationDirection.Execute(null);

            UpdateTitleControl();
        }

        /// <summary>
        /// With no menu selection and no group row, every difference is included. Otherwise either
        /// the current selection or the group at m_ActionMenuGroupRowHandle is included; the
        /// selection flag wins when it is set.
        /// </summary>
        protected void m_MenuItemIncludeAll_Click(object sender, EventArgs e)
        {
            if (!m_ActionsMenuSelection && m_ActionMenuGroupRowHandle == int.MinValue)
            {
                SelectAllNone(true);
            }
            else
            {
                DoIncludeExclude(null, m_ActionMenuGroupRowHandle, m_ActionsMenuSelection, true);
            }
        }

        protected void m_MenuItemExcludeAll_Click(object sender, EventArgs e)
        {
            if (!m_ActionsMenuSelection && m_ActionMenuGroupRowHandle == int.MinValue)
            {
                SelectAllNone(false);
            }
            else
            {
                DoIncludeExclude(null, m_ActionMenuGroupRowHandle, m_ActionsMenuSelection, false);
            }
        }

        protected void ExpandAllGroups(object sender, EventArgs e)
        {
            // Top-level group rows have consecutive negative handles -1, -2 and so on, so walking
            // down until a handle is invalid or not a group visits each one. The new state is
            // recorded so RememberGroupState keeps it.
            for (int i = -1; m_CustomGridView.IsValidRowHandle(i) && m_CustomGridView.IsGroupRow(i); i--)
            {
                m_CustomGridView.ExpandGroupRow(i);
                m_CurrentGroupState[GroupingStyle][m_CustomGridView.GetGroupRowValue(i)] = true;
            }
        }

        protected void CollapseAllGroups(object sender, EventArgs e)
        {
            for (int i = -1; m_CustomGridView.IsValidRowHandle(i) && m_CustomGridView.IsGroupRow(i); i--)
            {
                m_CustomGridView.CollapseGroupRow(i);
                m_CurrentGroupState[GroupingStyle][m_CustomGridView.GetGroupRowValue(i)] = false;
            }
        }
        #endregion

        /// <summary>
        /// High contrast recolours the image to the row's text colour. The image type depends on
        /// the synchronization direction. A square whose side is the image height is centred in r.
        /// In push direction the extra width extends to the right; otherwise the image is shifted
        /// left by that extra width. For example, with r at x=100, width 40 and a 30x16 image, push
        /// gives x=112 and the other direction gives 98. The drawn rectangle is returned for hit
        /// testing.
        /// </summary>
        protected void DrawCheckBox(Graphics g, Rectangle r, CheckState checkState, CheckBoxType checkBoxType, int rowHandle, out Rectangle resultCheckBoxBounds)
        {
            Image image;
            if (SystemInformation.HighContrast)
            {
                var foreColor = rowHandle >= 0 && m_CustomGridView.IsRowSelected(rowHandle) ? SystemColors.HighlightText : SystemColors.WindowText;
                image = CheckBoxImageHelper.GetColoredCheckBoxImage(checkState, checkBoxType, CurrentProjectService.SynchronizationDirection == SynchronizationDirection.Push, foreColor);
            }
            else
            {
                image = CheckBoxImageHelper.GetCheckBoxImage(checkState, checkBoxType, CurrentProjectService.SynchronizationDirection == SynchronizationDirection.Push);
            }
            var imgHeight = image.Height;
            Rectangle rect;
            if (CurrentProjectService.SynchronizationDirection == SynchronizationDirection.Push)
            {
                rect = new Rectangle((r.Width - imgHeight) / 2 + r.X, (r.Height - imgHeight) / 2 + r.Y, image.Width, image.Height);
            }
            else
            {
                rect = new Rectangle((r.Width - imgHeight) / 2 + r.X - (image.Width - imgHeight), (r.Height - imgHeight) / 2 + r.Y, image.Width, image.Height);
            }
            g.DrawImage(image, rect);
            resultCheckBoxBounds = rect;
        }

        /// <summary>
        /// Creates an empty entry the first time a group row handle is asked for.
        /// </summary>
        protected GroupRowCheckBoxInfo GetGroupRowCheckBoxInfo(int rowHandle)
        {
            if (!m_GridRowCheckBoxInfo.ContainsKey(rowHandle))
            {
                m_GridRowCheckBoxInfo.Add(rowHandle, new GroupRowCheckBoxInfo());
            }
            return m_GridRowCheckBoxInfo[rowHandle];
        }

        /// <summary>
        /// True only when at least two rows are selected, the clicked row is one of them, and more
        /// than one selected row is includable. For example, three selected rows with only one
        /// includable return false.
        /// </summary>
        protected bool IsValidSelection(int clickedRowHandle)
        {
            var selection = m_CustomGridView.GetSelectedRows();
            if (selection == null)
            {
                return false;
            }
            var selectedRows = (int[])selection;
            if (selectedRows.Length < 2)
            {
                return false;
            }

            var includableDifferenceCount = 0;
            var selectionContainsClickedRowHandle = false;
            foreach (var selectedRowHandle in selectedRows)
            {
                if (selectedRowHandle == clickedRowHandle)
                {
                    selectionContainsClickedRowHandle = true;
                }
                if (IsIncludableDifference(selectedRowHandle))
                {
                    includableDifferenceCount++;
                }
            }
            return (includableDifferenceCount > 1) && selectionContainsClickedRowHandle;
        }

        /// <summary>
        /// Negative endpoints (group rows or int.MinValue) are ignored, so dragging onto a group
        /// row keeps the previous range. Otherwise the selection is replaced by the range.
        /// </summary>
        private static void SelectRows(ColumnView view, int startRow, int endRow)
        {
            if ((startRow <= -1) || (endRow <= -1))
            {
                return;
            }
            view.BeginSelection();
            view.ClearSelection();
            view.SelectRange(startRow, endRow);
            view.EndSelection();
        }

        #region Group Drawing and Handling

        /// <summary>
        /// The image sits 10 px in from the left and is centred vertically. The bold count starts
        /// after the image width plus 20 px, and the message starts after the count width, or at
        /// least 20 px after it. For example, with bounds at x=0, a 16 px image and a count 25 px
        /// wide, the count is drawn at 36 and the message at 61.
        /// </summary>
        protected void DrawGroupingsText(Graphics g, Image image, int rowCount, string message, Rectangle bounds)
        {
            const int offsetLeft = 10;
            const int margin = 20;

            var imageLeft = bounds.Left + offsetLeft;
            var imageTop = bounds.Top + (bounds.Height - image.Height) / 2; // ensures it's vertically centered
            g.DrawImage(image, imageLeft, imageTop, image.Width, image.Height);
            var flags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;

            var textLeftOffset = image.Width + margin;
            var rowCountRect = new Rectangle(bounds.X + textLeftOffset, bounds.Y, bounds.Width - textLeftOffset, bounds.Height);
            TextRenderer.DrawText(g, rowCount.ToString(), UIColors.BoldGroupingFont, rowCountRect, SystemColors.WindowText, flags);
            var textSize = TextRenderer.MeasureText(g, rowCount.ToString(),UIColors.BoldGroupingFont); // just calulate the portion of text to be bolded
            var messageRect = new Rectangle(rowCountRect.X + Math.Max(20, textSize.Width), rowCountRect.Y, rowCountRect.Width - Math.Max(20, textSize.Width), rowCountRect.Height);
            TextRenderer.DrawText(g, message, UIColors.NormalFont, messageRect, UIColors.DisabledTextColor, flags);
        }

        protected Color GetDisabledTextColor(int rowHandle)
        {
            if (!SystemInformation.HighContrast)
            {
                return UIColors.DisabledTextColor;
            }
            return m_CustomGridView.IsRowSelected(rowHandle) ? UIColors.HighlightForeground : UIColors.DisabledTextColor;
        }

        static Image GetExpandCollapseImage(bool expanded)
        {
            return ExpandContractHelper.GetImage(expanded).Scale();
        }

        /// <summary>
        /// Integer division rounds the offsets down. For example, a 40x20 rectangle at (10,5) with
        /// a 16x16 image gives (22,7).
        /// </summary>
        static Point CenterImageInRect(Rectangle rectangle, Image image)
        {
            var deltaX = (rectangle.Width - image.Width) / 2;
            var deltaY = (rectangle.Height - image.Height) / 2;
            return new Point(rectangle.X + deltaX, rectangle.Y + deltaY);
        }

        /// <summary>
        /// A partly included group moves to fully included when clicked, and a fully included group
        /// moves to excluded.
        /// </summary>
        static CheckState GetNextCheckState(CheckState cs)
        {
            switch (cs)
            {
                case CheckState.Checked:
                    return CheckState.Unchecked;
                case CheckState.Indeterminate:
                case CheckState.Unchecked:
                    return CheckState.Checked;
                default:
                    return CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Checked needs every counted difference included and at least one to count. For example,
        /// 5 of 5 gives Checked, 3 of 5 gives Indeterminate, and 0 of 0 gives Unchecked.
        /// </summary>
        private static CheckState GetCheckStateFromCounts(int count, int totalCount)
        {
            if ((count == totalCount) && (totalCount > 0))
            {
                return CheckState.Checked;
            }
            return (count == 0) ? CheckState.Unchecked : CheckState.Indeterminate;
        }
        #endregion
        #region Find
        int GetRowHandleFromDiff(IDifferenceRow diff)
        {
            // Scans data rows from handle 0 upward. Each lookup costs one pass, so reselecting
            // after a filter costs selected count times row count.
            for (var rowHandle = 0; m_CustomGridView.IsValidRowHandle(rowHandle); rowHandle++)
            {
                var thisDiff = GetDifference(rowHandle);
                if (thisDiff != null && thisDiff.DifferenceRow.LFullyQualifiedName == diff.LFullyQualifiedName && thisDiff.DifferenceRow.RFullyQualifiedName == diff.RFullyQualifiedName)
                {
                    return rowHandle;
                }
            }
            return int.MinValue;
        }

        void PopulateCounts()
        {
            m_TotalNonEqualDifferences = 0;
            m_SelectedItems = 0;

            int notUsed;
            // The total that includes equal differences is not needed here, so it is discarded.
            GetDifferenceCounts(out m_TotalNonEqualDifferences, out notUsed, out m_SelectedItems);
        }

        void UpdateTitleControl()
        {
            m_TitleControl.UpdateContent(CurrentProjectService.LeftComparisonSource, CurrentProjectService.RightComparisonSource, CurrentProjectService.SynchronizationDirection, CurrentProjectService.CanDeploy());
        }

        #endregion Find

        void m_WarningMessagesControl_CloseWarnings(object sender, EventArgs e)
        {
            m_WarningMessagePanel.Visible = false;
        }

        #region Setup UI
        /// <summary>
        /// A tooltip is supplied only when the mouse is over a grid column; elsewhere in the grid
        /// the subclass is not asked.
        /// </summary>
        void toolTipController1_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            if ((e.SelectedControl == m_CustomGrid))
            {
                var gridHtf = m_CustomGridView.CalcHitInfo(e.ControlMousePosition);
                if (gridHtf.Column != null) //Why should we show a tooltip if there is no data?
                {
                    e.Info = GetTooltipControlInfo(gridHtf);
                }
            }
        }

        /// <summary>
        /// Configuration sits between BeginInit and EndInit so the grid applies it in one pass.
        /// Subclass columns are added inside that bracket.
        /// </summary>
        void InitializeGrids()
        {
            m_CustomGrid = new GridControl();
            m_CustomGridView = new CustomGridView<TDifferenceRow> {AllObjectsControl = this};

            ((ISupportInitialize) (m_CustomGrid)).BeginInit();
            ((ISupportInitialize) (m_CustomGridView)).BeginInit();


            int normalRowHeight;
            int groupRowHeight;
            
            using (var g = CreateGraphics())
            {
                // Row height scales from 16 px at 96 DPI, and group rows are twice that. For
                // example, at 144 DPI rows are 24 px and group rows 48 px; the cast truncates any
                // fraction.
                normalRowHeight = (int) (16.0 * (g.DpiY / 96.0));
                groupRowHeight = normalRowHeight*2;
            }            

            var gridLevelNode1 = new GridLevelNode();
            //
            // m_CustomGrid
            //
            m_CustomGrid.Cursor = Cursors.Hand;
            m_CustomGrid.Dock = DockStyle.Fill;
            m_CustomGrid.EmbeddedNavigator.Name = "";
            gridLevelNode1.RelationName = "Level1";
            m_CustomGrid.LevelTree.Nodes.AddRange(new[] {gridLevelNode1});
            m_CustomGrid.Location = new Point(0, 60); // this may need to be changed if the main form label control does.
            m_CustomGrid.MainView = m_CustomGridView;
            m_CustomGrid.Name = "m_MainGrid";
            m_CustomGrid.Size = new Size(712, 460);
            m_CustomGrid.TabIndex = 0;
            m_CustomGrid.ViewCollection.AddRange(new BaseView[] {m_CustomGridView});
            m_CustomGridView.AppearancePrint.GroupRow.Font = UIColors.BoldGroupingFont;
            m_CustomGridView.AppearancePrint.GroupRow.TextOptions.HAlignment = HorzAlignment.Center;
            m_CustomGridView.AppearancePrint.GroupRow.Options.UseFont = true;
            m_CustomGridView.AppearancePrint.GroupRow.Options.UseTextOptions = true;
            m_CustomGridView.AppearancePrint.Preview.TextOptions.VAlignment = VertAlignment.Center;
            m_CustomGridView.AppearancePrint.Row.Options.UseTextOptions = true;
            m_CustomGridView.AppearancePrint.Row.TextOptions.VAlignment = VertAlignment.Center;
            m_CustomGridView.GridControl = m_CustomGrid;
            // A single grouping level, so the children of a group row are data rows.
            m_CustomGridView.GroupCount = 1;
            m_CustomGridView.GroupRowHeight = groupRowHeight;
            m_CustomGridView.Name = "m_GridView";
            m_CustomGridView.OptionsBehavior.ImmediateUpdateRowPosition = false;
            m_CustomGridView.OptionsCustomization.AllowColumnMoving = false;
            m_CustomGridView.OptionsPrint.UsePrintStyles = true;
            m_CustomGridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            // Multiple selection is required by the drag, Ctrl+A and bulk include paths.
            m_CustomGridView.OptionsSelection.MultiSelect = true;
            m_CustomGridView.OptionsView.GroupDrawMode = GroupDrawMode.Office2003;
            m_CustomGridView.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
            m_CustomGridView.OptionsView.ShowGroupPanel = false;
            m_CustomGridView.OptionsView.ShowIndicator = false;
            m_CustomGridView.RowHeight = normalRowHeight;

            AddColumns();

            UIColors.ReskinDevexpressGrid(m_CustomGridView, true);
            m_CheckEditResItem =
                m_CustomGrid.RepositoryItems.Add("CheckEdit") as RepositoryItemCheckEdit;
            m_CustomGridView.OptionsNavigation.UseTabKey = false;
            m_CustomGridView.OptionsNavigation.AutoMoveRowFocus = true;
            m_CustomGridView.OptionsSelection.EnableAppearanceFocusedRow = true;

            ((ISupportInitialize) (m_CustomGrid)).EndInit();
            ((ISupportInitialize) (m_CustomGridView)).EndInit();
            m_CustomGridView.Name = "ZalriLio.SqlServer.Comparison.Shared.UI.ApplicationHandling.BaseObjectGridControl.CustomGridView";
            // Placed inside the grid and hidden; ApplyFilter shows it only when the filter leaves
            // no rows.
            m_AllFilteredOutLabel = new Label
            {
                Font = new Font("Segoe UI", 10f, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0))),
                ForeColor = SystemColors.ControlDark,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.TopCenter,
                Padding = new Padding(0, 100, 0, 0),
                Margin = new Padding(0),
                Location = new Point(0, 0),
                Visible = false,
                BackColor = Color.Transparent,
                Text = "All objects are currently excluded from deployment by your filter settings"
            };
            m_CustomGrid.Controls.Add(m_AllFilteredOutLabel);
        }

        void gridView1_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // Keyboard focus changes drop the hover row so the cursor and hover drawing reset.
            MouseOverRowHandle = int.MinValue;
        }

        #endregion UI

        #region Event Handling

        void InitializeEvents()
        {
            // Hook up individual grid events
            m_CustomGridView.CustomDrawGroupRow += gridView1_CustomDrawGroupRow;
            m_CustomGridView.FocusedRowChanged += gridView1_FocusedRowChanged;
            m_CustomGridView.SelectionChanged += m_GridView_SelectionChanged;
            m_CustomGridView.DoubleClick += gridView1_DoubleClick;
            m_CustomGridView.CustomDrawGroupRow += gridView1_CustomDrawGroupRow;
            m_CustomGridView.GroupRowExpanded += gridView1_GroupRowExpanded;
            m_CustomGridView.GroupRowCollapsed += gridView1_GroupRowCollapsed;
            m_CustomGridView.CustomDrawCell += gridView1_CustomDrawCell;
            m_CustomGridView.MouseMove += gridView1_MouseMove;
            m_CustomGridView.CustomColumnSort += SortColumns;
            m_CustomGridView.MouseUp += gridView1_MouseUp;
            m_CustomGridView.Layout += gridView1_Layout;
            m_CustomGridView.MouseDown += gridView1_MouseDown;
            m_CustomGridView.KeyUp += gridView1_KeyUp;
            m_CustomGridView.CustomDrawColumnHeader += m_GridView_CustomDrawColumnHeader;
            m_CustomGrid.SizeChanged += gridControl1_SizeChanged;
            m_CustomGrid.Leave += gridControl1_Leave;
            m_CustomGrid.ProcessGridKey += gridControl1_ProcessGridKey;
            m_CustomGrid.Enter += m_MainGrid_Enter;
            m_CustomGrid.Leave += m_MainGrid_Leave;
            // Removing and adding again leaves exactly one MouseDown and one MouseUp handler.
            m_CustomGridView.MouseDown -= gridView1_MouseDown;
            m_CustomGridView.MouseUp -= gridView1_MouseUp;
            m_CustomGridView.MouseDown += gridView1_MouseDown;
            m_CustomGridView.MouseUp += gridView1_MouseUp;
        }

        void m_MainGrid_Leave(object sender, EventArgs e)
        {
            m_CustomGrid.Invalidate();
        }

        void m_MainGrid_Enter(object sender, EventArgs e)
        {
            m_CustomGrid.Invalidate();
        }

        /// <summary>
        /// Marking the event handled makes CompareRows the only ordering the grid uses.
        /// </summary>
        void SortColumns(object sender, CustomColumnSortEventArgs e)
        {
            e.Result = CompareRows(e);
            e.Handled = true;
        }
        
        /// <summary>
        /// The centre line columns are recomputed on every view layout and whenever the grid is
        /// resized.
        /// </summary>
        void gridView1_Layout(object sender, EventArgs e)
        {
            ResizeColumnsForCentreLine();
        }

        /// <summary>
        /// Mouse down on the header checkbox includes all when fewer than all are included, and
        /// excludes all otherwise. For example, 3 of 10 included becomes 10 of 10. The event is
        /// marked handled so the grid does not also sort the column.
        /// </summary>
        void HandleHeaderCheckBox(GridHitInfo ghi, MouseEventArgs e, bool mouseDown)
        {
            if (!UseGroupingCheckBoxes)
            {
                return;
            }

            if (ghi.InColumn)
            {
                if (mouseDown)
                {
                    m_MousePosition = new Point(e.X, e.Y);
                    if (IsHeaderCheckBoxClicked(m_MousePosition))
                    {
                        var include = m_SelectedItems < m_TotalNonEqualDifferences;
                        SelectAllNone(include);
                        m_SelectedItems = include ? m_TotalNonEqualDifferences : 0;
                        m_TitleControl.SetCounts(m_SelectedItems, m_TotalNonEqualDifferences);
                        var arg = e as DXMouseEventArgs;
                        if (arg != null)
                        {
                            arg.Handled = true;
                        }
                        m_CustomGridView.InvalidateColumnHeader(ghi.Column);
                        m_InCheckBoxColumnHeader = true;
                        return;
                    }
                }
            }
            else if (m_InCheckBoxColumnHeader)
            {
                m_MousePosition = new Point(0,0);
                m_CustomGridView.InvalidateColumnHeader(HeaderCheckBoxColumn);
                m_InCheckBoxColumnHeader = false;
            }
        }

        /// <summary>
        /// Uses the rectangle stored during the row's last paint, tested against a 1x1 rectangle at
        /// the mouse point.
        /// </summary>
        bool InGridRowCheckBox(int rowHandle, MouseEventArgs e)
        {
            if (!UseGroupingCheckBoxes)
            {
                return false;
            }
            GroupRowCheckBoxInfo grcbi;
            if (m_GridRowCheckBoxInfo.TryGetValue(rowHandle, out grcbi))
            {
                return (!grcbi.m_Rect.IsEmpty) && grcbi.m_Rect.IntersectsWith(new Rectangle(e.X,e.Y,1,1));
            }
            return false;
        }

        void gridView1_MouseMove(object sender, MouseEventArgs e)
        {
            var gridHtf = m_CustomGridView.CalcHitInfo(e.X, e.Y);

            if (UseGroupingCheckBoxes)
            {
                HandleHeaderCheckBox(gridHtf, e, false);
            }

            if (gridHtf.InRow)
            {
                // Group rows are repainted on every move so their checkbox can show hover state
                // from m_MousePosition, or lose it when the point is reset.
                if (gridHtf.RowHandle < 0)
                {
                    if (UseGroupingCheckBoxes && InGridRowCheckBox(gridHtf.RowHandle, e))
                    {
                        m_MousePosition = new Point(e.X,e.Y);
                        m_CustomGridView.InvalidateRow(gridHtf.RowHandle);
                    }
                    else
                    {
                        m_MousePosition = new Point(0,0);
                        m_CustomGridView.InvalidateRow(gridHtf.RowHandle);
                    }
                }

                MouseOverRowHandle = gridHtf.RowHandle;
                var currentRowHandle = gridHtf.RowHandle;
                // Drag selection runs only with the left button held and only when the row under
                // the mouse changes. SelectRows selects the range from the mouse-down row to here.
                if (m_CurrentRowHandle != currentRowHandle && e.Button == MouseButtons.Left)
                {
                    m_CurrentRowHandle = currentRowHandle;
                    if (m_StartRowHandle != m_CurrentRowHandle)
                    {
                        SelectRows(m_CustomGridView, m_StartRowHandle, m_CurrentRowHandle);
                    }
                }
                if (m_CustomGrid.Cursor != Cursors.Hand)
                {
                    m_CustomGrid.Cursor = Cursors.Hand;
                }
            }
            else
            {
                if (m_CustomGrid.Cursor != Cursors.Default)
                {
                    m_CustomGrid.Cursor = Cursors.Default;
                }
                MouseOverRowHandle = int.MinValue;
            }
        }

        /// <summary>
        /// The subclass draws the cell first. With keyboard focus outlines on, the focused selected
        /// row then gets dotted top and bottom lines in each cell, and together these form a line
        /// across the row.
        /// </summary>
        void gridView1_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            CustomDrawCell(e);
            if (m_CustomGrid.Focused && m_CustomGridView.IsRowSelected(e.RowHandle) && e.RowHandle == m_CustomGridView.FocusedRowHandle && m_ShowFocusRectangles)
            {
                var upperLeft = new Point(e.Bounds.Left - 1, e.Bounds.Top);
                var upperRight = new Point(e.Bounds.Right, e.Bounds.Top);
                var bottomLeft = new Point(e.Bounds.Left - 1, e.Bounds.Bottom - 1);
                var bottomRight = new Point(e.Bounds.Right, e.Bounds.Bottom - 1);
                using (var p = new Pen(SystemColors.WindowText))
                {
                    p.DashStyle = DashStyle.Dot;
                    e.Graphics.DrawLine(p, upperLeft, upperRight);
                    e.Graphics.DrawLine(p, bottomLeft, bottomRight);
                }
            }
        }
        

        /// <summary>
        /// A null group applies the state to every top-level group. Otherwise the value is recorded
        /// for the current style, creating that style's dictionary on first use.
        /// </summary>
        void SetStateOfGroup(object group, bool expanded)
        {
            if (group == null)
            {
                for (int i = -1; m_CustomGridView.IsValidRowHandle(i) && m_CustomGridView.IsGroupRow(i); i--)
                {
                    var grp = m_CustomGridView.GetGroupRowValue(i);
                    if (grp != null)
                    {
                        SetStateOfGroup(grp, expanded);
                    }
                }
            }
            else
            {
                Dictionary<object, bool> dict = null;
                if (m_CurrentGroupState.ContainsKey(m_GroupingStyle))
                {
                    dict = m_CurrentGroupState[m_GroupingStyle];
                }
                dict = m_CurrentGroupState[m_GroupingStyle] = dict ?? new Dictionary<object, bool>();
                dict[group] = expanded;
            }
        }

        /// <summary>
        /// A null value on a real row handle is ignored. A null value with the int.MinValue handle
        /// reaches SetStateOfGroup(null) and updates all groups.
        /// </summary>
        void gridView1_GroupRowCollapsed(object sender, RowEventArgs e)
        {
            var group = m_CustomGridView.GetGroupRowValue(e.RowHandle);
            if (group == null && e.RowHandle != int.MinValue)
            {
                return;
            }
            SetStateOfGroup(group, false);
        }

        void gridView1_GroupRowExpanded(object sender, RowEventArgs e)
        {
            var group = m_CustomGridView.GetGroupRowValue(e.RowHandle);
            if (group == null && e.RowHandle != int.MinValue)
            {
                return;
            }
            SetStateOfGroup(group, true);
        }

        /// <summary>
        /// Marks double clicks on group rows and column headers handled, so they neither toggle
        /// groups nor trigger the header's default action.
        /// </summary>
        void gridView1_DoubleClick(object sender, EventArgs e)
        {
            var dxEventArgs = (DXMouseEventArgs)e;
            var gridHtf = m_CustomGridView.CalcHitInfo(dxEventArgs.X, dxEventArgs.Y);
            if (gridHtf.InRow)
            {
                //Disable expand collapase on double click
                if (gridHtf.RowHandle < 0)
                {
                    dxEventArgs.Handled = true;
                }
            }
            else
            {

                // Disable default behaviour on double clicks on column headers
                if (gridHtf.InColumn)
                {
                    dxEventArgs.Handled = true;
                }
            }
        }

        /// <summary>
        /// Any key up turns on focus outlines. Ctrl+A selects all rows and Ctrl+F asks for the find
        /// bar. A toggles every difference, Right and Left expand or collapse the focused group
        /// row, and Space toggles inclusion. Every path marks the key handled except Space with no
        /// selection.
        /// </summary>
        void gridView1_KeyUp(object sender, KeyEventArgs e)
        {
            if (!m_ShowFocusRectangles)
            {
                m_ShowFocusRectangles = true;
                m_CustomGridView.Invalidate();
            }
            if (((e.KeyCode & Keys.KeyCode) == Keys.A) && (e.Modifiers == Keys.Control))
            {
                // Ctrl-A for select all
                m_CustomGridView.SelectAll();
                e.Handled = true;
            }
            else if (((e.KeyCode & Keys.KeyCode) == Keys.F) && (e.Modifiers == Keys.Control))
            {
                EventAggregator.SendMessage<ShowGridFind>();
                e.Handled = true;
            }
            else if ((e.KeyCode & Keys.KeyCode) == Keys.A)
            {
                // root-level include/exclude of all
                // Include in sync if at least one item is not included. Exclude from sync when all are included.
                var selectAll = m_SelectedItems < m_TotalNonEqualDifferences;
                SelectAllNone(selectAll);
                m_SelectedItems = selectAll ? m_TotalNonEqualDifferences : 0;
                m_TitleControl.SetCounts(m_SelectedItems, m_TotalNonEqualDifferences);
                if (UseGroupingCheckBoxes)
                {
                    m_CustomGridView.InvalidateColumnHeader(HeaderCheckBoxColumn);
                }
                e.Handled = true;
            }
            else if ((e.KeyCode & Keys.KeyCode) == Keys.Right)
            {
                // Negative handles are group rows, so arrow keys only expand or collapse groups
                // and never move within data rows here.
                if (m_CustomGridView.FocusedRowHandle < 0)
                {
                    m_CustomGridView.RefreshRow(m_CustomGridView.FocusedRowHandle);
                    if (!m_CustomGridView.GetRowExpanded(m_CustomGridView.FocusedRowHandle))
                    {
                        m_CustomGridView.ExpandGroupRow(m_CustomGridView.FocusedRowHandle);
                    }
                }
                e.Handled = true;
            }
            else if ((e.KeyCode & Keys.KeyCode) == Keys.Left)
            {
                if (m_CustomGridView.FocusedRowHandle < 0)
                {
                    m_CustomGridView.RefreshRow(m_CustomGridView.FocusedRowHandle);
                    if (m_CustomGridView.GetRowExpanded(m_CustomGridView.FocusedRowHandle))
                    {
                        m_CustomGridView.CollapseGroupRow(m_CustomGridView.FocusedRowHandle);
                    }
                }
                e.Handled = true;
            }
            else if ((e.KeyCode & Keys.KeyCode) == Keys.Space)
            {
                // spacebar inclusion/exclusion
                if (UseGroupingCheckBoxes && m_CustomGridView.IsGroupRow(m_CustomGridView.FocusedRowHandle))
                {
                    HandleGroupRowCheckBox(null, m_CustomGridView.FocusedRowHandle);
                }
                else
                {
                    var rows = m_CustomGridView.GetSelectedRows();
                    if (rows == null)
                    {
                        return;
                    }
                    m_CustomGridView.BeginUpdate();
                    var incrementer = 0;
                    // Group rows in the selection are toggled only when no data rows are selected.
                    // This keeps a mixed selection from changing whole groups.
                    var gotSelected = Array.Exists(rows, row => row >= 0);
                    for (var i = 0; i < rows.Length; i++)
                    {
                        var row = rows[i];
                        if (row < 0)
                        {
                            if (!gotSelected)
                            {
                                int rowCount, totalRowCount, totalIncludingEqual;
                                GetCounts(row, out rowCount, out totalRowCount, out totalIncludingEqual);
                                DoIncludeExclude(null, row, false, GetNextCheckState(GetCheckStateFromCounts(rowCount, totalRowCount)) == CheckState.Checked);
                                m_CustomGridView.RefreshRow(row);
                            }
                        }
                        else if (IsDisabledDifference(row))
                        {
                            // Ignore deletions in right and creations in left
                            rows[i] = int.MinValue;
                        }
                        else
                        {
                            if (IsIncludedDifference(row))
                            {
                                incrementer++;
                            }
                            else
                            {
                                incrementer--;
                            }
                        }
                    }

                    // Each included row counts +1 and each excluded row −1, and disabled rows are
                    // skipped. A negative total means excluded rows outnumber included ones, so
                    // all are included; a tie or included majority excludes. For example, 2
                    // included and 3 excluded gives −1, so all are included.
                    var actionToInclude = incrementer < 0;
                    SetSelectedState(actionToInclude);

                    m_CustomGridView.EndUpdate();
                }
                e.Handled = true;
            }
            e.Handled = true;
        }

        /// <summary>
        /// One selected row shows that difference and several show the multiple-difference view. An
        /// empty selection leaves the differences pane unchanged.
        /// </summary>
        void m_GridView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (PreventDifferencesGridShowing)
            {
                return;
            }
            var rows = m_CustomGridView.GetSelectedRows();
            if (rows.Length == 1)
            {
                DifferencesService.ShowSingleDifference(GetDifference(rows[0]).DifferenceRow);
            }
            else if (rows.Length > 1)
            {
                DifferencesService.ShowMultipleDifferences();
            }
        }

        void gridControl1_Leave(object sender, EventArgs e)
        {
            /* This is done to fix the problem of the grid not redrawing its headers when it loses focus (blue
             * headers remain for too long). This forces a full redraw again. */
            m_CustomGridView.BeginUpdate();
            m_CustomGridView.EndUpdate();
        }

        void gridControl1_SizeChanged(object sender, EventArgs e)
        {
            ResizeColumnsForCentreLine();
        }

        /// <summary>
        /// Only the checkbox column's header loses its caption and gets the checkbox image drawn
        /// over the standard header. The checkbox appears only when there are non-equal
        /// differences, and its bounds are stored for IsHeaderCheckBoxClicked.
        /// </summary>
        void m_GridView_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
        {
            // Without this everything would be blue and have sorting arrows which would just be confusing.
            if (!UseGroupingCheckBoxes || !ReferenceEquals(e.Column, HeaderCheckBoxColumn))
            {
                UIColors.DrawHoneycombHeaderSort(sender, e);
                return;
            }

            e.Info.Caption = "";
            UIColors.DrawHoneycombHeaderSort(sender, e);
            if (m_TotalNonEqualDifferences > 0)
            {
                var image = GetCheckStateFromCounts(m_SelectedItems, m_TotalNonEqualDifferences);
                DrawCheckBox(e.Graphics, e.Bounds, image, CheckBoxType.Arrow, -1, out m_HeaderCheckBoxBounds);
            }
            e.Handled = true;
        }

        bool IsHeaderCheckBoxClicked(Point mousePoint)
        {
            return (!m_HeaderCheckBoxBounds.IsEmpty) && m_HeaderCheckBoxBounds.IntersectsWith(new Rectangle(mousePoint.X, mousePoint.Y, 1,1));
        }

        /// <summary>
        /// Background and border are drawn only when the appearance enables them. The dotted focus
        /// outline is inset one pixel and is one pixel shorter for expanded groups.
        /// </summary>
        void DrawGroupRowBackground(RowObjectCustomDrawEventArgs e, GridGroupRowInfo info)
        {
            // Draw the background
            if (info.Appearance.Options.UseBackColor)
            {
                var brush = e.Cache.GetSolidBrush(info.Appearance.BackColor);
                e.Graphics.FillRectangle(brush, e.Bounds);
            }

            // Draw the border
            if (info.Appearance.Options.UseBorderColor)
            {
                var border = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
                e.Graphics.DrawRectangle(e.Cache.GetPen(info.Appearance.BorderColor), border);
            }

            // Add the dotted lines if we have the selected row
            if (m_CustomGridView.FocusedRowHandle == e.RowHandle && m_CustomGrid.Focused && m_ShowFocusRectangles)
            {
                var isExpanded = m_CustomGridView.GetRowExpanded(e.RowHandle);
                var position = new Rectangle(e.Bounds.Left + 1, e.Bounds.Top + 1, e.Bounds.Width - 3, e.Bounds.Height - (isExpanded ? 5 : 4));
                using (var p = new Pen(SystemColors.WindowText, 1f))
                {
                    p.DashStyle = DashStyle.Dot;
                    e.Graphics.DrawRectangle(p, position);
                }
            }
        }
        
        void UpdateGridRowCheckBox(int rowHandle, GroupRowCheckBoxInfo grcbi)
        {
            if (!m_GridRowCheckBoxInfo.ContainsKey(rowHandle))
            {
                m_GridRowCheckBoxInfo.Add(rowHandle, grcbi);
            }
            else
            {
                m_GridRowCheckBoxInfo[rowHandle] = grcbi;
            }
        }

        /// <summary>
        /// Returns the x position where the centre drawing starts: the equals image's left edge or
        /// the count text's left edge. It returns -1 when nothing is drawn, which is the case for
        /// ignored grouping rows outside find mode. The caller clips the description at this
        /// position.
        /// </summary>
        int DrawGroupRowCenter(RowObjectCustomDrawEventArgs e, GridGroupRowInfo info)
        {
            var drawIndex = -1;

            int rowCount, totalRowCount, totalIncludingEqual;
            GetCounts(e.RowHandle, out rowCount, out totalRowCount, out totalIncludingEqual);

            // Grouping colum padding (depends on the themeing)
            var leftEdgeRect = GetCentreLeftEdge();

            // One extra pixel is added when no visual style is active.
            var bounds = new Rectangle(leftEdgeRect + (string.IsNullOrEmpty(System.Windows.Forms.VisualStyles.VisualStyleInformation.DisplayName) ? 1 : 0), e.Bounds.Y, GroupRowCenterWidth, e.Bounds.Height);

            // Empty groups, and the equal grouping row outside find mode, show an equals image
            // centred over the whole row instead of counts.
            if ((totalRowCount == 0) || (!IsFindActive && IsEqualGroupingRow(info.EditValue)))           // Draw the equals image for empty groups and, outside find mode, for the equal grouping row.
            {
                var image = GeneralDifferencesGridImages.EqualsEnabled;
                var imageCenter = CenterImageInRect(e.Bounds, image);
                e.Graphics.DrawImage(image, imageCenter.X, imageCenter.Y, image.Width, image.Height);
                drawIndex = imageCenter.X;
            }
            else if (IsFindActive || !IsIgnoreGroupingRow(info.EditValue)) // Don't draw anything for ignored grouping rows (unless in find mode, then we're pushing them to the correct column so we need to)
            {
                // For example, 3 included out of 7 gives "3 of 7" and an indeterminate checkbox.
                var text = $"{rowCount} of {totalRowCount}";
                var performEvents = GetGroupRowCheckBoxInfo(e.RowHandle);
                var checkState = GetCheckStateFromCounts(rowCount, totalRowCount);

                if (!IsFindActive)
                {
                    // we call MarkGroup whilst drawing which be slightly hacky/incorrect/stupid but I don't really want to be changing the logic for this whole
                    // region at the moment
                    MarkGroup(m_CustomGridView.GetGroupRowValue(e.RowHandle), checkState == CheckState.Checked);
                }

                var textSize = TextRenderer.MeasureText(e.Graphics, text,
                    UIColors.BoldGroupingFont);
                Point drawPt;
                var dontRepropChange = false;
                if (UseGroupingCheckBoxes)
                {

                    var checkBoxType = CheckBoxType.Arrow;
                    if (IsDeletionGroupingRow(info.EditValue))
                    {
                        checkBoxType = CheckBoxType.Deletion;
                    }
                    Rectangle checkRect;
                    DrawCheckBox(e.Graphics, bounds, checkState, checkBoxType, e.RowHandle, out checkRect);
                    performEvents.m_Rect = checkRect;
                    // The flag is one-shot: it is read and cleared here, so only the next paint
                    // after a caller sets it skips repainting the header.
                    dontRepropChange = performEvents.m_DontRepropChange;
                    performEvents.m_DontRepropChange = false;
                    UpdateGridRowCheckBox(e.RowHandle, performEvents);
                    // The count text ends 10 px to the left of the checkbox. For example, with the
                    // checkbox at x=500 and text 60 px wide, the text starts at 430.
                    drawPt = new Point(checkRect.Left - textSize.Width - 10, (bounds.Height - textSize.Height) / 2 + bounds.Y);
                    TextRenderer.DrawText(e.Graphics, text, UIColors.BoldGroupingFont, drawPt, Color.Black);
                }
                else
                {
                    drawPt = GridUtil.CenterInRect(e.Bounds, textSize).Location;
                    TextRenderer.DrawText(e.Graphics, text, UIColors.NormalFont, drawPt, Color.Black);
                }

                drawIndex = drawPt.X;

                if (!dontRepropChange && UseGroupingCheckBoxes)
                {
                    m_CustomGridView.InvalidateColumnHeader(HeaderCheckBoxColumn);
                }
            }
            return drawIndex;
        }

        /// <summary>
        /// In find mode the group value is the row's boolean find match, and the binding's filter
        /// counts are used. Otherwise the subclass counts the group for the current grouping style.
        /// Outputs are selected, total and total including equal.
        /// </summary>
        void GetCounts(int rowHandle, out int rowCount, out int totalRowCount, out int totalIncludingEqual)
        {
            if (IsFindActive)
            {
                FilterableDataBinding.GetFilterDifferenceCounts((bool)m_CustomGridView.GetGroupRowValue(rowHandle), out totalRowCount, out totalIncludingEqual, out rowCount);
            }
            else
            {
                GetGroupDifferenceCounts(m_CustomGridView.GetGroupRowValue(rowHandle), m_GroupingStyle, out totalRowCount, out totalIncludingEqual, out rowCount);
            }
        }

        void gridView1_MouseDown(object sender, MouseEventArgs e)
        {
            // Any mouse down hides keyboard focus outlines.
            if (m_ShowFocusRectangles)
            {
                m_ShowFocusRectangles = false;
                m_CustomGridView.Invalidate();
            }
            var dxEvent = DXMouseEventArgs.GetMouseArgs(e);
            if (dxEvent.Handled)
            {
                return;
            }
            var gridHtf = m_CustomGridView.CalcHitInfo(e.X, e.Y);
            // A right click in a row opens the subclass menu, as a group menu when it hits the
            // group column and as a row menu otherwise.
            if (e.Button == MouseButtons.Right && gridHtf.InRow)
            {
                var menuType = GridMenuType.Row;
                if (gridHtf.InGroupColumn)
                {
                    menuType = GridMenuType.Group;
                }
                ShowMenu(sender, new PopupMenuShowingEventArgs(menuType, null, gridHtf, false));
                dxEvent.Handled = true;
            }
            else if (e.Button == MouseButtons.Left)
            {
                if (UseGroupingCheckBoxes)
                {
                    // The header checkbox is tested before the row, and the start row is recorded
                    // for drag selection.
                    HandleHeaderCheckBox(gridHtf, e, true);
                }
                m_StartRowHandle = gridHtf.RowHandle;
                if (gridHtf.InRow && m_CustomGridView.IsGroupRow(gridHtf.RowHandle))
                {
                    // Unless the subclass takes over, a click on a group's checkbox toggles the
                    // group and a click elsewhere on the group row toggles expansion. The event is
                    // then marked handled so the grid does no default group action.
                    if (!DoCustomGroupRowWork(sender, e))
                    {
                        if (UseGroupingCheckBoxes && InGridRowCheckBox(gridHtf.RowHandle, e))
                        {
                            HandleGroupRowCheckBox(gridHtf.Column, gridHtf.RowHandle);
                            m_MousePosition = new Point(e.X,e.Y);
                        }
                        else
                        {
                            m_MousePosition = new Point(0,0);
                            m_CustomGridView.RefreshRow(gridHtf.RowHandle);
                            if (m_CustomGridView.GetRowExpanded(gridHtf.RowHandle))
                            {
                                m_CustomGridView.CollapseGroupRow(gridHtf.RowHandle);
                            }
                            else
                            {
                                m_CustomGridView.ExpandGroupRow(gridHtf.RowHandle);
                            }
                        }
                        dxEvent.Handled = true;
                    }
                }
                else if (gridHtf.InRowCell)
                {
                    // Columns tagged Include arm the mouse-up toggle for this row.
                    if (gridHtf.Column.Tag.ToString() == "Include")
                    {
                        m_IncludeInSyncRowHandle = gridHtf.RowHandle;
                    }
                    // Subclasses handle the rest of the mouse down work.
                    HandleMouseDown(e, gridHtf);
                }
            }
        }

        /// <summary>
        /// The toggle applies only when mouse down and mouse up hit the Include cell of the same
        /// row. The selection is adjusted so the clicked row is in it. The opposite of the clicked
        /// row's state is applied to every non-disabled selected row, and parent groups are
        /// repainted so their counts update.
        /// </summary>
        void gridView1_MouseUp(object sender, MouseEventArgs e)
        {
            var dxEvent = DXMouseEventArgs.GetMouseArgs(e);
            m_MousePosition = new Point(0,0);
            if (e.Button == MouseButtons.Left)
            {
                var gridHtf = m_CustomGridView.CalcHitInfo(dxEvent.X, dxEvent.Y);
                var selectedRows = m_CustomGridView.GetSelectedRows();
                if (gridHtf.InRowCell && gridHtf.Column.Tag.ToString() == "Include" &&
                    m_IncludeInSyncRowHandle == gridHtf.RowHandle)
                {
                    // if there are currently no selected rows, or the clicked row isn't selected, we will make this the selected row.
                    if (selectedRows.Length == 0)
                    {
                        m_CustomGridView.SelectRow(gridHtf.RowHandle);
                        selectedRows = m_CustomGridView.GetSelectedRows();
                    }
                    else
                    {
                        // When the clicked row lies outside the current selection, the selection
                        // is replaced by just that row.
                        if (!Array.Exists(selectedRows, row => row == gridHtf.RowHandle))
                        {
                            //Unselect the existing rows
                            foreach (var row in selectedRows)
                            {
                                m_CustomGridView.UnselectRow(row);
                            }
                            m_CustomGridView.SelectRow(gridHtf.RowHandle);
                            selectedRows = m_CustomGridView.GetSelectedRows();
                        }
                    }
                    // For example, with three rows selected and the clicked one excluded, all
                    // three are included, including any that already were.
                    var include = !IsIncludedDifference(gridHtf.RowHandle);

                    foreach (var row in selectedRows)
                    {
                        if (!IsDisabledDifference(row))
                        {
                            HandleInclusionExclusion(gridHtf.Column, row, include);
                            m_CustomGridView.InvalidateRow(row);
                            var parent = m_CustomGridView.GetParentRowHandle(row);
                            if (parent != int.MinValue)
                            {
                                m_CustomGridView.InvalidateRow(parent);
                            }
                        }
                    }
                    OnSelectionChanged();
                    dxEvent.Handled = true;
                }

                // A click that starts and ends on the same data row scrolls it into view. This
                // happens if the event was not handled, or if it was handled with exactly one row
                // selected.
                if (m_CustomGridView.IsValidRowHandle(gridHtf.RowHandle) && (gridHtf.RowHandle >= 0) && (!dxEvent.Handled || (dxEvent.Handled && (m_CustomGridView.SelectedRowsCount == 1))))
                {
                    if (m_StartRowHandle == gridHtf.RowHandle)
                    {
                        m_CustomGridView.MakeRowVisible(gridHtf.RowHandle, false);
                    }
                }

                // Mouse ups on group rows are marked handled.
                if (gridHtf.InRow)
                {
                    if (gridHtf.RowHandle < 0)
                    {
                        dxEvent.Handled = true;
                    }
                }
            }

            // Reset/clear/init stuff on mouse up
            m_IncludeInSyncRowHandle = int.MinValue;
            m_StartRowHandle = int.MinValue;
            m_CurrentRowHandle = int.MinValue;
        }

        private void gridControl1_ProcessGridKey(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space && e.Modifiers == Keys.Control)
            {
                e.Handled = true;
                return;
            }
            
            if (!m_CustomGridView.IsGroupRow(m_CustomGridView.FocusedRowHandle) && e.Modifiers == Keys.Control)
            {
                // CTrl and a cursor key moves the focused row, rather than the selected row. Undesirable as this
                // causes the wrong row to display when using the keyboard to navigate the grid.
                // Disable this in the same way we disable ctrl+Space
                e.Handled = true;
                return;
            }

            // Home and End move to the first or last child of the focused row's group and select
            // only that row. Home scrolls the group row into view; End scrolls the last child into
            // view.
            if (e.KeyCode == Keys.Home)
            {
                var focusedRowHandle = m_CustomGridView.FocusedRowHandle;
                m_CustomGridView.ClearSelection();
                var parentRowHandle = m_CustomGridView.GetParentRowHandle(focusedRowHandle);
                var childRowHandle = m_CustomGridView.GetChildRowHandle(parentRowHandle, 0);
                if (childRowHandle != int.MinValue)
                {
                    m_CustomGridView.FocusedRowHandle = childRowHandle;
                    m_CustomGridView.SelectRow(childRowHandle);
                    m_CustomGridView.MakeRowVisible(parentRowHandle, false);
                }

                e.Handled = true;
                return;
            }
            if (e.KeyCode == Keys.End)
            {
                var focusedRowHandle = m_CustomGridView.FocusedRowHandle;
                m_CustomGridView.ClearSelection();

                var parentRowHandle = m_CustomGridView.GetParentRowHandle(focusedRowHandle);
                var childrenCount = m_CustomGridView.GetChildRowCount(parentRowHandle);
                var childRowHandle = m_CustomGridView.GetChildRowHandle(parentRowHandle, childrenCount - 1);

                if (childRowHandle != int.MinValue)
                {
                    m_CustomGridView.FocusedRowHandle = childRowHandle;
                    m_CustomGridView.SelectRow(childRowHandle);
                    m_CustomGridView.MakeRowVisible(childRowHandle, false);
                }
                e.Handled = true;
                return;
            }
            // Page keys move by the number of rows currently laid out, staying within the focused
            // group. For example, focused row 30 with 12 rows visible moves to 42 on Page Down.
            // From a group row, Page Up goes to its first child and Page Down to the child at that
            // count.
            if (e.KeyCode == Keys.Next || e.KeyCode == Keys.Prior)
            {
                var focusedRowHandle = m_CustomGridView.FocusedRowHandle;

                // Because for some reason the GridControl.PageDown/PageUp doesn't do useful things
                // we need to move a page down/up inside the group ourselves
                var parentRowHandle = m_CustomGridView.GetParentRowHandle(focusedRowHandle);
                var viewInfo = GetGridViewInfo(m_CustomGridView);
                Text = viewInfo.RowsInfo.Count.ToString();
                var pageGroupRowCount = viewInfo.RowsInfo.Count;
                int newrowHandle;
                if (e.KeyCode == Keys.Prior)
                {
                    if (focusedRowHandle < 0)
                    {
                        newrowHandle = m_CustomGridView.GetChildRowHandle(parentRowHandle, 0);
                    }
                    else
                    {
                        newrowHandle = focusedRowHandle - pageGroupRowCount;
                    }
                }
                else
                {
                    if (focusedRowHandle < 0)
                    {
                        newrowHandle = m_CustomGridView.GetChildRowHandle(parentRowHandle, pageGroupRowCount);
                    }
                    else
                    {
                        newrowHandle = focusedRowHandle + pageGroupRowCount;
                    }
                }
                // When the target is invalid or belongs to another group, the move stops at the
                // group's first child for Page Up or its last child for Page Down.
                if (newrowHandle < 0 || newrowHandle == int.MinValue ||
                    !m_CustomGridView.IsValidRowHandle(newrowHandle) ||
                    (parentRowHandle != m_CustomGridView.GetParentRowHandle(newrowHandle)))
                {
                    // fell out the bottom of the group - return to the start/end
                    newrowHandle = e.KeyCode == Keys.Prior ? m_CustomGridView.GetChildRowHandle(parentRowHandle, 0) : m_CustomGridView.GetChildRowHandle(parentRowHandle, m_CustomGridView.GetChildRowCount(parentRowHandle) - 1);
                }
                if (newrowHandle != int.MinValue)
                {
                    m_CustomGridView.ClearSelection();
                    m_CustomGridView.FocusedRowHandle = newrowHandle;
                    m_CustomGridView.SelectRow(newrowHandle);
                }
                e.Handled = true;
                return;
            }
            // Escape clears the selection but leaves the key unhandled.
            if (e.KeyCode == Keys.Escape)
            {
                m_CustomGridView.ClearSelection();
            }
        }

        /// <summary>
        /// The group moves to the next state from its current counts. For example, 0 of 4 is
        /// unchecked, so every difference in the group is included.
        /// </summary>
        private void HandleGroupRowCheckBox(GridColumn gc, int rowHandle)
        {
            int rowCount;
            int totalRowCount, totalIncludingEqual;
            GetCounts(rowHandle, out rowCount, out totalRowCount, out totalIncludingEqual);
            DoIncludeExclude(gc, rowHandle, false, GetNextCheckState(GetCheckStateFromCounts(rowCount, totalRowCount)) == CheckState.Checked);
            m_CustomGridView.RefreshRow(rowHandle);
        }

        /// <summary>
        /// With a selection, every selected row is changed and OnSelectionChanged is called once.
        /// Otherwise the whole group at groupRowHandle is changed.
        /// </summary>
        void DoIncludeExclude(GridColumn gc, int groupRowHandle, bool isSelection, bool include)
        {
            if (isSelection)
            {
                m_CustomGridView.BeginUpdate();
                foreach (var row in m_CustomGridView.GetSelectedRows())
                {
                    HandleInclusionExclusion(gc, row, include);
                }
                OnSelectionChanged();
                m_CustomGridView.EndUpdate();
            }
            else
            {
                ChangeAllInGroup(gc, groupRowHandle, include);
            }
        }

        /// <summary>
        /// Each child row is passed to the subclass. Outside find mode the group value is also
        /// passed to the group-level hook. The count caches are flushed so the repaint shows fresh
        /// counts.
        /// </summary>
        void ChangeAllInGroup(GridColumn gc, int rowHandle, bool include)
        {
            m_CustomGridView.BeginUpdate();

            var count = m_CustomGridView.GetChildRowCount(rowHandle);
            for (var i = 0; i < count; i++)
            {
                var row = m_CustomGridView.GetChildRowHandle(rowHandle, i);
                HandleInclusionExclusion(gc, row, include);
            }
            OnSelectionChanged();

            if (!IsFindActive)
            {
                HandleGroupingInclusionExclusion(gc, m_GroupingStyle, m_CustomGridView.GetGroupRowValue(rowHandle), include);
            }

            FilterableDataBinding.FlushObjectCountCaches();
            
            m_CustomGridView.EndUpdate();
        }

        /// <summary>
        /// The base draws the entire group row: background, centre counts and checkbox, expand
        /// glyph, then description. The description is clipped at the centre's x, or at
        /// GetBoundWidth when the centre drew nothing, so it cannot overlap the counts.
        /// </summary>
        void gridView1_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
        {
            var info = e.Info as GridGroupRowInfo;
            if (info == null)
            {
                return;
            }

            DrawGroupRowBackground(e, info);
            int center = DrawGroupRowCenter(e, info);

            e.Handled = true;
            var clipWidth = center > 0 ? center : GetBoundWidth();
            var originalClip = e.Graphics.Clip;
            try
            {
                // Clip the description and the row's drawings at the centre.
                var originalClipBounds = originalClip.GetBounds(e.Graphics);
                e.Graphics.SetClip(new Rectangle(e.Bounds.X, (int) originalClipBounds.Y, clipWidth, (int) originalClipBounds.Height));
                var image = GetExpandCollapseImage(info.GroupExpanded);
                // The glyph gets the same inset from the left and the top. For example, a 32 px
                // row with a 16 px image gives an 8 px inset.
                var padding = (info.Bounds.Height - image.Height)/2;
                var imageLeft = info.Bounds.Left + padding;
                var imageTop = info.Bounds.Top + padding;
                e.Graphics.DrawImage(image, imageLeft, imageTop, image.Width, image.Height);

                if (IsFindActive)
                {
                    //Display the find state the text
                    var match = (bool)m_CustomGridView.GetGroupRowValue(e.RowHandle);
                    string description;
                    // The wording switches between singular and plural by the group's child count,
                    // and matching groups show a tick image.
                    if (m_CustomGridView.GetChildRowCount(e.RowHandle) == 1)
                    {
                        description = string.Format((match) ? "object matches '{0}'" : "object does not match '{0}'", FindPhrase);
                    }
                    else
                    {
                        description = string.Format((match) ? "objects match '{0}'" : "objects do not match '{0}'", FindPhrase);
                    }

                    var image16 = (match)? HoneycombImageCache.GetImage(HoneycombImage.tick_16x16, Hue.Green) : GeneralDifferencesGridImages.Delete;

                    var bounds = new Rectangle(image.Width + padding, e.Bounds.Y, Math.Min(clipWidth, e.Bounds.Width) - (image.Width + padding + 5), e.Bounds.Height);
                    DrawGroupingsText(e.Graphics, image16, m_CustomGridView.GetChildRowCount(e.RowHandle), description, bounds);
                }
                else {
                    CustomDrawGroupings(e, imageLeft, clipWidth, padding, image.Width);
                }
            }
            finally
            {
                // The original clip is restored in finally, so a drawing error cannot leave the
                // clip narrowed for later rows.
                e.Graphics.SetClip(originalClip, CombineMode.Replace);
            }
        }

        #endregion Event Handling

        #region Actions

        /// <summary>
        /// Outside find mode the subclass configures the grouping column. The column is then forced
        /// to first position and first in sort order (ascending), or removed from sorting when
        /// hidden. After the data refresh, the saved expand states are reapplied and the selected
        /// difference is shown again.
        /// </summary>
        void RefreshGroupingStyle()
        {
            // Remember groups state for next refresh
            RememberGroupState();

            m_CustomGridView.BeginUpdate();
            m_GroupingColumn.AbsoluteIndex = 0;
            // Ignore grouping style for the find grouping.
            if (!IsFindActive)
            {
                HandleGroupingColumn(m_GroupingColumn, m_GroupingStyle);
            }

            if (m_GroupingColumn.VisibleIndex > 0)
            {
                m_GroupingColumn.VisibleIndex = 0;
            }
            if (m_GroupingColumn.Visible)
            {
                if (m_CustomGridView.SortedColumns[0] != m_GroupingColumn)
                {
                    m_CustomGridView.SortInfo.Remove(m_GroupingColumn);
                    m_CustomGridView.SortInfo.Insert(0, m_GroupingColumn, ColumnSortOrder.Ascending);
                }
            }
            else
            {
                m_CustomGridView.SortInfo.Remove(m_GroupingColumn);
            }
            // refresh data 
            m_CustomGridView.RefreshData();

            m_CustomGridView.EndUpdate();
            RestoreGroupState();
            UpdateSelectedDifference();
        }

        /// <summary>
        /// Update the selected row in the Differences Pane
        /// This will show the differences of the last Row in the selected rows.
        /// </summary>
        void UpdateSelectedDifference()
        {
            // get the last row that was selected in the list and show its differences
            var selectedRows = m_CustomGridView.GetSelectedRows();
            if ((selectedRows != null) && selectedRows.Length > 0)
            {
                DifferencesService.ShowSingleDifference(GetDifference(selectedRows[selectedRows.Length - 1]).DifferenceRow);
            }

            if (selectedRows == null || selectedRows.Length <= 0)
            {
                return;
            }
            // The last selected row's parent group is expanded so the row can be scrolled into
            // view.
            var difference = m_CustomGridView.GetParentRowHandle(selectedRows[selectedRows.Length - 1]);
            if (difference != int.MinValue)
            {
                m_CustomGridView.ExpandGroupRow(difference);
            }
            m_CustomGridView.MakeRowVisible(selectedRows[selectedRows.Length - 1], true);
        }

        void RestoreGroupState()
        {
            SuspendLayout();
            try
            {
                // The early return still runs the finally block, so layout is always resumed.
                if (m_SavedGroupState == null)
                {
                    return;
                }

                // Groups missing from the saved state for this style are collapsed, so new group
                // values start collapsed.
                var dict = (m_SavedGroupState != null && m_SavedGroupState.ContainsKey(m_GroupingStyle)) ? m_SavedGroupState[m_GroupingStyle] : new Dictionary<object, bool>();

                for (int i = -1; m_CustomGridView.IsValidRowHandle(i) && m_CustomGridView.IsGroupRow(i); i--)
                {
                    var v = m_CustomGridView.GetGroupRowValue(i);
                    if (dict.ContainsKey(v) && dict[v])
                    {
                        m_CustomGridView.ExpandGroupRow(i);
                    }
                    else
                    {
                        m_CustomGridView.CollapseGroupRow(i);
                    }
                }
                // Current state becomes a copy of the snapshot, so later expand or collapse
                // changes do not alter the snapshot.
                m_CurrentGroupState[m_GroupingStyle] = new Dictionary<object, bool>(dict);
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Copies each style's dictionary, so later changes to the current state do not reach the
        /// snapshot.
        /// </summary>
        void RememberGroupState()
        {
            m_SavedGroupState = new Dictionary<int, Dictionary<object, bool>>();
            foreach (var key in m_CurrentGroupState.Keys)
            {
                m_SavedGroupState[key] = new Dictionary<object, bool>(m_CurrentGroupState[key]);
            }
        }

        /// <summary>
        /// The binding learns the phrase first so MatchesFind is evaluated against it. The grid is
        /// then grouped on that boolean, sorted descending so the true (matching) group comes
        /// first. Matching groups are expanded and non-matching groups collapsed.
        /// </summary>
        void GroupByFindPhrase(string phrase)
        {
            FilterableDataBinding.FindPhrase = phrase;
            RememberGroupState();
            m_CustomGridView.BeginUpdate();
            m_GroupingColumn.AbsoluteIndex = 0;
            m_GroupingColumn.SortMode = ColumnSortMode.Default;
            m_GroupingColumn.FieldName = "MatchesFind";
            m_GroupingColumn.Tag = "FindGrouping";
            m_GroupingColumn.Caption = "Find";
            m_GroupingColumn.Visible = true;
            m_CustomGridView.GroupCount = 1;
            
            if (m_CustomGridView.SortedColumns[0] != m_GroupingColumn)
            {
                m_CustomGridView.SortInfo.Remove(m_GroupingColumn);
                m_CustomGridView.SortInfo.Insert(0, m_GroupingColumn, ColumnSortOrder.Descending);
            }
            m_CustomGridView.RefreshData();

            for (int i = -1; m_CustomGridView.IsValidRowHandle(i) && m_CustomGridView.IsGroupRow(i); i--)
            {
                if((bool)m_CustomGridView.GetGroupRowValue(i))
                {
                    m_CustomGridView.ExpandGroupRow(i);
                }
                else
                {
                    m_CustomGridView.CollapseGroupRow(i);
                }
            }
            m_CustomGridView.EndUpdate();
        }

        #endregion

        /// <summary>
        /// Both panels dock to the top. The title is added last, so WinForms docks it first and it
        /// sits above the hidden warning panel; the warning control's close event hides the panel
        /// again.
        /// </summary>
        void InitializeComponent()
        {
            this.m_WarningMessagePanel = new System.Windows.Forms.Panel();
            this.m_WarningMessagesControl = new ZalriLio.SqlServer.SharedGUI.Controls.Messages.WarningMessagesControl();
            this.m_TitleControl = new ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid.ComparisonTitleControl();
            this.m_WarningMessagePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_WarningMessagePanel
            // 
            this.m_WarningMessagePanel.Controls.Add(this.m_WarningMessagesControl);
            this.m_WarningMessagePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_WarningMessagePanel.Location = new System.Drawing.Point(0, 60);
            this.m_WarningMessagePanel.Name = "m_WarningMessagePanel";
            this.m_WarningMessagePanel.Padding = new System.Windows.Forms.Padding(5);
            this.m_WarningMessagePanel.Size = new System.Drawing.Size(1227, 40);
            this.m_WarningMessagePanel.TabIndex = 2;
            this.m_WarningMessagePanel.Visible = false;
            // 
            // m_WarningMessagesControl
            // 
            this.m_WarningMessagesControl.BackColor = System.Drawing.Color.White;
            this.m_WarningMessagesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_WarningMessagesControl.Location = new System.Drawing.Point(5, 5);
            this.m_WarningMessagesControl.Margin = new System.Windows.Forms.Padding(10);
            this.m_WarningMessagesControl.Name = "m_WarningMessagesControl";
            this.m_WarningMessagesControl.Size = new System.Drawing.Size(1217, 30);
            this.m_WarningMessagesControl.TabIndex = 1;
            this.m_WarningMessagesControl.CloseWarnings += new System.EventHandler(this.m_WarningMessagesControl_CloseWarnings);
            // 
            // m_TitleControl
            // 
            this.m_TitleControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_TitleControl.Location = new System.Drawing.Point(0, 0);
            this.m_TitleControl.Margin = new System.Windows.Forms.Padding(0);
            this.m_TitleControl.Name = "m_TitleControl";
            this.m_TitleControl.Size = new System.Drawing.Size(1227, 60);
            this.m_TitleControl.TabIndex = 0;
            // 
            // BaseObjectGridControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.m_WarningMessagePanel);
            this.Controls.Add(this.m_TitleControl);
            this.Name = "BaseObjectGridControl";
            this.Size = new System.Drawing.Size(1227, 636);
            this.m_WarningMessagePanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region GroupRowCheckBoxInfo

        /// <summary>
        /// Per group row: m_Rect is the checkbox rectangle from its last paint, used for hit
        /// testing, and m_DontRepropChange, when set, skips the header repaint on that row's next
        /// draw and is then cleared.
        /// </summary>
        public sealed class GroupRowCheckBoxInfo
        {
            public bool m_DontRepropChange;
            public Rectangle m_Rect;
        }
        #endregion
    }
}
// ReSharper restore LocalizableElement
