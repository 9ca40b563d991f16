using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid.RightClickContextMenu;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid
{
    /// <summary>
    /// The list of a change set's changes, a row a change, with a tick box for each change that can
    /// be selected (written from the callers: the commit, get-latest and undo lists set its headers,
    /// prefix, images and column visibility).
    /// </summary>
    internal class DifferencesGridControl : BaseObjectGridControl
    {
        private GridColumn m_WarningColumn;
        private GridColumn m_SelectedColumn;
        private GridColumn m_ChangeTypeColumn;
        private GridColumn m_ObjectTypeColumn;
        private GridColumn m_ObjectNameColumn;
        private GridColumn m_OwnerNameColumn;
        private GridColumn m_AssociatedUserColumn;

        private IList<IDifference> m_Differences = new List<IDifference>();
        private bool m_RaisingEvents = true;
        private bool m_SortByAssociatedUser;

        internal IContextMenu ContextMenuItemStateGetter { get; set; }
        internal string DifferencesListObjectNameColumnHeader { get; set; }
        internal string ChangeTypePrefix { get; set; }
        internal string ChangeTypeColumnHeader { get; set; }
        internal Func<PresentableObjectType, Image> GetBlobImageForObjectType { get; set; }

        internal bool WarningColumnVisible
        {
            set { m_WarningColumn.Visible = value; }
        }

        internal bool AssociatedUserColumnVisible
        {
            set { m_AssociatedUserColumn.Visible = value; }
        }

        /// <summary>
        /// Shows the object name column under the header the list was given.
        /// </summary>
        internal void FormatObjectNameColumn()
        {
            m_ObjectNameColumn.Caption = DifferencesListObjectNameColumnHeader;
        }

        /// <summary>
        /// Rows sort by object type, owner and name; with includeAssociatedUser, by who changed the
        /// object first.
        /// </summary>
        internal void SetSortOrder(bool includeAssociatedUser)
        {
            m_SortByAssociatedUser = includeAssociatedUser;
            m_SafeGridView.RefreshData();
        }

        protected override GridColumn HeaderCheckBoxColumn => m_SelectedColumn;

        protected override IList<IDifference> SelectedItems => m_Differences.Where(d => d.Selected).ToList();

        protected override IList<IDifference> Differences => m_Differences;

        protected override int SelectableItemsCount => m_Differences.Count(d => d.CanBeSelected);

        protected override void AddColumns()
        {
            m_WarningColumn = AddColumn(ColumnTag.Warning, "", 24);
            m_SelectedColumn = AddColumn(ColumnTag.Selected, "", 24);
            m_ChangeTypeColumn = AddColumn(ColumnTag.ChangeType, "ChangeType", 160);
            m_ObjectTypeColumn = AddColumn(ColumnTag.ObjectType, "", 24);
            m_ObjectNameColumn = AddColumn(ColumnTag.ObjectName, "ObjectName", 300);
            m_OwnerNameColumn = AddColumn(ColumnTag.OwnerName, "OwnerName", 100);
            m_AssociatedUserColumn = AddColumn(ColumnTag.AssociatedUser, "", 120);
            m_ObjectNameColumn.SortMode = ColumnSortMode.Custom;
            m_ObjectNameColumn.SortOrder = ColumnSortOrder.Ascending;
        }

        private GridColumn AddColumn(ColumnTag tag, string fieldName, int width)
        {
            var column = new GridColumn { Tag = tag, FieldName = fieldName, Name = "m_" + tag + "Column", Width = width, Visible = true };
            column.OptionsColumn.AllowEdit = false;
            m_SafeGridView.Columns.Add(column);
            return column;
        }

        protected override void InitializeDataSources(IChangeSet differenceBinding)
        {
            m_Differences = differenceBinding?.Changes ?? new List<IDifference>();
            m_GridControl.DataSource = m_Differences;
            OnDataSourceInitialization();
        }

        protected override void CalculateColumnProperties()
        {
            m_ChangeTypeColumn.Caption = ChangeTypeColumnHeader;
            m_ObjectNameColumn.Caption = DifferencesListObjectNameColumnHeader;
        }

        protected override void SelectAllNoneEx(bool include)
        {
            foreach (var difference in m_Differences.Where(d => d.CanBeSelected))
                difference.Selected = include;
            OnSelectionChanged();
        }

        protected override void HandleInclusionExclusion(GridColumn gc, int rowHandle, bool include)
        {
            var difference = GetDifference(rowHandle);
            if (difference == null || !difference.CanBeSelected)
                return;
            difference.Selected = include;
            if (m_RaisingEvents)
                OnSelectionChanged();
        }

        protected override void HandleKeyboardSelection(int rowHandle, bool checkState)
        {
            HandleInclusionExclusion(m_SelectedColumn, rowHandle, checkState);
            m_SafeGridView.InvalidateRow(rowHandle);
        }

        protected override void EnableRaisingEvents()
        {
            m_RaisingEvents = true;
            OnSelectionChanged();
        }

        protected override void DisableRaisingEvents()
        {
            m_RaisingEvents = false;
        }

        protected override IDifference GetDifference(int selectedRow)
        {
            return m_SafeGridView.GetRow(selectedRow) as IDifference;
        }

        protected override int CompareRows(CustomColumnSortEventArgs e)
        {
            var first = m_Differences[e.ListSourceRowIndex1];
            var second = m_Differences[e.ListSourceRowIndex2];
            var result = m_SortByAssociatedUser ? first.AssociatedUser.IsCurrentUser.CompareTo(second.AssociatedUser.IsCurrentUser) : 0;
            if (result == 0)
                result = first.ObjectType.CompareTo(second.ObjectType);
            if (result == 0)
                result = string.Compare(first.OwnerName, second.OwnerName, StringComparison.CurrentCultureIgnoreCase);
            return result != 0 ? result : string.Compare(first.ObjectName, second.ObjectName, StringComparison.CurrentCultureIgnoreCase);
        }

        protected override string GetCustomText(int rowHandle, GridColumn gc)
        {
            var difference = GetDifference(rowHandle);
            if (difference == null)
                return string.Empty;
            if (gc == m_ChangeTypeColumn)
                return string.IsNullOrEmpty(ChangeTypePrefix) ? difference.ChangeType.ToString() : ChangeTypePrefix + " " + difference.ChangeType;
            return m_SafeGridView.GetRowCellDisplayText(rowHandle, gc);
        }

        /// <summary>
        /// Changes that can't be ticked are greyed; the tick box is drawn only for those that can.
        /// </summary>
        protected override void CustomDrawCell(RowCellCustomDrawEventArgs e)
        {
            var difference = GetDifference(e.RowHandle);
            if (difference == null)
                return;
            if (!difference.CanBeSelected)
                e.Appearance.ForeColor = UIColors.DisabledRowForeColor;
            if (e.Column == m_SelectedColumn)
            {
                if (difference.CanBeSelected)
                    DrawCheckBox(m_CheckEditResItem, e.Graphics, e.Cache, e.Bounds, ObjectState.Normal, difference.Selected ? CheckState.Checked : CheckState.Unchecked, out _);
                e.Handled = true;
            }
            else if (e.Column == m_ObjectTypeColumn)
            {
                var image = GetBlobImageForObjectType?.Invoke(difference.ObjectType);
                if (image != null)
                    e.Graphics.DrawImage(image, e.Bounds.X + (e.Bounds.Width - image.Width) / 2, e.Bounds.Y + (e.Bounds.Height - image.Height) / 2);
                e.Handled = true;
            }
            else if (e.Column == m_ChangeTypeColumn)
            {
                e.DisplayText = GetCustomText(e.RowHandle, e.Column);
            }
        }

        /// <summary>
        /// The list holds no filter summary row (the change set gives only how many objects the
        /// filter hides), so there is nothing to paint over the grid.
        /// </summary>
        protected override void DrawFilterSummary(PaintEventArgs e)
        {
        }

        /// <summary>
        /// The grid's own handlers do the ticking and highlighting on mouse up.
        /// </summary>
        protected override void HandleMouseDown(MouseEventArgs args)
        {
        }
    }
}
