/*
 * Shows the differences of a bound change set in a DevExpress grid as an abstract WinForms
 * control, with inclusion check boxes per row, per group and in one column header, drag range
 * selection, and custom keyboard navigation. Setting BoundValue copies the group expand state,
 * lets the subclass rebuild its data sources, reapplies the copied state, recalculates columns and
 * selects the first visible row. Mouse down records the pressed row and column, mouse move extends
 * a range selection while the left button is held, and mouse up acts on a cell only when press and
 * release fall on the same row and column. Subclasses supply data access, columns, drawing,
 * sorting and inclusion logic through abstract members. The base class routes grid events to those
 * members and raises highlight, inclusion and unselectable-difference events to its container.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraGrid.Views.Grid;
using HoneycombHelpSystem = ZalriLio.SQLSourceControl.CommonUI.HoneycombHelpSystem;
using ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid
{
    internal abstract class BaseObjectGridControl : UserControl, IBindTo<IChangeSet>
    {
        /// <summary>
        /// Each grid column carries one of these values in its Tag; the tooltip, mouse-down and
        /// mouse-up handlers unbox Column.Tag to this enum, so any column that can be hit in a row
        /// cell needs a ColumnTag Tag or the cast throws.
        /// </summary>
        public enum ColumnTag
        {
            Warning,
            Grouping,
            ChangeType,
            Selected,
            ObjectName,
            ObjectType,
            OwnerName,
            AssociatedUser
        }

        /// <summary>
        /// Created in the constructor before Initialize runs, so a subclass can already use it
        /// inside AddColumns; nothing in this class configures it further.
        /// </summary>
        protected readonly GridColumn m_GroupingColumn;
        /// <summary>
        /// Outer key is the grouping style, which is always m_GroupingStyle here; the inner map
        /// goes from a group row's value to whether that group is expanded, and the expand and
        /// collapse handlers keep it current.
        /// </summary>
        private readonly Dictionary<int, Dictionary<object, bool>> m_CurrentGroupState = new Dictionary<int, Dictionary<object, bool>>();
        /// <summary>
        /// A deep copy of m_CurrentGroupState taken just before rebinding; it stays null until
        /// BoundValue is first set, and while null RestoreGroupState changes nothing.
        /// </summary>
        private Dictionary<int, Dictionary<object, bool>> m_SavedGroupState;
        /// <summary>
        /// The last left-click point over a column header; the check box painters use it for hover
        /// drawing, and (0,0) means no point.
        /// </summary>
        private Point m_MousePosition = new Point(0, 0);
        private int m_MouseOverRowHandle = -1;
        /// <summary>
        /// int.MinValue is the grid's invalid row handle and means "none"; the start handle is the
        /// row under a left-button press and the current handle is the latest row reached while
        /// dragging.
        /// </summary>
        private int m_StartRowHandle = int.MinValue;
        private int m_CurrentRowHandle = int.MinValue;
        /// <summary>
        /// Set only when a left press lands in a data or group cell, so OnMouseUp ignores releases
        /// whose press began outside a cell.
        /// </summary>
        private int m_MouseDownRowHandle = int.MinValue;
        /// <summary>
        /// Used both as the view's GroupCount, so the grid starts with no grouping columns, and as
        /// the key into both group state dictionaries.
        /// </summary>
        private const int m_GroupingStyle = 0;
        protected RepositoryItemCheckEdit m_CheckEditResItem;
        /// <summary>
        /// Dotted focus lines are drawn only in keyboard mode: any key up turns this on and any
        /// mouse down turns it off, each time repainting the view.
        /// </summary>
        private bool m_ShowFocusRectangles = false;

        /// <summary>
        /// Highlighted means rows selected in the grid (blue selection); Selected means differences
        /// whose inclusion box is ticked, as reported by SelectedItems.
        /// </summary>
        public event EventHandler<HighlightedDifferenceChangedEventArgs> HighlightedDifferenceChanged;
        public event EventHandler<SelectedDifferenceChangedEventArgs> SelectedDifferenceChanged;

        public event EventHandler<DataSourceInitializedEventArgs> DataSourceInitialized;

        protected BaseObjectGridControl()
        {
            m_GroupingColumn = new GridColumn();
            // Initialize calls the abstract AddColumns from inside this constructor, so a derived
            // class's constructor body has not run yet; AddColumns may rely only on the derived
            // class's field initializers.
            Initialize();
        }

        /// <summary>
        /// Windows control class that leaves CS_DBLCLKS out of its class style, so the window gets
        /// ordinary button-down messages instead of double-click messages for fast repeated clicks.
        /// </summary>
        private class GridControlWithCustomClassStyle : GridControl
        {
            private const int CS_DBLCLKS = 0x0008;

            protected override CreateParams CreateParams
            {
                get
                {
                    var cp = base.CreateParams;
                    cp.ClassStyle &= ~CS_DBLCLKS;
                    return cp;
                }
            }
        }

        /// <summary>
        /// The grid and view must be built and their handlers wired before the grid is added to
        /// this control; layout is suspended around the add so it is laid out once.
        /// </summary>
        private void Initialize()
        {
            InitializeGrids();
            InitializeEvents();
            this.Name = "BaseObjectGridControl";
            this.Size = new Size(712, 520);
            this.SuspendLayout();
            this.Controls.Add(m_GridControl);
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Scans data row handles from 0 upward until IsValidRowHandle fails and returns the first
        /// whose difference equals diff, or int.MinValue when none does; the cost grows with the
        /// row count, and OnMouseUp calls it once per related change.
        /// </summary>
        private int GetRowHandleFromDiff(IDifference diff)
        {
            var i = 0;
            for (; m_SafeGridView.IsValidRowHandle(i); ++i)
            {
                var d = GetDifference(i);
                if (d != null && d.Equals(diff))
                    return i;
            }
            return int.MinValue;
        }

        #region IBindTo<IChangeSet> Members

        /// <summary>
        /// Write-only binding. The snapshot is taken before InitializeDataSources because rebinding
        /// replaces the group rows, and the copy is then used to re-expand the groups the user had
        /// open. BeginSelection and EndSelection batch the selection changes so handlers see one
        /// final selection, which is the first visible row.
        /// </summary>
        public IChangeSet BoundValue
        {
            set
            {
                RememberGroupState();
                m_SafeGridView.BeginSelection();
                InitializeDataSources(value);
                RestoreGroupState();
                CalculateColumnProperties();
                // Reports the included (ticked) differences of the new data, not the highlighted
                // rows.
                OnSelectionChanged();
                // The header check box state comes from the ticked and selectable counts, which
                // have just changed, so the header is repainted.
                m_SafeGridView.InvalidateColumnHeader(HeaderCheckBoxColumn);
                m_SafeGridView.ClearSelection();
                var firstRow = m_SafeGridView.GetVisibleRowHandle(0);
                m_SafeGridView.SelectRow(firstRow);
                m_SafeGridView.EndSelection();
                Invalidate(true);
            }
        }

        #endregion

        /// <summary>
        /// Called from BoundValue between the group state snapshot and its restore;
        /// CalculateColumnProperties runs after the restore.
        /// </summary>
        protected abstract void InitializeDataSources(IChangeSet differenceBinding);
        protected abstract void CalculateColumnProperties();


        /// <summary>
        /// Ticks everything unless every selectable item is already ticked, then unticks
        /// everything. Example: 3 of 5 ticked gives include true; 5 of 5 gives include false; with
        /// 0 selectable and 0 ticked, include is false.
        /// </summary>
        private void SelectAllNone()
        {
            var include = SelectedItems.Count < SelectableItemsCount;
            // The subclass may change many rows, so BeginUpdate and EndUpdate make the grid
            // repaint once at the end rather than per row.
            m_SafeGridView.BeginUpdate();
            SelectAllNoneEx(include);
            m_SafeGridView.EndUpdate();
            m_SafeGridView.InvalidateColumnHeader(HeaderCheckBoxColumn);
        }

        protected abstract void SelectAllNoneEx(bool include);
        protected abstract void AddColumns();
        
        /// <summary>
        /// Builds the grid, its single view and the shared check box editor between BeginInit and
        /// EndInit, so the property settings are applied as one initialization.
        /// </summary>
        private void InitializeGrids()
        {
            m_GridControl = new GridControlWithCustomClassStyle();
            m_SafeGridView = new SafeGridView();
            m_CheckEditResItem = new RepositoryItemCheckEdit();
            ((System.ComponentModel.ISupportInitialize)(m_GridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_SafeGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_CheckEditResItem)).BeginInit();

            m_GridControl.Cursor = Cursors.Hand;
            m_GridControl.Dock = DockStyle.Fill;
            m_GridControl.LookAndFeel.UseDefaultLookAndFeel = false;
            m_GridControl.LookAndFeel.UseWindowsXPTheme = true;
            m_GridControl.EmbeddedNavigator.Name = "";
            m_GridControl.MainView = m_SafeGridView;
            m_GridControl.Name = "m_GridControl";
            m_GridControl.TabIndex = 0;
            m_GridControl.ViewCollection.AddRange(new BaseView[] { m_SafeGridView });

            m_SafeGridView.Appearance.Empty.BackColor = SystemColors.Window;
            m_SafeGridView.Appearance.Empty.Options.UseBackColor = true;
            m_SafeGridView.Appearance.FocusedCell.BackColor = UIColors.HighlightColor;
            m_SafeGridView.Appearance.FocusedCell.ForeColor = SystemColors.WindowText;
            m_SafeGridView.Appearance.FocusedCell.Options.UseBackColor = true;
            m_SafeGridView.Appearance.FocusedCell.Options.UseForeColor = true;
            m_SafeGridView.Appearance.FocusedRow.BackColor = UIColors.HighlightColor;
            m_SafeGridView.Appearance.FocusedRow.ForeColor = SystemColors.WindowText;
            m_SafeGridView.Appearance.FocusedRow.Options.UseBackColor = true;
            m_SafeGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            m_SafeGridView.Appearance.GroupRow.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            m_SafeGridView.Appearance.GroupRow.Options.UseFont = true;
            m_SafeGridView.Appearance.HideSelectionRow.BackColor = UIColors.HighlightColor;
            m_SafeGridView.Appearance.HideSelectionRow.ForeColor = SystemColors.WindowText;
            m_SafeGridView.Appearance.HideSelectionRow.Options.UseBackColor = true;
            m_SafeGridView.Appearance.HideSelectionRow.Options.UseForeColor = true;
            m_SafeGridView.Appearance.HorzLine.BackColor = SystemColors.Control;
            m_SafeGridView.Appearance.HorzLine.Options.UseBackColor = true;
            m_SafeGridView.Appearance.SelectedRow.BackColor = Color.FromArgb(255, 255, 192);
            m_SafeGridView.Appearance.SelectedRow.ForeColor = SystemColors.WindowText;
            m_SafeGridView.Appearance.SelectedRow.Options.UseBackColor = true;
            m_SafeGridView.Appearance.SelectedRow.Options.UseForeColor = true;
            m_SafeGridView.Appearance.VertLine.BackColor = SystemColors.ControlLight;
            m_SafeGridView.Appearance.VertLine.ForeColor = SystemColors.ControlLight;
            m_SafeGridView.Appearance.VertLine.Options.UseBackColor = true;
            m_SafeGridView.Appearance.VertLine.Options.UseForeColor = true;
            m_SafeGridView.AppearancePrint.GroupRow.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            m_SafeGridView.AppearancePrint.GroupRow.Options.UseFont = true;
            m_SafeGridView.AppearancePrint.GroupRow.Options.UseTextOptions = true;
            m_SafeGridView.AppearancePrint.GroupRow.TextOptions.HAlignment = HorzAlignment.Center;
            m_SafeGridView.AppearancePrint.Preview.TextOptions.VAlignment = VertAlignment.Center;
            m_SafeGridView.AppearancePrint.Row.Options.UseTextOptions = true;
            m_SafeGridView.AppearancePrint.Row.TextOptions.VAlignment = VertAlignment.Center;
            // The built-in focus rectangle is turned off; OnCustomDrawCell draws dotted focus
            // lines itself when keyboard mode is on.
            m_SafeGridView.FocusRectStyle = DrawFocusRectStyle.None;
            m_SafeGridView.GridControl = m_GridControl;
            m_SafeGridView.GroupCount = m_GroupingStyle;
            m_SafeGridView.GroupRowHeight = 30;
            m_SafeGridView.Name = "m_GridView";
            m_SafeGridView.OptionsBehavior.ImmediateUpdateRowPosition = false;
            m_SafeGridView.OptionsCustomization.AllowColumnMoving = false;
            m_SafeGridView.OptionsDetail.EnableMasterViewMode = false;
            m_SafeGridView.OptionsMenu.EnableColumnMenu = false;
            m_SafeGridView.OptionsPrint.UsePrintStyles = true;
            m_SafeGridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            // Multi-select is required for drag range selection and for Space and check box clicks
            // that act on every highlighted row.
            m_SafeGridView.OptionsSelection.MultiSelect = true;
            m_SafeGridView.OptionsView.GroupDrawMode = GroupDrawMode.Office2003;
            m_SafeGridView.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
            m_SafeGridView.OptionsView.ShowGroupPanel = false;
            m_SafeGridView.OptionsView.ShowHorizontalLines = DefaultBoolean.False;
            m_SafeGridView.OptionsView.ShowIndicator = false;
            m_SafeGridView.RowHeight = 16;

            // Columns are added after the view is configured and before EndInit, so the subclass
            // sees the final view settings.
            AddColumns();

            m_CheckEditResItem.LookAndFeel.UseDefaultLookAndFeel = false;
            m_CheckEditResItem.LookAndFeel.UseWindowsXPTheme = true;

            // Selected rows end up in the same highlight colour as the focused cell, focused row
            // and unfocused selection, replacing the earlier yellow SelectedRow colour.
            m_SafeGridView.Appearance.FocusedCell.BackColor = m_SafeGridView.Appearance.FocusedRow.BackColor =
                m_SafeGridView.Appearance.HideSelectionRow.BackColor = m_SafeGridView.Appearance.SelectedRow.BackColor = UIColors.HighlightColor;

            m_SafeGridView.OptionsView.ShowVerticalLines = DefaultBoolean.False;
            // With UseTabKey off, Tab leaves the grid instead of moving between cells.
            m_SafeGridView.OptionsNavigation.UseTabKey = false;
            m_SafeGridView.OptionsNavigation.AutoMoveRowFocus = true;
            m_SafeGridView.OptionsSelection.EnableAppearanceFocusedRow = true;
            (m_CheckEditResItem).EndInit();
            (m_SafeGridView).EndInit();
            (m_GridControl).EndInit();
        }

        /// <summary>
        /// The one column whose header shows the all/none check box; it is repainted whenever the
        /// ticked or selectable counts may have changed.
        /// </summary>
        protected abstract DevExpress.XtraGrid.Columns.GridColumn HeaderCheckBoxColumn { get; }

        /// <summary>
        /// Setting a different value switches the cursor: Hand for data rows (handle 0 or above),
        /// Default for group rows (negative) and for none (int.MinValue). OnMouseMove may override
        /// the cursor again right afterwards.
        /// </summary>
        public int MouseOverRowHandle
        {
            get { return m_MouseOverRowHandle; }
            set
            {
                if (m_MouseOverRowHandle != value)
                {
                    m_MouseOverRowHandle = value;
                    m_GridControl.Cursor = m_MouseOverRowHandle >= 0 ? Cursors.Hand : Cursors.Default;
                }
            }
        }

        /// <summary>
        /// A focus change clears the hover row, which resets the cursor to Default until the mouse
        /// moves again.
        /// </summary>
        private void gridView1_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            MouseOverRowHandle = int.MinValue;
        }

        private void InitializeEvents()
        {
            // A dedicated tooltip controller is created so GetActiveObjectInfo supplies every grid
            // tooltip.
            m_GridControl.ToolTipController = new DevExpress.Utils.ToolTipController();
            m_GridControl.ToolTipController.GetActiveObjectInfo += DefaultController_GetActiveObjectInfo;
            m_SafeGridView.FocusedRowChanged += gridView1_FocusedRowChanged;
            m_SafeGridView.SelectionChanged += OnGridViewSelectionChanged;
            m_SafeGridView.DoubleClick += OnGridViewDoubleClick;
            m_SafeGridView.GroupRowExpanded += OnGroupRowExpanded;
            m_SafeGridView.GroupRowCollapsed += OnGroupRowCollapsed;
            m_SafeGridView.CustomDrawCell += OnCustomDrawCell;
            m_SafeGridView.MouseMove += OnMouseMove;
            m_SafeGridView.CustomColumnSort += SortColumns;
            m_SafeGridView.MouseUp += OnMouseUp;
            m_SafeGridView.MouseDown += OnMouseDown;
            m_SafeGridView.KeyUp += OnGridViewKeyUp;
            m_SafeGridView.CustomDrawColumnHeader += OnCustomDrawColumnHeader;
            m_GridControl.Leave += OnGridControlLeave;
            m_GridControl.ProcessGridKey += OnProcessGridKey;
            m_GridControl.Enter += m_MainGrid_Enter;
            m_GridControl.Leave += m_MainGrid_Leave;
            m_GridControl.Paint += this.m_GridControl_CustomPaint;
            this.m_GridControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_GridControl_MouseDown);
            // Each mouse handler was added once above; removing and adding it again leaves each
            // one subscribed a single time.
            m_SafeGridView.MouseDown -= OnMouseDown;
            m_SafeGridView.MouseUp -= OnMouseUp;
            m_SafeGridView.MouseDown += OnMouseDown;
            m_SafeGridView.MouseUp += OnMouseUp;
        }

        /// <summary>
        /// Tooltips only appear over row cells. Keying the ToolTipControlInfo on the row handle
        /// makes the controller treat the whole row as one tooltip object.
        /// </summary>
        private void DefaultController_GetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            var hitInfo = m_SafeGridView.CalcHitInfo(e.ControlMousePosition);
            if (hitInfo.InRowCell)
            { 
                var difference = GetDifference(hitInfo.RowHandle);
                var tag = (ColumnTag)hitInfo.Column.Tag;

                if (TryGetToolTip(difference, tag, out var message))
                    e.Info = new DevExpress.Utils.ToolTipControlInfo(hitInfo.RowHandle, message);
            }
        }

        /// <summary>
        /// AssociatedUser cells show the user's own tooltip text, and none when that text is null;
        /// Warning cells defer to the data loss check; every other column has no tooltip.
        /// </summary>
        private bool TryGetToolTip(IDifference difference, ColumnTag tag, out string message)
        {
            switch (tag)
            {
                case ColumnTag.AssociatedUser:
                    message = difference.AssociatedUser.ToolTip;
                    return message != null;
                case ColumnTag.Warning:
                    return TryGetDataLossWarningToolTip(difference, out message);
                default:
                    message = null;
                    return false;
            }
        }

        /// <summary>
        /// Only IDatabaseObjectIdDifference values can warn. The engine's specific message is
        /// discarded and a fixed data loss string is shown instead.
        /// </summary>
        private bool TryGetDataLossWarningToolTip(IDifference difference, out string message)
        {
            if (difference is IDatabaseObjectIdDifference databaseObjectIdDifference &&
                databaseObjectIdDifference.TryGetDataLossMessage(out var _))
            {
                message = UiStrings.CommitNotification_DataLossWarning;
                return true;
            }

            message = null;
            return false;
        }

        /// <summary>
        /// Repainting on focus changes matters because the dotted focus lines are drawn only while
        /// the grid has focus.
        /// </summary>
        private void m_MainGrid_Leave(object sender, EventArgs e)
        {
            m_GridControl.Invalidate();
        }

        private void m_MainGrid_Enter(object sender, EventArgs e)
        {
            m_GridControl.Invalidate();
        }

        /// <summary>
        /// Runs after the grid paints, so the subclass's filter summary is drawn over the rows.
        /// </summary>
        private void m_GridControl_CustomPaint(object sender, PaintEventArgs e)
        {
            DrawFilterSummary(e);
        }
        protected abstract void DrawFilterSummary(PaintEventArgs e);

        /// <summary>
        /// This is the grid control's own MouseDown, forwarded to the subclass, separate from the
        /// view-level OnMouseDown wired to m_SafeGridView.
        /// </summary>
        private void m_GridControl_MouseDown(object sender, MouseEventArgs e)
        {
            this.HandleMouseDown(e);
        }
        protected abstract void HandleMouseDown(System.Windows.Forms.MouseEventArgs args);
        
        /// <summary>
        /// Every sort comparison is delegated to the subclass; Handled tells the grid to use
        /// e.Result instead of its default comparison.
        /// </summary>
        private void SortColumns(object sender, CustomColumnSortEventArgs e)
        {
            e.Result = (CompareRows(e));
            e.Handled = true;
        }

        protected abstract int CompareRows(CustomColumnSortEventArgs e);

        /// <summary>
        /// On a header press it stores the click point and, if it falls within the last drawn check
        /// box bounds, toggles all inclusion and marks the DevExpress event handled. Later, when a
        /// mouse move leaves the headers after such a click, the stored point is cleared and the
        /// header repainted so the hover look goes away. The assignment inside the condition runs
        /// only when mouseDown is true, because &amp;&amp; short-circuits.
        /// </summary>
        private void HandleHeaderCheckBox(GridHitInfo ghi, MouseEventArgs e, bool mouseDown)
        {
            if (ghi.InColumn)
            {
                if (mouseDown && IsHeaderCheckBoxClicked(m_MousePosition = new Point(e.X, e.Y)))
                {
                    SelectAllNone();
                    var arguments = e as DXMouseEventArgs;

                    if (arguments != null) arguments.Handled = true;
                    m_InCheckBoxColumnHeader = true;
                }
            }
            else
            {
                if (m_InCheckBoxColumnHeader)
                {
                    m_MousePosition = new Point(0, 0);
                    m_SafeGridView.InvalidateColumnHeader(HeaderCheckBoxColumn);
                    m_InCheckBoxColumnHeader = false;
                }
            }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            var hitInfo = m_SafeGridView.CalcHitInfo(e.X, e.Y);
            HandleHeaderCheckBox(hitInfo, e, false);
            if (hitInfo.InRow)
            {
                // Negative handles are group rows; clearing the hover point and repainting the row
                // removes any check box hover drawing on it.
                if (hitInfo.RowHandle < 0)
                {
                    m_MousePosition = new Point(0,0);
                    m_SafeGridView.InvalidateRow(hitInfo.RowHandle);
                }
                MouseOverRowHandle = hitInfo.RowHandle;
                int rowHandle = hitInfo.RowHandle;
                // While the left button is held, each move onto a new row re-selects the range
                // from the press row to this row. The flag stops OnGridViewSelectionChanged from
                // raising the unselectable event mid-drag; OnMouseUp raises it once at the end.
                if (m_CurrentRowHandle != rowHandle && e.Button == MouseButtons.Left)
                {
                    m_CurrentRowHandle = rowHandle;
                    try
                    {
                        m_SelectionChangingDueToMouseMove = true;
                        SelectRows(this.m_SafeGridView, this.m_StartRowHandle, this.m_CurrentRowHandle);
                    }
                    finally
                    {
                        m_SelectionChangingDueToMouseMove = false;
                    }
                }

                // The filter summary sentinel row is only clickable inside m_EditFilterBounds, so
                // elsewhere on that row the cursor is Default; all other rows show Hand.
                var gridView = (GridView)m_GridControl.MainView;
                if (hitInfo.InRow && gridView.GetRow(hitInfo.RowHandle) is FilterSummarySentinel && !m_EditFilterBounds.Contains(e.Location))
                {
                    m_GridControl.Cursor = Cursors.Default;
                }
                else
                {
                    m_GridControl.Cursor = Cursors.Hand;
                }
            }
            else
            {
                m_GridControl.Cursor = Cursors.Default;
                MouseOverRowHandle = int.MinValue;
            }
        }

        /// <summary>
        /// Replaces the selection with the inclusive range between two data rows, e.g. start 2 and
        /// end 5 selects rows 2 to 5. It does nothing when either handle is negative, so drags
        /// touching a group row or starting outside the rows select nothing.
        /// </summary>
        private static void SelectRows(ColumnView view, int startRow, int endRow)
        {
            if (startRow > -1 && endRow > -1)
            {
                view.BeginSelection();
                view.ClearSelection();
                view.SelectRange(startRow, endRow);
                view.EndSelection();
            }
        }

        protected abstract void CustomDrawCell(RowCellCustomDrawEventArgs e);

        protected abstract string GetCustomText(int rowHandle, GridColumn gc);

        /// <summary>
        /// The subclass paints the cell first, then a ControlLight line is drawn along the cell's
        /// bottom edge, one pixel wider on the left, which replaces the disabled horizontal grid
        /// lines.
        /// </summary>
        private void OnCustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            CustomDrawCell(e);
            var BottomLeft = new Point(((CustomDrawEventArgs)e).Bounds.Left - 1, ((CustomDrawEventArgs)e).Bounds.Bottom);
            var BottomRight = new Point(((CustomDrawEventArgs)e).Bounds.Right, ((CustomDrawEventArgs)e).Bounds.Bottom);
            ((CustomDrawEventArgs)e).Graphics.DrawLine(SystemPens.ControlLight, BottomLeft, BottomRight);
            // Dotted lines on the top and just above the bottom edge mark the focused row only
            // when the grid has focus, that row is highlighted, and keyboard mode is on.
            if (m_GridControl.Focused && m_SafeGridView.IsRowSelected(e.RowHandle) && e.RowHandle == m_SafeGridView.FocusedRowHandle &&
                m_ShowFocusRectangles)
            {
                var TopLeft = new Point(((CustomDrawEventArgs)e).Bounds.Left - 1, ((CustomDrawEventArgs)e).Bounds.Top);
                var TopRight = new Point(((CustomDrawEventArgs)e).Bounds.Right, ((CustomDrawEventArgs)e).Bounds.Top);
                var BottomLeftInterior = new Point(((CustomDrawEventArgs)e).Bounds.Left - 1, ((CustomDrawEventArgs)e).Bounds.Bottom - 1);
                var BottomRightInterior = new Point(((CustomDrawEventArgs)e).Bounds.Right, ((CustomDrawEventArgs)e).Bounds.Bottom - 1);
                using (var p = new Pen(SystemColors.WindowText))
                {
                    p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    ((CustomDrawEventArgs)e).Graphics.DrawLine(p, TopLeft, TopRight);
                    ((CustomDrawEventArgs)e).Graphics.DrawLine(p, BottomLeftInterior, BottomRightInterior);
                }
            }
        }
        
        /// <summary>
        /// Records whether a group is expanded; it only updates m_CurrentGroupState and never
        /// expands or collapses rows. A null group means every group: it walks handles -1, -2, …
        /// while they are valid group rows, stopping at the first non-group row, and records each
        /// non-null group value.
        /// </summary>
        private void SetStateOfGroup(object group, bool expanded)
        {
            if (group == null)
            {
                for (int i = -1; m_SafeGridView.IsValidRowHandle(i); i--)
                {
                    if (m_SafeGridView.IsGroupRow(i) == false)
                        break;

                    object grp = m_SafeGridView.GetGroupRowValue(i);
                    if (grp != null)
                        SetStateOfGroup(grp, expanded);
                }
                return;
            }
            Dictionary<object, bool> dict = null;
            if (m_CurrentGroupState.ContainsKey(m_GroupingStyle))
                dict = m_CurrentGroupState[m_GroupingStyle];
            if (dict == null)
                dict = m_CurrentGroupState[m_GroupingStyle] = new Dictionary<object, bool>();
            dict[group] = expanded;
        }

        /// <summary>
        /// A null group value with a real row handle is ignored; a null value with handle
        /// int.MinValue reaches SetStateOfGroup as null, which records every group as collapsed.
        /// </summary>
        void OnGroupRowCollapsed(object sender, RowEventArgs e)
        {
            var RowValue = m_SafeGridView.GetGroupRowValue(e.RowHandle);
            if (RowValue == null && e.RowHandle != int.MinValue)
                return;
            SetStateOfGroup(RowValue, false);
        }

        /// <summary>
        /// Same rules as the collapse handler, recording expanded instead.
        /// </summary>
        void OnGroupRowExpanded(object sender, RowEventArgs e)
        {
            var RowValue = m_SafeGridView.GetGroupRowValue(e.RowHandle);
            if (RowValue == null && e.RowHandle != int.MinValue)
                return;
            SetStateOfGroup(RowValue, true);
        }

        /// <summary>
        /// Double-clicks on group rows and on column headers are marked handled so the grid skips
        /// its default handling; double-clicks on data rows pass through.
        /// </summary>
        private void OnGridViewDoubleClick(object sender, EventArgs e)
        {
            var arguments = (DXMouseEventArgs)e;
            var hitInfo = m_SafeGridView.CalcHitInfo(arguments.X, arguments.Y);
            if (hitInfo.InRow)
            {
                if (hitInfo.RowHandle < 0)
                {
                    arguments.Handled = true;
                }
            }
            else if (hitInfo.InColumn)
            {
                arguments.Handled = true;
            }
        }

        /// <summary>
        /// Any key release enters keyboard mode. Ctrl+A highlights every row, while plain A toggles
        /// inclusion of everything. Right and Left expand or collapse a focused group row. Space
        /// toggles inclusion. Every key release ends marked handled.
        /// </summary>
        private void OnGridViewKeyUp(object sender, KeyEventArgs e)
        {
            if (!m_ShowFocusRectangles)
            {
                m_ShowFocusRectangles = true;
                m_SafeGridView.Invalidate();
                
            }

            if ((e.KeyCode & Keys.KeyCode) == Keys.A && e.Modifiers == Keys.Control)
            {
                m_SafeGridView.SelectAll();
                e.Handled = true;
            }
            else if ((e.KeyCode & Keys.KeyCode) == Keys.A)
            {
                SelectAllNone();
                e.Handled = true;
            }
            else if ((e.KeyCode & Keys.KeyCode) == Keys.Right)
            {
                // A negative focused handle means the focus is on a group row; data rows ignore
                // Right and Left.
                if (m_SafeGridView.FocusedRowHandle < 0)
                {
                    m_SafeGridView.RefreshRow(m_SafeGridView.FocusedRowHandle);
                    if (!m_SafeGridView.GetRowExpanded(m_SafeGridView.FocusedRowHandle))
                        m_SafeGridView.ExpandGroupRow(m_SafeGridView.FocusedRowHandle);
                }
                e.Handled = true;
            }
            else if ((e.KeyCode & Keys.KeyCode) == Keys.Left)
            {
                if (m_SafeGridView.FocusedRowHandle < 0)
                {
                    m_SafeGridView.RefreshRow(m_SafeGridView.FocusedRowHandle);
                    if (m_SafeGridView.GetRowExpanded(m_SafeGridView.FocusedRowHandle))
                        m_SafeGridView.CollapseGroupRow(m_SafeGridView.FocusedRowHandle);
                }
                e.Handled = true;
            }
            else if ((e.KeyCode & Keys.KeyCode) == (Keys.Space))
            {
                // Space on a group row ticks all of its children, or unticks them when every
                // selectable child is already ticked.
                if (m_SafeGridView.IsGroupRow(m_SafeGridView.FocusedRowHandle))
                    HandleGroupRowCheckBox(null, m_SafeGridView.FocusedRowHandle);
                else if (GetDifference(m_SafeGridView.FocusedRowHandle).CanBeSelected)
                {
                    // The highlighted rows are only walked when the focused data row itself can be
                    // selected.
                    var selectedRows = m_SafeGridView.GetSelectedRows();
                    // Returning here happens before BeginUpdate, so no EndUpdate is left
                    // unmatched.
                    if (selectedRows == null) return;
                    m_SafeGridView.BeginUpdate();
                    // This is simply a count of includes minus excludes so that we can decide what to do when user presses "Space" key.
                    var count = 0;
                    foreach (var r in selectedRows)
                    {
                        // Negative handles are group rows and do not count, but they are still
                        // passed to HandleKeyboardSelection below.
                        if (r >= 0)
                        {
                            var diff = GetDifference(r);
                            if (diff.CanBeSelected)
                            {
                                if (diff.Selected)
                                    count++;   //if they're all included, we try to exclude them all
                                else
                                    count--;   //if they're all excluded, we try to include them all
                            }
                        }
                        e.Handled = true;
                    }
                    // The value passed on is true only when unticked rows outnumber ticked ones.
                    // Example: 1 ticked and 2 unticked give count -1, so true; 2 ticked and 2
                    // unticked give 0, so false.
                    var exclude = count < 0;    // if count > 0, then all are included so try to exclude, if count <= 0 include        
                    foreach (var r in selectedRows)
                    {
                        this.HandleKeyboardSelection(r, exclude);
                    }
                    m_SafeGridView.EndUpdate();
                }
                else
                {
                    // The focused data row cannot be included, so the container is told instead.
                    InvokeTriedToSelectUnselectableDifference(EventArgs.Empty);
                }

                e.Handled = true;
            }
            e.Handled = true;
        }

        protected abstract void HandleKeyboardSelection(int rowHandle, bool checkState);

        /// <summary>
        /// Fires on every highlight change with the differences for all highlighted handles,
        /// including group row handles, so GetDifference must accept them. The unselectable check
        /// is skipped during drag selection.
        /// </summary>
        private void OnGridViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Reporter.Do(() =>
            {
                var differences = Array.ConvertAll(m_SafeGridView.GetSelectedRows(), GetDifference);
                FireHighlightChanged(differences);
                if (!m_SelectionChangingDueToMouseMove)
                    FireIfHighlightedUnselectedableDifference();
            });
        }

        /// <summary>
        /// The empty BeginUpdate and EndUpdate pair makes the view refresh when the grid loses
        /// focus.
        /// </summary>
        private void OnGridControlLeave(object sender, EventArgs e)
        {
            m_SafeGridView.BeginUpdate();
            m_SafeGridView.EndUpdate();
        }

        /// <summary>
        /// Other column headers are left to the default painter. For the check box column, the
        /// normal header is painted first, then, only when something is selectable, a check box
        /// reflecting the ticked and selectable counts is drawn 2 pixels in from the left. Its
        /// bounds are stored for IsHeaderCheckBoxClicked.
        /// </summary>
        private void OnCustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
        {
            if (e.Column != HeaderCheckBoxColumn)
            {
                e.Handled = false;
                return;
            }
            e.Painter.DrawObject(e.Info);
            if (SelectableItemsCount > 0)
            {
                var checkState = GetCheckStateFromCounts(SelectedItems.Count, SelectableItemsCount);
                DrawCheckBox(m_CheckEditResItem, e.Graphics, e.Cache, new Rectangle(e.Bounds.X + 2, e.Bounds.Y, e.Bounds.Width - 2, e.Bounds.Height), ObjectState.Normal, checkState, out m_HeaderCheckBoxBounds);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Maps a grid row handle to its difference; the selection and keyboard code call it for
        /// any highlighted or focused handle.
        /// </summary>
        protected abstract IDifference GetDifference(int selectedRow);
        protected abstract IList<IDifference> SelectedItems { get; }
        protected abstract IList<IDifference> Differences { get; }
        /// <summary>
        /// Together with SelectedItems.Count, this sets the header check box state and the all/none
        /// toggle direction.
        /// </summary>
        protected abstract int SelectableItemsCount { get; }

        /// <summary>
        /// Tests a 1×1 pixel rectangle at the point against the last drawn check box; empty bounds,
        /// as before the header is first drawn, never count as a hit.
        /// </summary>
        private bool IsHeaderCheckBoxClicked(Point mousePoint)
        {
            return !m_HeaderCheckBoxBounds.IsEmpty && m_HeaderCheckBoxBounds.IntersectsWith(new Rectangle(mousePoint.X, mousePoint.Y, 1, 1));
        }

        /// <summary>
        /// Configures the shared repository item for three states, computes the editor's best-fit
        /// size and centres a box of that size in r. Example: r = (10,0,40,16) and a 13×13 best fit
        /// give a box at x = (40−13)/2+10 = 23, y = (16−13)/2 = 1. If the stored click point is
        /// inside that box, it is passed on for hover painting. The centred box, not r, is returned
        /// as the hit area; an empty rectangle is returned when edit is null or the view info or
        /// painter is not the expected type.
        /// </summary>
        protected void DrawCheckBox(RepositoryItemCheckEdit edit, Graphics g, GraphicsCache gc, Rectangle r, ObjectState objectState, CheckState checkState, out Rectangle resultCheckBoxBounds)
        {
            if (edit == null)
            {
                resultCheckBoxBounds = new Rectangle();
                return;
            }
            edit.AllowGrayed = true;
            edit.CheckStyle = CheckStyles.UserDefined;
            // These settings change the shared repository item itself, so any other cell that uses
            // it also sees the last drawn state.
            edit.ValueChecked = checkState;
            var vi = edit.CreateViewInfo() as DevExpress.XtraEditors.ViewInfo.CheckEditViewInfo;
            var painter = edit.CreatePainter() as CheckEditPainter;
            if (vi != null && painter != null)
            {
                var s = vi.CalcBestFit(g);
                var pointer = new Rectangle((r.Width - s.Width) / 2 + r.X, (r.Height - s.Height) / 2 + r.Y, s.Width, s.Height);
                var control = new Rectangle(m_MousePosition, new Size(1, 1));
                if (control.IntersectsWith(pointer))
                    vi.MousePosition = m_MousePosition;
                vi.Bounds = r;
                vi.CalcViewInfo(g);
                vi.CheckInfo.State = objectState;
                vi.EditValue = edit.GetValueByState(checkState);
                var args = new ControlGraphicsInfoArgs(vi, gc, r);
                painter.Draw(args);
                resultCheckBoxBounds = pointer;
            }
            else
            {
                resultCheckBoxBounds = new Rectangle();
            }
        }

        /// <summary>
        /// Paints text in colour c and returns its best-fit width so callers can place the next
        /// element after it; returns 0 and draws nothing if the view info or painter is not the
        /// expected type.
        /// </summary>
        protected int DrawText(RepositoryItemTextEdit text, Graphics g, GraphicsCache gc, Rectangle r, string t, Color c)
        {
            var vi = text.CreateViewInfo() as DevExpress.XtraEditors.ViewInfo.TextEditViewInfo;
            var painter = text.CreatePainter() as TextEditPainter;
            ControlGraphicsInfoArgs args;
            if (vi != null && painter != null)
            {
                vi.EditValue = t;
                vi.PaintAppearance.Options.UseForeColor = true;
                vi.PaintAppearance.ForeColor = c;
                vi.Bounds = r;
                vi.CalcViewInfo(g);
                args = new ControlGraphicsInfoArgs(vi, gc, r);
                painter.Draw(args);
                return vi.CalcBestFit(g).Width;
            }
            return 0;
        }

        /// <summary>
        /// Like DrawText but for hyperlink text with the editor's own colour; it returns the
        /// best-fit width, or 0 when nothing was drawn.
        /// </summary>
        protected int DrawHyperLink(RepositoryItemHyperLinkEdit hyperLink, Graphics g, GraphicsCache gc, Rectangle r, string t)
        {
            var vi = hyperLink.CreateViewInfo() as DevExpress.XtraEditors.ViewInfo.HyperLinkEditViewInfo;
            var painter = hyperLink.CreatePainter() as HyperLinkEditPainter;
            if (vi != null && painter != null)
            {
                vi.EditValue = t;
                vi.Bounds = r;
                vi.CalcViewInfo(g);
                var args = new ControlGraphicsInfoArgs(vi, gc, r);
                painter.Draw(args);
                return vi.CalcBestFit(g).Width;
            }
            return 0;
        }

        /// <summary>
        /// Any mouse press leaves keyboard mode. Presses already handled, e.g. a header check box
        /// click, are skipped. A left press records the start and current rows for drag selection;
        /// the row and column tag used by OnMouseUp are recorded only for presses inside a row
        /// cell.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (m_ShowFocusRectangles)
            {
                m_ShowFocusRectangles = false;
                m_SafeGridView.Invalidate();

            }
            var args = DXMouseEventArgs.GetMouseArgs(e);
            if (args.Handled) return;
            var hitInfo = m_SafeGridView.CalcHitInfo(e.X, e.Y);
            if (e.Button == MouseButtons.Left)
            {
                HandleHeaderCheckBox(hitInfo, e, true);
                m_StartRowHandle = hitInfo.RowHandle;
                m_CurrentRowHandle = hitInfo.RowHandle;
                if (hitInfo.InRowCell)
                {
                    m_MouseDownRowHandle = (hitInfo.RowHandle);
                    m_MouseDownColumnTag = (ColumnTag)hitInfo.Column.Tag;
                }
            }
        }

        /// <summary>
        /// Acts only after a left press inside a cell. The clicked cell's action runs only if the
        /// release is on the same row and column as the press, with no drag to another row.
        /// Afterwards, the clicked data row and each related change are scrolled into view, and the
        /// drag and press handles are cleared for any button.
        /// </summary>
        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            var args = DXMouseEventArgs.GetMouseArgs(e);
            m_MousePosition = new Point(0, 0);
            if (m_MouseDownRowHandle != int.MinValue)
            {
                if (m_CurrentRowHandle != int.MinValue)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        var hitInfo = m_SafeGridView.CalcHitInfo(args.X, args.Y);
                        if (hitInfo.InRowCell && m_MouseDownRowHandle == m_CurrentRowHandle && m_MouseDownColumnTag == (ColumnTag)hitInfo.Column.Tag)
                        {
                            var columnTag = (ColumnTag)hitInfo.Column.Tag;
                            var difference = GetDifference(m_MouseDownRowHandle);
                            // Ticking the box acts on every highlighted row when the clicked row
                            // can be selected. An unselectable row that is not ticked raises the
                            // unselectable event. An unselectable row that is already ticked does
                            // nothing more.
                            if (columnTag == ColumnTag.Selected)
                            {
                                var exclude = difference.Selected;
                                // If this row can be included or excluded, then SelectMultipleRows will do that for all the rows in the selection.
                                if (difference.CanBeSelected)
                                    SelectMultipleRows(hitInfo, !exclude);
                                else if (!exclude)
                                    InvokeTriedToSelectUnselectableDifference(EventArgs.Empty);

                                args.Handled = true;
                            }
                            else if (columnTag == ColumnTag.ChangeType)
                            {
                                // Clicking the change type of an unresolved conflict reports an
                                // unselectable difference.
                                if (difference is IConflictedDifference conflictedDifference && !EngineUtils.IsResolved(conflictedDifference.ConflictResolution))
                                    InvokeTriedToSelectUnselectableDifference(EventArgs.Empty);
                            }
                            else if (columnTag == ColumnTag.AssociatedUser)
                            {
                                // A null help resource id means this user has no interactive help,
                                // so nothing opens.
                                string resourceId = difference.AssociatedUser.InteractiveHelpResourceId;
                                if (resourceId != null)
                                    HoneycombHelpSystem.ShowModelessInteractiveHelp(Parent, resourceId, false);
                            }

                        }
                        if (m_SafeGridView.IsValidRowHandle(hitInfo.RowHandle) && hitInfo.RowHandle >= 0)
                        {
                            var difference = GetDifference(hitInfo.RowHandle);
                            // GetRowHandleFromDiff returns int.MinValue for differences not in the
                            // current rows.
                            m_SafeGridView.MakeRowVisible(GetRowHandleFromDiff(difference), false);
                            foreach (var change in difference.RelatedChanges)
                            {
                                m_SafeGridView.MakeRowVisible(GetRowHandleFromDiff(change), false);
                            }
                        }
                        if (hitInfo.InRow)
                        {
                            if (hitInfo.RowHandle < 0) args.Handled = true;
                        }
                        // Raised here once after a click or drag, since it was suppressed while
                        // dragging.
                        FireIfHighlightedUnselectedableDifference();
                    }
                }
                m_MouseDownRowHandle = int.MinValue;
                m_StartRowHandle = int.MinValue;
                m_CurrentRowHandle = int.MinValue;
            }
        }
        /// <summary>
        /// If the clicked row is not highlighted, SelectRow adds it to the existing highlight, so
        /// the action covers both. Each row and its parent group row are repainted so the group's
        /// aggregate check state is redrawn. Subclass events are disabled for the duration of the
        /// bulk change.
        /// </summary>
        private void SelectMultipleRows(GridHitInfo gridHitInfo, bool include)
        {
            DisableRaisingEvents();
            int[] selectedRows = m_SafeGridView.GetSelectedRows();
            if (!selectedRows.Contains(m_CurrentRowHandle))
            {
                m_SafeGridView.SelectRow(m_CurrentRowHandle);
                selectedRows = m_SafeGridView.GetSelectedRows();
            }

            foreach (int row in selectedRows)
            {
                HandleInclusionExclusion(gridHitInfo.Column, row, include);
                m_SafeGridView.InvalidateRow(row);
                int parentRow = m_SafeGridView.GetParentRowHandle(row);
                if (parentRow != int.MinValue)
                    m_SafeGridView.InvalidateRow(parentRow);
            }

            EnableRaisingEvents();
        }

        /// <summary>
        /// Applies a tick or untick for one row in the given column; callers pass data row handles
        /// and, from ChangeAllInGroup, any child handle.
        /// </summary>
        protected abstract void HandleInclusionExclusion(GridColumn gc, int rowHandle, bool include);

        /// <summary>
        /// Reads the view's non-public fViewInfo field through reflection, which depends on that
        /// private field existing under that name in the DevExpress GridView.
        /// </summary>
        private static GridViewInfo GetGridViewInfo(GridView view)
        {
            return typeof(GridView).GetField("fViewInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view) as GridViewInfo;
        }

        /// <summary>
        /// Ctrl+Space is swallowed, as is any Ctrl key on a data row. Home and End move to the
        /// first or last row of the focused row's group. PageUp and PageDown move by the number of
        /// rows currently laid out but stay inside the focused row's group. Each move replaces the
        /// selection with the new row.
        /// </summary>
        private void OnProcessGridKey(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space && e.Modifiers == Keys.Control)
            {
                e.Handled = true;
                return;
            }
            if (!m_SafeGridView.IsGroupRow(m_SafeGridView.FocusedRowHandle) && e.Modifiers == Keys.Control)
            {
                e.Handled = true;
                return;
            }
            if (e.KeyCode == Keys.Home)
            {
                var focusedRow = m_SafeGridView.FocusedRowHandle;
                m_SafeGridView.ClearSelection();
                var parentHandle = m_SafeGridView.GetParentRowHandle(focusedRow);
                var firstRowInGroup = m_SafeGridView.GetChildRowHandle(parentHandle, 0);
                // Without a child in the parent group, Home falls back to data row 0.
                if (firstRowInGroup != int.MinValue)
                {
                    m_SafeGridView.FocusedRowHandle = firstRowInGroup;
                    m_SafeGridView.SelectRow(firstRowInGroup);
                    m_SafeGridView.MakeRowVisible(parentHandle, false);
                }
                else
                {
                    var firstRow = 0;
                    m_SafeGridView.FocusedRowHandle = firstRow;
                    m_SafeGridView.SelectRow(firstRow);
                }
                e.Handled = true;
                return;
            }
            if (e.KeyCode == Keys.End)
            {
                var focusedRow = m_SafeGridView.FocusedRowHandle;
                m_SafeGridView.ClearSelection();
                var parentHandle = m_SafeGridView.GetParentRowHandle(focusedRow);
                var numberInGroup = m_SafeGridView.GetChildRowCount(parentHandle);
                var lastRowInGroup = m_SafeGridView.GetChildRowHandle(parentHandle, numberInGroup - 1);
                // Without a last child in the parent group, End falls back to the last row index,
                // RowCount − 1.
                if (lastRowInGroup != int.MinValue)
                {
                    m_SafeGridView.FocusedRowHandle = lastRowInGroup;
                    m_SafeGridView.SelectRow(lastRowInGroup);
                    m_SafeGridView.MakeRowVisible(lastRowInGroup, false);
                }
                else
                {
                    var lastRow = m_SafeGridView.RowCount - 1;
                    m_SafeGridView.FocusedRowHandle = lastRow;
                    m_SafeGridView.SelectRow(lastRow);
                }
                e.Handled = true;
                return;
            }
            if (e.KeyCode == Keys.Next || e.KeyCode == Keys.Prior)
            {
                var focusedRow = m_SafeGridView.FocusedRowHandle;
                var parentHandle = m_SafeGridView.GetParentRowHandle(focusedRow);
                var viewInfo = GetGridViewInfo(m_SafeGridView);
                this.Text = viewInfo.RowsInfo.Count.ToString();
                // The page size is the count of laid-out row entries, group rows included.
                var dataVisibleRows = viewInfo.RowsInfo.Count;
                int newRow;
                // From a data row the move is clamped to the data range; from a group row
                // (negative handle), PageUp goes to the group's first child and PageDown to the
                // child at the page-size index.
                if (e.KeyCode == Keys.Prior)
                    newRow = focusedRow < 0 ? m_SafeGridView.GetChildRowHandle(parentHandle, 0) : Math.Max(0, focusedRow - dataVisibleRows);
                else
                    newRow = focusedRow < 0 ? m_SafeGridView.GetChildRowHandle(parentHandle, dataVisibleRows) : Math.Min(m_SafeGridView.RowCount - 1, focusedRow + dataVisibleRows);
                // Any result that is invalid or lies in a different group snaps to the first or
                // last child of the current group. Example: focused row 10 with 8 visible rows
                // gives 18 on PageDown; if row 18 has a different parent, the last child of the
                // current group is used.
                if (newRow < 0 || newRow == int.MinValue || !m_SafeGridView.IsValidRowHandle(newRow) || parentHandle != m_SafeGridView.GetParentRowHandle(newRow))
                    newRow = e.KeyCode == Keys.Prior ? m_SafeGridView.GetChildRowHandle(parentHandle, 0) : m_SafeGridView.GetChildRowHandle(parentHandle, m_SafeGridView.GetChildRowCount(parentHandle) - 1);
                if (newRow != int.MinValue)
                {
                    m_SafeGridView.ClearSelection();
                    m_SafeGridView.FocusedRowHandle = newRow;
                    m_SafeGridView.SelectRow(newRow);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Clicking cycles Unchecked or Indeterminate to Checked, and Checked to Unchecked.
        /// </summary>
        private static CheckState GetNextCheckState(CheckState cs)
        {
            switch (cs)
            {
                case CheckState.Checked:
                    return CheckState.Unchecked;
                case CheckState.Unchecked:
                case CheckState.Indeterminate:
                    return CheckState.Checked;
                default:
                    return CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Examples: (5,5) gives Checked, (0,5) Unchecked, (2,5) Indeterminate; (0,0) gives
        /// Unchecked because an empty total never counts as all checked.
        /// </summary>
        protected static CheckState GetCheckStateFromCounts(int count, int totalCount)
        {
            if (count == totalCount && totalCount > 0)
                return CheckState.Checked;
            return count == 0 ? CheckState.Unchecked : CheckState.Indeterminate;
        }

        /// <summary>
        /// Counts the selectable and ticked direct data children, skipping negative (nested group)
        /// handles, then applies the next check state to the whole group. Example: 2 of 4 ticked is
        /// Indeterminate, so all are included; 4 of 4 is Checked, so all are excluded; no
        /// selectable children gives Unchecked, so all are included.
        /// </summary>
        private void HandleGroupRowCheckBox(GridColumn gc, int rowHandle)
        {
            int selectedCount = 0, selectableCount = 0;
            int childCount = m_SafeGridView.GetChildRowCount(rowHandle);
            for (int i = 0; i < childCount; i++)
            {
                int handle = m_SafeGridView.GetChildRowHandle(rowHandle, i);
                if (handle < 0)
                    continue;
                var diff = GetDifference(handle);
                if (diff.CanBeSelected)
                {
                    selectableCount++;
                    if (diff.Selected)
                        selectedCount++;
                }
            }
            DoIncludeExclude(gc, rowHandle, false, (GetNextCheckState(GetCheckStateFromCounts(selectedCount, selectableCount)) == CheckState.Checked));
            m_SafeGridView.RefreshRow(rowHandle);
        }

        /// <summary>
        /// With isSelection true, every highlighted row is changed in one update batch and
        /// groupRowHandle is ignored; otherwise every child of the group is changed.
        /// </summary>
        private void DoIncludeExclude(GridColumn gc, int groupRowHandle, bool isSelection, bool include)
        {
            if (isSelection)
            {
                m_SafeGridView.BeginUpdate();
                foreach (var r in m_SafeGridView.GetSelectedRows())
                {
                    this.HandleInclusionExclusion(gc, r, include);
                }
                m_SafeGridView.EndUpdate();
                return;
            }
            this.ChangeAllInGroup(gc, groupRowHandle, include);
        }

        /// <summary>
        /// Unlike the counting loop in HandleGroupRowCheckBox, every child handle, including
        /// unselectable rows and nested group handles, is passed to the subclass, which decides
        /// what each one accepts.
        /// </summary>
        private void ChangeAllInGroup(GridColumn gc, int rowHandle, bool include)
        {
            m_SafeGridView.BeginUpdate();
            int childCount = m_SafeGridView.GetChildRowCount(rowHandle);
            for (int i = 0; i < childCount; i++)
            {
                int handle = m_SafeGridView.GetChildRowHandle(rowHandle, i);
                HandleInclusionExclusion(gc, handle, include);
            }
            m_SafeGridView.EndUpdate();
        }

        private void FireHighlightChanged(IDifference[] differences)
        {
            HighlightedDifferenceChanged?.Invoke(this, new HighlightedDifferenceChangedEventArgs(differences));
        }

        public event EventHandler<EventArgs> TriedToSelectUnselectableDifference;

        private void InvokeTriedToSelectUnselectableDifference(EventArgs e)
        {
            TriedToSelectUnselectableDifference?.Invoke(this, e);
        }

        public event EventHandler<EventArgs> HighlightedUnselectedableDifference;

        private void InvokeHighlightedUnselectedableDifference(EventArgs e)
        {
            HighlightedUnselectedableDifference?.Invoke(this, e);
        }

        /// <summary>
        /// Fires once if at least one highlighted row maps to a difference that cannot be included.
        /// </summary>
        private void FireIfHighlightedUnselectedableDifference()
        {
            if (Array.ConvertAll(m_SafeGridView.GetSelectedRows(), GetDifference).Any(diff => !diff.CanBeSelected))
                InvokeHighlightedUnselectedableDifference(EventArgs.Empty);
        }

        #region groups handling

        /// <summary>
        /// Walks top-level group handles -1, -2, … while they are group rows, expanding groups
        /// saved as expanded and collapsing all others, new groups included. Example: saved {A:
        /// true, B: false} with new groups A, B and C expands A and collapses B and C. The current
        /// state is then reset to a copy of the saved entry so later events build on it.
        /// </summary>
        private void RestoreGroupState()
        {
            SuspendLayout();
            try
            {
                if (m_SavedGroupState != null)
                {

                    var bEntry = m_SavedGroupState != null && m_SavedGroupState.ContainsKey(m_GroupingStyle)
                                     ? m_SavedGroupState[m_GroupingStyle]
                                     : new Dictionary<object, bool>();
                    for (var rowHandle = -1; m_SafeGridView.IsValidRowHandle(rowHandle); rowHandle--)
                    {
                        if (!m_SafeGridView.IsGroupRow(rowHandle))
                        {
                            break;
                        }
                        var text = m_SafeGridView.GetGroupRowValue(rowHandle);
                        if (bEntry.ContainsKey(text) && bEntry[text])
                            m_SafeGridView.ExpandGroupRow(rowHandle);
                        else
                            m_SafeGridView.CollapseGroupRow(rowHandle);
                    }
                    m_CurrentGroupState[m_GroupingStyle] = new Dictionary<object, bool>(bEntry);
                }
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Copies each inner dictionary so later expand and collapse events, which change
        /// m_CurrentGroupState, cannot alter the snapshot.
        /// </summary>
        private void RememberGroupState()
        {
            m_SavedGroupState = new Dictionary<int, Dictionary<object, bool>>();
            foreach (var key in m_CurrentGroupState.Keys)
                m_SavedGroupState[key] = new Dictionary<object, bool>(m_CurrentGroupState[key]);
        }
        #endregion

        protected virtual void OnSelectionChanged()
        {
            // Passes SelectedItems, the ticked differences, to subscribers.
            if (SelectedDifferenceChanged != null) SelectedDifferenceChanged(this, new SelectedDifferenceChangedEventArgs(SelectedItems));
        }

        /// <summary>
        /// Subclasses call this after loading data; a null Differences list is replaced by an empty
        /// one, so handlers never receive null.
        /// </summary>
        protected void OnDataSourceInitialization()
        {
            if (DataSourceInitialized != null) DataSourceInitialized(this, new DataSourceInitializedEventArgs(Differences ?? new List<IDifference>()));
        }
    
        /// <summary>
        /// This pair brackets SelectMultipleRows so the subclass can hold back its own
        /// notifications during the bulk inclusion change.
        /// </summary>
        protected abstract void EnableRaisingEvents();
        protected abstract void DisableRaisingEvents();

        #region fields

        protected GridControl m_GridControl;
        protected SafeGridView m_SafeGridView;
        /// <summary>
        /// Written by OnCustomDrawColumnHeader and read by IsHeaderCheckBoxClicked; empty until the
        /// header is first drawn with a check box.
        /// </summary>
        private Rectangle m_HeaderCheckBoxBounds;
        /// <summary>
        /// Set by subclasses; inside it, a mouse over the filter summary row keeps the Hand cursor.
        /// </summary>
        protected Rectangle m_EditFilterBounds;
        /// <summary>
        /// The column tag under the last left press in a cell; OnMouseUp requires the release
        /// column to have the same tag.
        /// </summary>
        private ColumnTag m_MouseDownColumnTag;
        /// <summary>
        /// Set after a header check box click so the next mouse move off the headers clears the
        /// hover point once.
        /// </summary>
        private bool m_InCheckBoxColumnHeader = false;

        /// <summary>
        /// True only while OnMouseMove is changing the selection for a drag.
        /// </summary>
        private bool m_SelectionChangingDueToMouseMove;
        #endregion
    }
}
