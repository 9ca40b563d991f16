// Stands in for the outside Windows Forms control suite (its grid part): a GridControl shows the
// rows of its data source in a DataGridView; its GridView holds the columns, sorting, selection
// and the events the code handles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Controls;

namespace DevExpress.XtraGrid
{
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }

    public class GridLevelNode
    {
        public string RelationName { get; set; }
        public GridLevelNodeCollection Nodes { get; } = new GridLevelNodeCollection();
    }
    public class GridLevelNodeCollection : List<GridLevelNode> { }

    public class GridLevelTree : GridLevelNode { }

    public class ViewRepositoryCollection : List<BaseView> { }

    public class GridEmbeddedNavigator
    {
        public string Name { get; set; }
        public bool Visible { get; set; }
    }

    /// <summary>A grid: shows its main view's rows in a DataGridView filling the control.</summary>
    public class GridControl : UserControl, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue + 1;
        internal readonly DataGridView Grid;
        object dataSource;
        BaseView mainView;
        public GridControl()
        {
            Grid = new GridDataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, AllowUserToResizeRows = false, RowHeadersVisible = true, SelectionMode = DataGridViewSelectionMode.FullRowSelect, VirtualMode = true, BackgroundColor = SystemColors.Window, BorderStyle = BorderStyle.None, AutoGenerateColumns = false };
            Controls.Add(Grid);
            Grid.MouseMove += (s, e) => OnMouseMove(e);
            Grid.MouseDown += (s, e) => OnMouseDown(e);
            Grid.MouseUp += (s, e) => OnMouseUp(e);
            Grid.MouseLeave += (s, e) => OnMouseLeave(e);
            Grid.MouseHover += (s, e) => OnMouseHover(e);
            Grid.DoubleClick += (s, e) => OnDoubleClick(e);
            Grid.Click += (s, e) => OnClick(e);
            Grid.KeyDown += (s, e) => { ProcessGridKey?.Invoke(this, e); if (!e.Handled) OnKeyDown(e); };
            Grid.KeyUp += (s, e) => OnKeyUp(e);
            Grid.KeyPress += (s, e) => OnKeyPress(e);
            Grid.Paint += (s, e) => OnPaint(e);
            Size = new Size(400, 200);
        }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public ViewRepositoryCollection ViewCollection { get; } = new ViewRepositoryCollection();
        public GridLevelTree LevelTree { get; } = new GridLevelTree();
        public GridEmbeddedNavigator EmbeddedNavigator { get; } = new GridEmbeddedNavigator();
        public ToolTipController ToolTipController { get; set; }
        public StyleCollection Styles { get; } = new StyleCollection();
        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; var b = dataSource as BindingSource; if (b != null) b.ListChanged += (s, e) => RefreshDataSource(); RefreshDataSource(); DataSourceChanged?.Invoke(this, EventArgs.Empty); }
        }
        public string DataMember { get; set; }
        public event EventHandler DataSourceChanged;
        public BaseView MainView
        {
            get { if (mainView == null) MainView = new GridView(); return mainView; }
            set { mainView = value; if (value != null) { value.SetGridControl(this); if (!ViewCollection.Contains(value)) ViewCollection.Add(value); value.RefreshData(); } }
        }
        public BaseView DefaultView { get { return MainView; } }
        public BaseView FocusedView { get { return MainView; } set { } }
        public void RefreshDataSource() { mainView?.RefreshData(); }
        public BaseView GetViewAt(Point p) { return mainView; }
        /// <summary>Raised for each key the grid gets, before it handles the key itself.</summary>
        public event KeyEventHandler ProcessGridKey;
        public void BeginInit() { }
        public void EndInit() { if (mainView != null) mainView.RefreshData(); }
        public void BeginUpdate() { Grid.SuspendLayout(); }
        public void EndUpdate() { Grid.ResumeLayout(); }
        public override bool Focused { get { return base.Focused || Grid.Focused; } }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ToolTipController?.ShowHintFor(this, e.Location);
        }
    }

    class GridDataGridView : DataGridView
    {
        public GridDataGridView() { DoubleBuffered = true; }
    }

    public class StyleCollection
    {
        readonly Dictionary<string, ViewStyleEx> styles = new Dictionary<string, ViewStyleEx>();
        public void AddReplace(string name, ViewStyleEx style) { styles[name] = style; }
        /// <summary>Makes the named style a copy of another one.</summary>
        public void AddReplace(string name, string sourceName) { var s = new ViewStyleEx(); s.Assign(this[sourceName] ?? new ViewStyleEx()); styles[name] = s; }
        public ViewStyleEx this[string name] { get { ViewStyleEx s; return styles.TryGetValue(name, out s) ? s : null; } }
    }

}

namespace DevExpress.XtraGrid.Columns
{
    public enum FixedStyle { None, Left, Right }

    public class ColumnFilterInfo
    {
        public ColumnFilterInfo() { }
        public ColumnFilterInfo(string filterString) { FilterString = filterString; }
        public string FilterString { get; set; } = "";
        public static readonly ColumnFilterInfo Empty = new ColumnFilterInfo();
    }

    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder) { Column = column; SortOrder = sortOrder; }
        public GridColumn Column { get; private set; }
        public ColumnSortOrder SortOrder { get; set; }
    }

    public class GridColumnSortInfoCollection : List<GridColumnSortInfo>
    {
        public void Insert(int index, GridColumn column, ColumnSortOrder order) { var i = new GridColumnSortInfo(column, order); base.Insert(index, i); column.SetSort(order, index); view.RefreshData(); }
        public void Add(GridColumn column, ColumnSortOrder order) { Add(new GridColumnSortInfo(column, order)); }
        public void Remove(GridColumn column) { if (RemoveAll(i => i.Column == column) > 0) { column.SetSort(ColumnSortOrder.None, -1); view.RefreshData(); } }
        readonly ColumnView view;
        internal GridColumnSortInfoCollection(ColumnView view) { this.view = view; }
        public new void AddRange(IEnumerable<GridColumnSortInfo> items) { foreach (var i in items) { base.Add(i); i.Column.SetSort(i.SortOrder, Count - 1); } view.RefreshData(); }
        public void ClearAndAddRange(GridColumnSortInfo[] items) { ClearAndAddRange(items, 0); }
        public void ClearAndAddRange(GridColumnSortInfo[] items, int groupCount)
        {
            foreach (var i in this) i.Column.SetSort(ColumnSortOrder.None, -1);
            base.Clear();
            AddRange(items);
        }
        public new void Clear() { foreach (var i in this) i.Column.SetSort(ColumnSortOrder.None, -1); base.Clear(); view.RefreshData(); }
        public new void Add(GridColumnSortInfo i) { base.Add(i); i.Column.SetSort(i.SortOrder, Count - 1); view.RefreshData(); }
        internal void Set(GridColumn c, ColumnSortOrder order)
        {
            RemoveAll(i => i.Column == c);
            if (order != ColumnSortOrder.None) base.Add(new GridColumnSortInfo(c, order));
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public DefaultBooleanOption AllowSort { get; set; } = DefaultBoolean.Default;
        public DefaultBooleanOption AllowGroup { get; set; } = DefaultBoolean.Default;
        public DefaultBooleanOption AllowMerge { get; set; } = DefaultBoolean.Default;
        public bool AllowIncrementalSearch { get; set; } = true;
        public bool FixedWidth { get; set; }
        public bool ReadOnly { get; set; }
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool ShowCaption { get; set; } = true;
    }

    public class OptionsColumnFilter
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowAutoFilter { get; set; } = true;
        public bool ImmediateUpdateAutoFilter { get; set; } = true;
    }

    /// <summary>A grid column: the field it shows and how.</summary>
    public class GridColumn : Component
    {
        string caption, fieldName = "";
        bool visible;
        int visibleIndex = -1, width = 75;
        ColumnSortOrder sortOrder;
        internal ColumnView View;
        public GridColumn() { }
        public string Name { get; set; }
        public string Caption { get { return caption ?? fieldName; } set { caption = value; View?.LayoutChanged(); } }
        public string FieldName { get { return fieldName; } set { fieldName = value ?? ""; } }
        public string ToolTip { get; set; }
        public object Tag { get; set; }
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value) return;
                visible = value;
                if (value && visibleIndex < 0) visibleIndex = View == null ? 0 : View.Columns.Count(c => c.visible && c != this);
                if (!value) visibleIndex = -1;
                View?.LayoutChanged();
            }
        }
        public int VisibleIndex
        {
            get { return visibleIndex; }
            set { visibleIndex = value; visible = value >= 0; View?.LayoutChanged(); }
        }
        public int Width { get { return width; } set { width = value; View?.LayoutChanged(); } }
        public int MinWidth { get; set; } = 20;
        public int VisibleWidth { get { return visible ? width : 0; } }
        public int AbsoluteIndex
        {
            get { return View == null ? -1 : View.Columns.IndexOf(this); }
            set { if (View == null) return; var cols = View.Columns; cols.RemoveSilently(this); cols.InsertSilently(Math.Max(0, Math.Min(value, cols.Count)), this); View.LayoutChanged(); }
        }
        public FixedStyle Fixed { get; set; }
        public ColumnFilterInfo FilterInfo { get; set; } = new ColumnFilterInfo();
        public UnboundColumnType UnboundType { get; set; }
        public ColumnSortMode SortMode { get; set; }
        public ColumnSortOrder SortOrder { get { return sortOrder; } set { sortOrder = value; if (View != null) { View.SortInfo.Set(this, value); View.RefreshData(); } } }
        public int SortIndex { get { return View == null ? -1 : View.SortInfo.FindIndex(i => i.Column == this); } set { } }
        public int GroupIndex { get; set; } = -1;
        internal void SetSort(ColumnSortOrder order, int index) { sortOrder = order; }
        public RepositoryItem ColumnEdit { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public StringAlignment ImageAlignment { get; set; }
        public int ImageIndex { get; set; } = -1;
        public bool IsUnbound { get { return UnboundType != UnboundColumnType.Bound; } }
        public override string ToString() { return Caption; }
    }

    public class GridColumnCollection : List<GridColumn>
    {
        readonly ColumnView view;
        internal GridColumnCollection(ColumnView view) { this.view = view; }
        public GridColumn this[string fieldName] { get { return ColumnByFieldName(fieldName); } }
        public GridColumn ColumnByFieldName(string fieldName) { return this.FirstOrDefault(c => c.FieldName == fieldName); }
        public GridColumn ColumnByName(string name) { return this.FirstOrDefault(c => c.Name == name); }
        public new void Add(GridColumn c) { c.View = view; base.Add(c); view.LayoutChanged(); }
        public GridColumn AddField(string fieldName) { var c = new GridColumn { FieldName = fieldName, Name = "col" + fieldName }; Add(c); return c; }
        public new void AddRange(IEnumerable<GridColumn> columns) { foreach (var c in columns) { c.View = view; base.Add(c); } view.LayoutChanged(); }
        public new void Remove(GridColumn c) { base.Remove(c); view.LayoutChanged(); }
        internal void RemoveSilently(GridColumn c) { base.Remove(c); }
        internal void InsertSilently(int i, GridColumn c) { base.Insert(i, c); }
        public new void Clear() { base.Clear(); view.SortInfo.Clear(); view.LayoutChanged(); }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ScrollVisibility { Never, Always, Auto }
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }
    public enum RowVisibleState { Hidden, Visible, Partially }

    public class BaseHitInfo
    {
        public Point HitPoint { get; internal set; }
    }

    /// <summary>Base of the views a GridControl shows.</summary>
    public abstract class BaseView : Component, ISupportInitialize
    {
        GridControl grid;
        int updates;
        public string Name { get; set; }
        public GridControl GridControl { get { return grid; } set { SetGridControl(value); } }
        internal virtual void SetGridControl(GridControl g) { grid = g; }
        public BorderStyles BorderStyle { get; set; }
        public object Images { get; set; }
        public StyleCollection ViewStyles { get; } = new StyleCollection();
        public bool IsFocusedView { get { return grid != null && grid.Focused; } }
        public virtual void BeginInit() { updates++; }
        public virtual void EndInit() { if (--updates <= 0) { updates = 0; RefreshData(); } }
        public virtual void BeginUpdate() { updates++; }
        public virtual void EndUpdate() { if (--updates <= 0) { updates = 0; RefreshData(); } }
        public abstract void RefreshData();
        public BaseHitInfo CalcHitInfo(Point p) { return CalcHitInfoCore(p); }
        protected abstract BaseHitInfo CalcHitInfoCore(Point p);
        public virtual void PopulateColumns() { }
        public virtual void LayoutChanged() { }
        public void Invalidate() { grid?.Grid.Invalidate(); }
        public void Focus() { grid?.Grid.Focus(); }
        internal bool Updating { get { return updates > 0; } }
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event KeyPressEventHandler KeyPress;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;
        public event EventHandler Click;
        public event EventHandler DoubleClick;
        public event EventHandler GotFocus;
        public event EventHandler LostFocus;
        protected void RaiseKeyDown(KeyEventArgs e) { KeyDown?.Invoke(this, e); }
        protected void RaiseKeyUp(KeyEventArgs e) { KeyUp?.Invoke(this, e); }
        protected void RaiseKeyPress(KeyPressEventArgs e) { KeyPress?.Invoke(this, e); }
        protected void RaiseMouseDown(MouseEventArgs e) { MouseDown?.Invoke(this, e); }
        protected void RaiseMouseUp(MouseEventArgs e) { MouseUp?.Invoke(this, e); }
        protected void RaiseMouseMove(MouseEventArgs e) { MouseMove?.Invoke(this, e); }
        protected void RaiseClick(EventArgs e) { Click?.Invoke(this, e); }
        protected void RaiseDoubleClick(EventArgs e) { DoubleClick?.Invoke(this, e); }
        protected void RaiseGotFocus(EventArgs e) { GotFocus?.Invoke(this, e); }
        protected void RaiseLostFocus(EventArgs e) { LostFocus?.Invoke(this, e); }
    }

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle) { PrevFocusedRowHandle = prevFocusedRowHandle; FocusedRowHandle = focusedRowHandle; }
        public int PrevFocusedRowHandle { get; private set; }
        public int FocusedRowHandle { get; private set; }
    }
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class FocusedColumnChangedEventArgs : EventArgs
    {
        public FocusedColumnChangedEventArgs(GridColumn prev, GridColumn focused) { PrevFocusedColumn = prev; FocusedColumn = focused; }
        public GridColumn PrevFocusedColumn { get; private set; }
        public GridColumn FocusedColumn { get; private set; }
    }
    public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public CustomColumnDisplayTextEventArgs(GridColumn column, object value, string displayText, int listSourceRowIndex, int rowHandle)
        { Column = column; Value = value; DisplayText = displayText; ListSourceRowIndex = listSourceRowIndex; RowHandle = rowHandle; }
        public GridColumn Column { get; private set; }
        public object Value { get; private set; }
        public string DisplayText { get; set; }
        public int ListSourceRowIndex { get; private set; }
        public int RowHandle { get; private set; }
    }
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

    public class CustomColumnSortEventArgs : EventArgs
    {
        public CustomColumnSortEventArgs(GridColumn column, object value1, object value2, ColumnSortOrder order, int row1, int row2)
        { Column = column; Value1 = value1; Value2 = value2; SortOrder = order; ListSourceRowIndex1 = row1; ListSourceRowIndex2 = row2; }
        public GridColumn Column { get; private set; }
        public object Value1 { get; private set; }
        public object Value2 { get; private set; }
        public ColumnSortOrder SortOrder { get; private set; }
        public int ListSourceRowIndex1 { get; private set; }
        public object RowObject1 { get; internal set; }
        public object RowObject2 { get; internal set; }
        public int ListSourceRowIndex2 { get; private set; }
        public int Result { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

    public class CustomColumnDataEventArgs : EventArgs
    {
        object value;
        public CustomColumnDataEventArgs(GridColumn column, int listSourceRow, object value, bool isGet)
        { Column = column; ListSourceRowIndex = listSourceRow; this.value = value; IsGetData = isGet; IsSetData = !isGet; }
        public GridColumn Column { get; private set; }
        public int ListSourceRowIndex { get; private set; }
        public object Value { get { return value; } set { this.value = value; } }
        public bool IsGetData { get; private set; }
        public bool IsSetData { get; private set; }
        public object Row { get; internal set; }
        public int RowHandle { get; internal set; }
    }
    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

    public class RowCellCustomDrawEventArgs : CustomDrawEventArgs
    {
        public RowCellCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, int rowHandle, GridColumn column, object cellValue, string displayText)
            : base(cache, bounds, appearance)
        { RowHandle = rowHandle; Column = column; CellValue = cellValue; DisplayText = displayText; }
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public object CellValue { get; set; }
        public string DisplayText { get; set; }
    }
    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    public class CustomDrawEventArgs : EventArgs
    {
        public CustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance) { Cache = cache; Bounds = bounds; Appearance = appearance; }
        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public Rectangle Bounds { get; private set; }
        public AppearanceObject Appearance { get; private set; }
        public bool Handled { get; set; }
    }
    public delegate void CustomDrawEventHandler(object sender, CustomDrawEventArgs e);

    public class DragObjectStartEventArgs : EventArgs
    {
        public DragObjectStartEventArgs(object dragObject) { DragObject = dragObject; Allow = true; }
        public object DragObject { get; private set; }
        public bool Allow { get; set; }
    }
    public delegate void DragObjectStartEventHandler(object sender, DragObjectStartEventArgs e);

    public class DragObjectDropEventArgs : EventArgs
    {
        public DragObjectDropEventArgs(object dragObject, object dropInfo) { DragObject = dragObject; DropInfo = dropInfo; }
        public object DragObject { get; private set; }
        public object DropInfo { get; private set; }
    }
    public delegate void DragObjectDropEventHandler(object sender, DragObjectDropEventArgs e);

    public class InvalidRowExceptionEventArgs : EventArgs
    {
        public InvalidRowExceptionEventArgs(Exception exception, int rowHandle, object row) { Exception = exception; RowHandle = rowHandle; Row = row; ExceptionMode = ExceptionMode.DisplayError; }
        public Exception Exception { get; private set; }
        public int RowHandle { get; private set; }
        public object Row { get; private set; }
        public string ErrorText { get; set; }
        public ExceptionMode ExceptionMode { get; set; }
    }
    public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; }
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public object Value { get; private set; }
    }
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    /// <summary>
    /// A view of rows and columns: reads rows from the grid's data source, orders them by the sort
    /// columns, and shows them in the grid's DataGridView.
    /// </summary>
    public abstract class ColumnView : BaseView
    {
        public const int InvalidRowHandle = int.MinValue + 1;
        IList list = new object[0];
        PropertyDescriptorCollection props;
        int[] order = new int[0];
        protected bool filling;
        public ColumnView() { Columns = new GridColumnCollection(this); SortInfo = new GridColumnSortInfoCollection(this); }
        public GridColumnCollection Columns { get; private set; }
        public GridColumnSortInfoCollection SortInfo { get; private set; }
        public object DataSource { get { return GridControl?.DataSource; } }
        public bool ActiveFilterEnabled { get; set; } = true;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event CustomColumnSortEventHandler CustomColumnSort;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event CellValueChangedEventHandler CellValueChanged;
        public event InvalidRowExceptionEventHandler InvalidRowException;
        public event CancelEventHandler ShowingEditor;
        public event EventHandler HiddenEditor;
        public event EventHandler StartSorting;
        public event EventHandler EndSorting;

        public int RowCount { get { return order.Length; } }
        public int DataRowCount { get { return order.Length; } }
        internal IList List { get { return list; } }

        /// <summary>Reads the data source again and reorders the rows.</summary>
        public override void RefreshData()
        {
            if (Updating) return;
            object ds = DataSource;
            list = ds == null ? new object[0] : ListBindingHelper.GetList(ds, GridControl?.DataMember) as IList ?? new object[0];
            props = ds == null ? null : ListBindingHelper.GetListItemProperties(list);
            Sort();
            OnDataRefreshed();
        }
        protected virtual void OnDataRefreshed() { }

        void Sort()
        {
            var idx = Enumerable.Range(0, list.Count).ToArray();
            var sorts = SortInfo.Where(s => s.SortOrder != ColumnSortOrder.None).ToList();
            if (sorts.Count > 0)
            {
                StartSorting?.Invoke(this, EventArgs.Empty);
                var keyed = idx.ToList();
                keyed.Sort((a, b) =>
                {
                    foreach (var s in sorts)
                    {
                        int r = CompareRows(s.Column, s.SortOrder, a, b);
                        if (r != 0) return s.SortOrder == ColumnSortOrder.Descending ? -r : r;
                    }
                    return a.CompareTo(b);
                });
                idx = keyed.ToArray();
                EndSorting?.Invoke(this, EventArgs.Empty);
            }
            order = idx;
        }

        int CompareRows(GridColumn c, ColumnSortOrder so, int a, int b)
        {
            object v1 = GetListSourceRowCellValue(a, c), v2 = GetListSourceRowCellValue(b, c);
            if (c.SortMode == ColumnSortMode.Custom && CustomColumnSort != null)
            {
                var e = new CustomColumnSortEventArgs(c, v1, v2, so, a, b) { RowObject1 = list[a], RowObject2 = list[b] };
                CustomColumnSort(this, e);
                if (e.Handled) return e.Result;
            }
            if (c.SortMode == ColumnSortMode.DisplayText) return string.Compare(GetDisplayText(c, v1, a, -1), GetDisplayText(c, v2, b, -1), StringComparison.CurrentCulture);
            if (v1 == null || v1 == DBNull.Value) return v2 == null || v2 == DBNull.Value ? 0 : -1;
            if (v2 == null || v2 == DBNull.Value) return 1;
            return Comparer.Default.Compare(v1, v2);
        }

        public bool IsValidRowHandle(int rowHandle) { return rowHandle >= 0 && rowHandle < order.Length; }
        public bool IsDataRow(int rowHandle) { return IsValidRowHandle(rowHandle); }
        public int GetDataSourceRowIndex(int rowHandle) { return IsValidRowHandle(rowHandle) ? order[rowHandle] : -1; }
        public int GetRowHandle(int dataSourceIndex) { return Array.IndexOf(order, dataSourceIndex) is int i && i >= 0 ? i : InvalidRowHandle; }
        public int GetVisibleRowHandle(int visibleIndex) { return IsValidRowHandle(visibleIndex) ? visibleIndex : InvalidRowHandle; }
        public int GetVisibleIndex(int rowHandle) { return IsValidRowHandle(rowHandle) ? rowHandle : -1; }
        public object GetRow(int rowHandle) { int i = GetDataSourceRowIndex(rowHandle); return i < 0 ? null : list[i]; }
        public abstract int FocusedRowHandle { get; set; }

        object GetListSourceRowCellValue(int listIndex, GridColumn column)
        {
            if (listIndex < 0 || listIndex >= list.Count || column == null) return null;
            object row = list[listIndex];
            if (column.IsUnbound || props?[column.FieldName] == null)
            {
                var e = new CustomColumnDataEventArgs(column, listIndex, null, true) { Row = row, RowHandle = Array.IndexOf(order, listIndex) };
                CustomUnboundColumnData?.Invoke(this, e);
                return e.Value;
            }
            return props[column.FieldName].GetValue(row);
        }
        public object GetListSourceRowCellValue(int listSourceRowIndex, string fieldName) { return GetListSourceRowCellValue(listSourceRowIndex, Columns.ColumnByFieldName(fieldName)); }
        public object GetRowCellValue(int rowHandle, GridColumn column) { return GetListSourceRowCellValue(GetDataSourceRowIndex(rowHandle), column); }
        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            var c = Columns.ColumnByFieldName(fieldName);
            if (c != null) return GetRowCellValue(rowHandle, c);
            int i = GetDataSourceRowIndex(rowHandle);
            var p = props?[fieldName];
            return i < 0 || p == null ? null : p.GetValue(list[i]);
        }
        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            int i = GetDataSourceRowIndex(rowHandle);
            if (i < 0 || column == null) return;
            var p = props?[column.FieldName];
            if (column.IsUnbound || p == null)
            {
                var e = new CustomColumnDataEventArgs(column, i, value, false) { Row = list[i], RowHandle = rowHandle };
                CustomUnboundColumnData?.Invoke(this, e);
            }
            else
            {
                try { p.SetValue(list[i], value); }
                catch (Exception ex)
                {
                    var e = new InvalidRowExceptionEventArgs(ex, rowHandle, list[i]);
                    InvalidRowException?.Invoke(this, e);
                    if (e.ExceptionMode == ExceptionMode.ThrowException) throw;
                    if (e.ExceptionMode == ExceptionMode.DisplayError) MessageBox.Show(ex.Message);
                }
            }
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
            InvalidateRow(rowHandle);
        }
        public void SetRowCellValue(int rowHandle, string fieldName, object value) { SetRowCellValue(rowHandle, Columns.ColumnByFieldName(fieldName), value); }

        internal string GetDisplayText(GridColumn column, object value, int listIndex, int rowHandle)
        {
            string text = column.ColumnEdit != null ? column.ColumnEdit.GetDisplayText(value) : column.DisplayFormat.GetDisplayText(value);
            if (CustomColumnDisplayText != null)
            {
                var e = new CustomColumnDisplayTextEventArgs(column, value, text, listIndex, rowHandle);
                CustomColumnDisplayText(this, e);
                text = e.DisplayText;
            }
            return text;
        }
        public string GetRowCellDisplayText(int rowHandle, GridColumn column) { return GetDisplayText(column, GetRowCellValue(rowHandle, column), GetDataSourceRowIndex(rowHandle), rowHandle); }
        public string GetRowCellDisplayText(int rowHandle, string fieldName) { return GetRowCellDisplayText(rowHandle, Columns.ColumnByFieldName(fieldName)); }

        public abstract GridColumn FocusedColumn { get; set; }
        public abstract void InvalidateRow(int rowHandle);
        internal bool populating;
        public override void PopulateColumns()
        {
            populating = true;
            try
            {
                RefreshData();
                Columns.Clear();
                if (props == null) return;
                int i = 0;
                foreach (PropertyDescriptor p in props) { var c = Columns.AddField(p.Name); c.Caption = p.DisplayName; c.VisibleIndex = i++; }
            }
            finally { populating = false; }
            LayoutChanged();
        }
        public void PopulateColumns(object dataSource) { PopulateColumns(); }
        internal virtual void BestFitColumn(GridColumn c) { }
        protected bool RaiseShowingEditor() { var e = new CancelEventArgs(); ShowingEditor?.Invoke(this, e); return !e.Cancel; }
        protected void RaiseHiddenEditor() { HiddenEditor?.Invoke(this, EventArgs.Empty); }
        public BaseEdit ActiveEditor { get; protected set; }
        public bool IsEditing { get { return ActiveEditor != null; } }
        public void ShowEditor() { }
        public void HideEditor() { }
        public void PostEditor() { }
        public bool UpdateCurrentRow() { return true; }
        public void ClearSorting() { SortInfo.Clear(); }
        public virtual void SelectAll() { }
        public virtual void BeginSelection() { }
        public virtual void EndSelection() { }
        public virtual void ClearSelection() { }
        public virtual void SelectRange(int startRowHandle, int endRowHandle) { }
        /// <summary>The visible columns in display order.</summary>
        public List<GridColumn> VisibleColumns { get { return Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList(); } }
        /// <summary>The sorted columns in sort order.</summary>
        public List<GridColumn> SortedColumns { get { return SortInfo.Select(s => s.Column).ToList(); } }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }
    public enum GridMultiSelectMode { RowSelect, CellSelect, CheckBoxRowSelect }
    public enum GroupDrawMode { Default, Standard, Office2003, Office }
    public enum GroupFooterShowMode { Hidden, VisibleIfExpanded, VisibleAlways }

    public class GridViewAppearances : AppearanceCollection
    {
        public AppearanceObject ColumnFilterButton { get { return Get("ColumnFilterButton"); } }
        public AppearanceObject ColumnFilterButtonActive { get { return Get("ColumnFilterButtonActive"); } }
        public AppearanceObject DetailTip { get { return Get("DetailTip"); } }
        public AppearanceObject Empty { get { return Get("Empty"); } }
        public AppearanceObject EvenRow { get { return Get("EvenRow"); } }
        public AppearanceObject FilterCloseButton { get { return Get("FilterCloseButton"); } }
        public AppearanceObject FilterPanel { get { return Get("FilterPanel"); } }
        public AppearanceObject FixedLine { get { return Get("FixedLine"); } }
        public AppearanceObject FocusedCell { get { return Get("FocusedCell"); } }
        public AppearanceObject FocusedRow { get { return Get("FocusedRow"); } }
        public AppearanceObject FooterPanel { get { return Get("FooterPanel"); } }
        public AppearanceObject GroupButton { get { return Get("GroupButton"); } }
        public AppearanceObject GroupFooter { get { return Get("GroupFooter"); } }
        public AppearanceObject GroupPanel { get { return Get("GroupPanel"); } }
        public AppearanceObject GroupRow { get { return Get("GroupRow"); } }
        public AppearanceObject HeaderPanel { get { return Get("HeaderPanel"); } }
        public AppearanceObject HideSelectionRow { get { return Get("HideSelectionRow"); } }
        public AppearanceObject HorzLine { get { return Get("HorzLine"); } }
        public AppearanceObject OddRow { get { return Get("OddRow"); } }
        public AppearanceObject Preview { get { return Get("Preview"); } }
        public AppearanceObject Row { get { return Get("Row"); } }
        public AppearanceObject RowSeparator { get { return Get("RowSeparator"); } }
        public AppearanceObject SelectedRow { get { return Get("SelectedRow"); } }
        public AppearanceObject VertLine { get { return Get("VertLine"); } }
    }

    public class GridOptionsView
    {
        internal Action Changed;
        bool showColumnHeaders = true, showIndicator = true, showHorzLines = true, showVertLines = true;
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get { return showIndicator; } set { showIndicator = value; Changed?.Invoke(); } }
        public bool ShowColumnHeaders { get { return showColumnHeaders; } set { showColumnHeaders = value; Changed?.Invoke(); } }
        public bool ShowHorzLines { get { return showHorzLines; } set { showHorzLines = value; Changed?.Invoke(); } }
        public bool ShowVertLines { get { return showVertLines; } set { showVertLines = value; Changed?.Invoke(); } }
        public DefaultBooleanOption ShowHorizontalLines { get { return ShowHorzLines; } set { ShowHorzLines = value; } }
        public DefaultBooleanOption ShowVerticalLines { get { return ShowVertLines; } set { ShowVertLines = value; } }
        public bool ColumnAutoWidth { get; set; } = true;
        public bool RowAutoHeight { get; set; }
        public bool ShowPreviewLines { get; set; }
        public bool ShowDetailButtons { get; set; }
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public GroupDrawMode GroupDrawMode { get; set; }
        public GroupFooterShowMode GroupFooterShowMode { get; set; }
    }

    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AutoPopulateColumns { get; set; } = true;
        public bool AutoSelectAllInEditor { get; set; } = true;
        public bool AutoExpandAllGroups { get; set; }
        public bool AutoUpdateTotalSummary { get; set; } = true;
        public bool ImmediateUpdateRowPosition { get; set; } = true;
        public bool AllowIncrementalSearch { get; set; }
        public bool KeepFocusedRowOnUpdate { get; set; } = true;
        public bool KeepGroupExpandedOnSorting { get; set; } = true;
    }
    public class GridOptionsMenu { public bool EnableColumnMenu { get; set; } = true; public bool EnableFooterMenu { get; set; } = true; public bool EnableGroupPanelMenu { get; set; } = true; }
    public class GridOptionsCustomization { public bool AllowFilter { get; set; } = true; public bool AllowGroup { get; set; } = true; public bool AllowSort { get; set; } = true; public bool AllowColumnMoving { get; set; } = true; public bool AllowColumnResizing { get; set; } = true; }
    public class GridOptionsSelection { public bool EnableAppearanceFocusedCell { get; set; } = true; public bool EnableAppearanceFocusedRow { get; set; } = true; public bool EnableAppearanceHideSelection { get; set; } = true; public bool UseIndicatorForSelection { get; set; } = true; public bool MultiSelect { get; set; } public GridMultiSelectMode MultiSelectMode { get; set; } }
    public class GridOptionsNavigation { public bool UseTabKey { get; set; } = true; public bool AutoMoveRowFocus { get; set; } = true; }
    public class GridOptionsDetail { public bool EnableMasterViewMode { get; set; } = true; public bool ShowDetailTabs { get; set; } = true; public bool AllowZoomDetail { get; set; } = true; public bool SmartDetailExpand { get; set; } = true; }
    public class GridOptionsFilter { public bool AllowColumnMRUFilterList { get; set; } = true; public bool AllowMRUFilterList { get; set; } = true; public bool AllowFilterEditor { get; set; } = true; }
    public class GridOptionsLayout { public bool StoreDataSettings { get; set; } = true; public bool StoreVisualOptions { get; set; } = true; public OptionsColumnLayout Columns { get; } = new OptionsColumnLayout(); }
    public class OptionsColumnLayout { public bool StoreLayout { get; set; } = true; }
    public class GridOptionsHint { public bool ShowCellHints { get; set; } = true; public bool ShowColumnHeaderHints { get; set; } = true; }
    public class GridOptionsFind { public bool AllowFindPanel { get; set; } = true; }
    public class GridOptionsPrint { public bool UsePrintStyles { get; set; } public bool AutoWidth { get; set; } = true; public bool PrintHeader { get; set; } = true; public bool PrintHorzLines { get; set; } = true; public bool PrintVertLines { get; set; } = true; }

    public class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance, object cellValue) { RowHandle = rowHandle; Column = column; Appearance = appearance; CellValue = cellValue; }
        public object CellValue { get; private set; }
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public AppearanceObject Appearance { get; private set; }
        public GridRowCellState State { get; internal set; }
    }
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);
    [Flags] public enum GridRowCellState { Default = 0, Focused = 1, Selected = 2, FocusedCell = 4, GridFocused = 8 }

    public class RowStyleEventArgs : EventArgs
    {
        public RowStyleEventArgs(int rowHandle, AppearanceObject appearance) { RowHandle = rowHandle; Appearance = appearance; }
        public int RowHandle { get; private set; }
        public AppearanceObject Appearance { get; private set; }
    }
    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

    public class ColumnHeaderCustomDrawEventArgs : EventArgs
    {
        public ColumnHeaderCustomDrawEventArgs(GraphicsCache cache, GridColumn column, HeaderObjectInfoArgs info) { Cache = cache; Column = column; Info = info; Painter = new ObjectPainter(); }
        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public GridColumn Column { get; private set; }
        public HeaderObjectInfoArgs Info { get; private set; }
        public Rectangle Bounds { get { return Info.Bounds; } }
        public AppearanceObject Appearance { get { return Info.Appearance; } }
        public ObjectPainter Painter { get; private set; }
        public bool Handled { get; set; }
    }
    public delegate void ColumnHeaderCustomDrawEventHandler(object sender, ColumnHeaderCustomDrawEventArgs e);

    public class RowObjectCustomDrawEventArgs : CustomDrawObjectEventArgs
    {
        public RowObjectCustomDrawEventArgs(GraphicsCache cache, int rowHandle, Rectangle bounds, AppearanceObject appearance, ObjectInfoArgs info) : base(cache, bounds, appearance) { RowHandle = rowHandle; Info = info; }
        public int RowHandle { get; private set; }
        public ObjectInfoArgs Info { get; private set; }
    }
    public class CustomDrawObjectEventArgs : Views.Base.CustomDrawEventArgs { public CustomDrawObjectEventArgs(GraphicsCache c, Rectangle b, AppearanceObject a) : base(c, b, a) { } }
    public delegate void RowObjectCustomDrawEventHandler(object sender, RowObjectCustomDrawEventArgs e);

    public class RowEventArgs : EventArgs { public RowEventArgs(int rowHandle) { RowHandle = rowHandle; } public int RowHandle { get; private set; } }
    public delegate void RowEventHandler(object sender, RowEventArgs e);
    public class RowAllowEventArgs : RowEventArgs { public RowAllowEventArgs(int rowHandle, bool allow) : base(rowHandle) { Allow = allow; } public bool Allow { get; set; } }
    public delegate void RowAllowEventHandler(object sender, RowAllowEventArgs e);

    /// <summary>The table view: shows rows in the grid's DataGridView (virtual mode) with the column settings.</summary>
    public class GridView : ColumnView
    {
        int focusedRow = InvalidRowHandle;
        GridColumn focusedColumn;
        bool suppressSelection;
        readonly HashSet<int> selected = new HashSet<int>();
        // The view's layout, which 060's object list (GraphNodeListControl.GetViewInfo) reads by reflection under this name.
        readonly GridViewInfo fViewInfo;
        public GridView() { OptionsView.Changed = ApplyOptions; fViewInfo = new GridViewInfo(this); }
        public GridView(GridControl grid) : this() { SetGridControl(grid); }
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public GridViewAppearances AppearancePrint { get; } = new GridViewAppearances();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public GridOptionsFilter OptionsFilter { get; } = new GridOptionsFilter();
        public GridOptionsLayout OptionsLayout { get; } = new GridOptionsLayout();
        public GridOptionsHint OptionsHint { get; } = new GridOptionsHint();
        public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();
        public GridOptionsPrint OptionsPrint { get; } = new GridOptionsPrint();
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public ScrollVisibility VertScrollVisibility { get; set; } = ScrollVisibility.Auto;
        public ScrollVisibility HorzScrollVisibility { get; set; } = ScrollVisibility.Auto;
        public int RowHeight { get; set; } = -1;
        public int GroupRowHeight { get; set; } = -1;
        public int ColumnPanelRowHeight { get; set; } = -1;
        public string GroupFormat { get; set; }
        /// <summary>How many sort columns also group; rows are kept flat, ordered by them.</summary>
        public int GroupCount { get; set; }
        public event EventHandler Layout;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event ColumnEventHandler ColumnWidthChanged;
        public int LevelIndent { get; set; } = 20;
        /// <summary>Whether a row is scrolled into view.</summary>
        public RowVisibleState IsRowVisible(int rowHandle)
        {
            var d = Dgv;
            if (d == null || !IsValidRowHandle(rowHandle)) return RowVisibleState.Hidden;
            int first = d.FirstDisplayedScrollingRowIndex, count = d.DisplayedRowCount(false), part = d.DisplayedRowCount(true);
            return rowHandle >= first && rowHandle < first + count ? RowVisibleState.Visible : rowHandle >= first && rowHandle < first + part ? RowVisibleState.Partially : RowVisibleState.Hidden;
        }
        protected virtual FindControl CreateFindPanel(object findPanelProperties) { return new FindControl(); }
        protected virtual Views.Printing.BaseViewPrintInfo CreatePrintInfoInstance(Views.Printing.PrintInfoArgs args) { return new Views.Printing.GridViewPrintInfo(args); }
        protected virtual Scrolling.ScrollInfo CreateScrollInfo() { return new Scrolling.ScrollInfo(this); }
        Scrolling.ScrollInfo scrollInfo;
        /// <summary>Lays the view out for printing into the printing system's bricks.</summary>
        public void Print(XtraPrinting.PrintingSystemBase ps) { var info = CreatePrintInfoInstance(new Views.Printing.PrintInfoArgs(this) { PrintingSystem = ps }); info.PrintHeader(ps.Graph); info.PrintRows(ps.Graph); }
        internal void RaisePopupMenu(PopupMenuShowingEventArgs e) { PopupMenuShowing?.Invoke(this, e); }
        public GridViewInfo ViewInfo { get { return new GridViewInfo(this); } }
        public Rectangle ViewRect { get { return GridControl == null ? Rectangle.Empty : GridControl.ClientRectangle; } }
        public Data.CurrencyDataController DataController { get { return new Data.CurrencyDataController(GetSelectedRows, (r, on) => { if (on) SelectRow(r); else UnselectRow(r); }); } }
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event FocusedColumnChangedEventHandler FocusedColumnChanged;
        public event SelectionChangedEventHandler SelectionChanged;
        public event RowCellStyleEventHandler RowCellStyle;
        public event RowStyleEventHandler RowStyle;
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event ColumnHeaderCustomDrawEventHandler CustomDrawColumnHeader;
        public event RowObjectCustomDrawEventHandler CustomDrawGroupRow;
        public event CustomDrawEventHandler CustomDrawEmptyForeground;
        public event CustomDrawEventHandler CustomDrawGroupPanel;
        /// <summary>The row shown at the top of the scrolled area.</summary>
        public int TopRowIndex
        {
            get { var d = Dgv; return d == null || d.RowCount == 0 ? 0 : Math.Max(0, d.FirstDisplayedScrollingRowIndex); }
            set { var d = Dgv; if (d != null && d.RowCount > 0) d.FirstDisplayedScrollingRowIndex = Math.Max(0, Math.Min(value, d.RowCount - 1)); }
        }
        public void ClearGrouping() { foreach (var c in Columns) c.GroupIndex = -1; GroupCount = 0; RefreshData(); }
        public event DragObjectStartEventHandler DragObjectStart;
        public event DragObjectDropEventHandler DragObjectDrop;
        public event RowAllowEventHandler GroupRowCollapsing;
        public event RowEventHandler GroupRowExpanded;
        public event RowEventHandler GroupRowCollapsed;

        DataGridView Dgv { get { return GridControl?.Grid; } }

        internal override void SetGridControl(GridControl g)
        {
            if (GridControl == g) return;
            base.SetGridControl(g);
            if (g == null) return;
            var d = g.Grid;
            d.CellValueNeeded += (s, e) => { if (e.ColumnIndex >= 0) e.Value = GetRowCellValue(e.RowIndex, (GridColumn)d.Columns[e.ColumnIndex].Tag); };
            d.CellValuePushed += (s, e) =>
            {
                var c = (GridColumn)d.Columns[e.ColumnIndex].Tag;
                var check = c.ColumnEdit as RepositoryItemCheckEdit;
                SetRowCellValue(e.RowIndex, c, check != null && e.Value is bool ? check.GetValueByState((bool)e.Value ? CheckState.Checked : CheckState.Unchecked) : e.Value);
            };
            d.DataError += (s, e) => e.ThrowException = false;
            d.CellFormatting += OnCellFormatting;
            d.CellPainting += OnCellPainting;
            d.Paint += (s, e) =>
            {
                if (RowCount > 0 || CustomDrawEmptyForeground == null) return;
                var top = d.ColumnHeadersVisible ? d.ColumnHeadersHeight : 0;
                CustomDrawEmptyForeground(this, new CustomDrawEventArgs(new GraphicsCache(e.Graphics), new Rectangle(0, top, d.ClientSize.Width, d.ClientSize.Height - top), Appearance.Empty));
            };
            d.CurrentCellChanged += (s, e) => SyncFocus();
            d.SelectionChanged += (s, e) => { if (!suppressSelection) SyncSelection(); };
            d.CellBeginEdit += (s, e) => { var c = (GridColumn)d.Columns[e.ColumnIndex].Tag; e.Cancel = !OptionsBehavior.Editable || OptionsBehavior.ReadOnly || !c.OptionsColumn.AllowEdit || c.OptionsColumn.ReadOnly || !RaiseShowingEditor(); };
            d.CellEndEdit += (s, e) => RaiseHiddenEditor();
            d.ColumnHeaderMouseClick += OnHeaderClick;
            d.KeyDown += (s, e) => RaiseKeyDown(e);
            d.KeyUp += (s, e) => RaiseKeyUp(e);
            d.KeyPress += (s, e) => RaiseKeyPress(e);
            d.MouseDown += (s, e) => { RaiseMouseDown(DXMouseEventArgs.GetMouseArgs(e)); if (e.Button == MouseButtons.Left) StartDrag(e); };
            d.MouseUp += (s, e) => RaiseMouseUp(e);
            d.MouseMove += (s, e) => RaiseMouseMove(e);
            d.Click += (s, e) => RaiseClick(e);
            d.DoubleClick += (s, e) => RaiseDoubleClick(e);
            d.GotFocus += (s, e) => RaiseGotFocus(e);
            d.LostFocus += (s, e) => RaiseLostFocus(e);
            scrollInfo = CreateScrollInfo();
            d.Layout += (s, e) => { scrollInfo?.LayoutChanged(); Layout?.Invoke(this, EventArgs.Empty); };
            LayoutChanged();
        }

        void StartDrag(MouseEventArgs e)
        {
            if (DragObjectStart == null) return;
            var hit = CalcGridHitInfo(e.Location);
            if (!hit.InColumn) return;
            var a = new DragObjectStartEventArgs(hit.Column);
            DragObjectStart(this, a);
        }

        void OnHeaderClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && e.ColumnIndex >= 0) { ShowColumnMenu((GridColumn)Dgv.Columns[e.ColumnIndex].Tag); return; }
            if (e.Button != MouseButtons.Left || e.ColumnIndex < 0) return;
            var c = (GridColumn)Dgv.Columns[e.ColumnIndex].Tag;
            if (!OptionsCustomization.AllowSort || !c.OptionsColumn.AllowSort) return;
            var next = c.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            if ((Control.ModifierKeys & Keys.Shift) == 0) foreach (var s in SortInfo.ToList()) if (s.Column != c) s.Column.SetSort(ColumnSortOrder.None, -1);
            if ((Control.ModifierKeys & Keys.Shift) == 0) SortInfo.RemoveAll(s => s.Column != c);
            c.SortOrder = next;
        }

        /// <summary>Rebuilds the DataGridView columns from the visible grid columns.</summary>
        public override void LayoutChanged()
        {
            var d = Dgv;
            if (d == null || filling) return;
            filling = true;
            try
            {
                d.Columns.Clear();
                foreach (var c in Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex))
                {
                    DataGridViewColumn dc;
                    if (c.ColumnEdit is RepositoryItemCheckEdit) dc = new DataGridViewCheckBoxColumn();
                    else dc = new DataGridViewTextBoxColumn();
                    dc.HeaderText = c.Caption;
                    dc.Name = c.Name ?? c.FieldName;
                    dc.Width = Math.Max(c.MinWidth, c.Width);
                    dc.Tag = c;
                    dc.SortMode = DataGridViewColumnSortMode.Programmatic;
                    dc.Resizable = c.OptionsColumn.AllowSize && !c.OptionsColumn.FixedWidth ? DataGridViewTriState.True : DataGridViewTriState.False;
                    dc.ReadOnly = !OptionsBehavior.Editable || OptionsBehavior.ReadOnly || !c.OptionsColumn.AllowEdit || c.OptionsColumn.ReadOnly;
                    if (c.AppearanceCell.Options.UseTextOptions) dc.DefaultCellStyle.Alignment = ToAlign(c.AppearanceCell.TextOptions);
                    if (c.AppearanceHeader.Options.UseTextOptions) dc.HeaderCell.Style.Alignment = ToAlign(c.AppearanceHeader.TextOptions);
                    d.Columns.Add(dc);
                    if (c.SortOrder != ColumnSortOrder.None) dc.HeaderCell.SortGlyphDirection = c.SortOrder == ColumnSortOrder.Ascending ? SortOrder.Ascending : SortOrder.Descending;
                }
                if (OptionsView.ColumnAutoWidth && d.Columns.Count > 0) d.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                ApplyOptions();
            }
            finally { filling = false; }
            FillRows();
        }

        /// <summary>A column header's menu: the items the PopupMenuShowing handlers add.</summary>
        void ShowColumnMenu(GridColumn column)
        {
            var menu = new Menu.GridViewMenu(this);
            var point = Dgv.PointToClient(Control.MousePosition);
            var e = new PopupMenuShowingEventArgs(GridMenuType.Column, menu, new DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo { Column = column, HitTest = DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.Column, HitPoint = point }, true);
            RaisePopupMenu(e);
            if (e.Allow && menu.Items.Count > 0) menu.ShowPopup(Dgv, point);
        }

        static DataGridViewContentAlignment ToAlign(TextOptions t) { return Drawing.GridCellAlignment.FromTextOptions(t); }

        void ApplyOptions()
        {
            var d = Dgv;
            if (d == null) return;
            d.RowHeadersVisible = OptionsView.ShowIndicator;
            d.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
            d.CellBorderStyle = OptionsView.ShowHorzLines && OptionsView.ShowVertLines ? DataGridViewCellBorderStyle.Single : OptionsView.ShowHorzLines ? DataGridViewCellBorderStyle.SingleHorizontal : OptionsView.ShowVertLines ? DataGridViewCellBorderStyle.SingleVertical : DataGridViewCellBorderStyle.None;
            d.MultiSelect = OptionsSelection.MultiSelect;
            d.AllowUserToOrderColumns = OptionsCustomization.AllowColumnMoving;
            if (RowHeight > 0) d.RowTemplate.Height = RowHeight;
            var row = Appearance.Row;
            if (row.Options.UseBackColor) d.DefaultCellStyle.BackColor = row.BackColor;
            if (row.Options.UseForeColor) d.DefaultCellStyle.ForeColor = row.ForeColor;
            if (row.Options.UseFont) d.DefaultCellStyle.Font = row.Font;
            if (Appearance.SelectedRow.Options.UseBackColor) d.DefaultCellStyle.SelectionBackColor = Appearance.SelectedRow.BackColor;
            if (Appearance.SelectedRow.Options.UseForeColor) d.DefaultCellStyle.SelectionForeColor = Appearance.SelectedRow.ForeColor;
            if (Appearance.Empty.Options.UseBackColor) d.BackgroundColor = Appearance.Empty.BackColor;
            d.ScrollBars = VertScrollVisibility == ScrollVisibility.Never && HorzScrollVisibility == ScrollVisibility.Never ? ScrollBars.None : VertScrollVisibility == ScrollVisibility.Never ? ScrollBars.Horizontal : HorzScrollVisibility == ScrollVisibility.Never ? ScrollBars.Vertical : ScrollBars.Both;
        }

        protected override void OnDataRefreshed()
        {
            if (!populating && Dgv != null && Dgv.Columns.Count == 0 && Columns.Count == 0 && OptionsBehavior.AutoPopulateColumns && List.Count > 0) { PopulateColumns(); return; }
            FillRows();
        }

        void FillRows()
        {
            var d = Dgv;
            if (d == null || filling) return;
            filling = true;
            suppressSelection = true;
            int old = focusedRow;
            try
            {
                d.RowCount = 0;
                // A DataGridView holds no rows before it has columns (Mono's throws), as while columns are populated.
                d.RowCount = d.Columns.Count == 0 ? 0 : RowCount;
                selected.Clear();
                if (RowCount > 0) { d.ClearSelection(); }
                d.Invalidate();
            }
            finally { filling = false; suppressSelection = false; }
            SyncFocus();
            SyncSelection();
            if (old != focusedRow) FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(old, focusedRow));
        }

        void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
            var c = (GridColumn)Dgv.Columns[e.ColumnIndex].Tag;
            var check = c.ColumnEdit as RepositoryItemCheckEdit;
            if (check != null) { e.Value = check.IsChecked(e.Value); e.FormattingApplied = true; }
            else
            {
                e.Value = GetDisplayText(c, e.Value, GetDataSourceRowIndex(e.RowIndex), e.RowIndex);
                e.FormattingApplied = true;
            }
            var a = new AppearanceObject();
            if (c.AppearanceCell.Options.UseBackColor || c.AppearanceCell.Options.UseForeColor || c.AppearanceCell.Options.UseFont) a.Assign(c.AppearanceCell);
            if (RowStyle != null) RowStyle(this, new RowStyleEventArgs(e.RowIndex, a));
            if (RowCellStyle != null) RowCellStyle(this, new RowCellStyleEventArgs(e.RowIndex, c, a, GetRowCellValue(e.RowIndex, c)));
            if (a.Options.UseBackColor) e.CellStyle.BackColor = a.BackColor;
            if (a.Options.UseForeColor) e.CellStyle.ForeColor = a.ForeColor;
            if (a.Options.UseFont) e.CellStyle.Font = a.Font;
        }

        void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex < 0) return;
            var c = (GridColumn)Dgv.Columns[e.ColumnIndex].Tag;
            var cache = new GraphicsCache(e.Graphics);
            if (e.RowIndex < 0)
            {
                if (CustomDrawColumnHeader == null) return;
                var info = new HeaderObjectInfoArgs { Cache = cache, Bounds = e.CellBounds, Caption = c.Caption, CaptionRect = Rectangle.Inflate(e.CellBounds, -3, 0) };
                info.Appearance.Assign(Appearance.HeaderPanel);
                if (c.AppearanceHeader.Options.UseTextOptions) info.Appearance.TextOptions.HAlignment = c.AppearanceHeader.TextOptions.HAlignment;
                var h = new ColumnHeaderCustomDrawEventArgs(cache, c, info);
                CustomDrawColumnHeader(this, h);
                e.Handled = h.Handled;
                return;
            }
            if (CustomDrawCell == null) return;
            var a = new AppearanceObject();
            a.BackColor = (e.State & DataGridViewElementStates.Selected) != 0 ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor;
            a.ForeColor = (e.State & DataGridViewElementStates.Selected) != 0 ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor;
            a.Font = e.CellStyle.Font;
            var args = new RowCellCustomDrawEventArgs(cache, e.CellBounds, a, e.RowIndex, c, e.Value, e.FormattedValue as string ?? "");
            CustomDrawCell(this, args);
            e.Handled = args.Handled;
        }

        void SyncFocus()
        {
            var d = Dgv;
            if (d == null || filling) return;
            int row = d.CurrentCell == null ? (RowCount > 0 ? 0 : InvalidRowHandle) : d.CurrentCell.RowIndex;
            var col = d.CurrentCell == null ? null : (GridColumn)d.Columns[d.CurrentCell.ColumnIndex].Tag;
            if (col != focusedColumn) { var p = focusedColumn; focusedColumn = col; FocusedColumnChanged?.Invoke(this, new FocusedColumnChangedEventArgs(p, col)); }
            if (row != focusedRow) { int p = focusedRow; focusedRow = row; FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(p, row)); }
        }

        void SyncSelection()
        {
            var d = Dgv;
            if (d == null) return;
            var now = new HashSet<int>(d.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).Concat(d.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex)));
            if (now.SetEquals(selected)) return;
            selected.Clear();
            selected.UnionWith(now);
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(CollectionChangeAction.Refresh, InvalidRowHandle));
        }

        public override int FocusedRowHandle
        {
            get { return focusedRow; }
            set
            {
                var d = Dgv;
                if (d == null || !IsValidRowHandle(value)) { int p = focusedRow; focusedRow = value; if (p != value) FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(p, value)); return; }
                int col = d.CurrentCell != null ? d.CurrentCell.ColumnIndex : 0;
                if (d.Columns.Count > 0) d.CurrentCell = d.Rows[value].Cells[Math.Max(0, col)];
                if (!OptionsSelection.MultiSelect) { d.ClearSelection(); d.Rows[value].Selected = true; }
                SyncFocus();
            }
        }
        public override GridColumn FocusedColumn
        {
            get { return focusedColumn; }
            set
            {
                var d = Dgv;
                if (d == null || value == null || !IsValidRowHandle(focusedRow)) { focusedColumn = value; return; }
                var dc = d.Columns.Cast<DataGridViewColumn>().FirstOrDefault(x => x.Tag == value);
                if (dc != null) d.CurrentCell = d.Rows[focusedRow].Cells[dc.Index];
                SyncFocus();
            }
        }
        public int[] GetSelectedRows()
        {
            if (Dgv == null) return new int[0];
            var rows = new SortedSet<int>(Dgv.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).Concat(Dgv.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex)));
            if (rows.Count == 0 && IsValidRowHandle(focusedRow)) rows.Add(focusedRow);
            return rows.ToArray();
        }
        public int SelectedRowsCount { get { return GetSelectedRows().Length; } }
        public bool IsRowSelected(int rowHandle) { return Dgv != null && IsValidRowHandle(rowHandle) && Dgv.Rows[rowHandle].Selected; }
        public void SelectRow(int rowHandle) { if (Dgv != null && IsValidRowHandle(rowHandle)) Dgv.Rows[rowHandle].Selected = true; }
        public void UnselectRow(int rowHandle) { if (Dgv != null && IsValidRowHandle(rowHandle)) Dgv.Rows[rowHandle].Selected = false; }
        public override void ClearSelection() { Dgv?.ClearSelection(); }
        public override void SelectAll() { Dgv?.SelectAll(); }
        public override void SelectRange(int start, int end) { for (int i = Math.Min(start, end); i <= Math.Max(start, end); i++) SelectRow(i); }
        public void SelectCell(int rowHandle, GridColumn column) { SelectRow(rowHandle); }
        public override void BeginSelection() { suppressSelection = true; }
        public override void EndSelection() { suppressSelection = false; SyncSelection(); }
        public override void InvalidateRow(int rowHandle) { if (Dgv != null && IsValidRowHandle(rowHandle)) Dgv.InvalidateRow(rowHandle); }
        public void InvalidateRows() { Dgv?.Invalidate(); }
        public void RefreshRow(int rowHandle) { InvalidateRow(rowHandle); }
        public void InvalidateColumnHeader(GridColumn column) { Dgv?.Invalidate(); }
        public void MakeRowVisible(int rowHandle) { MakeRowVisible(rowHandle, false); }
        public void MakeRowVisible(int rowHandle, bool invalidate)
        {
            var d = Dgv;
            if (d == null || !IsValidRowHandle(rowHandle)) return;
            if (rowHandle < d.FirstDisplayedScrollingRowIndex || rowHandle >= d.FirstDisplayedScrollingRowIndex + d.DisplayedRowCount(false)) d.FirstDisplayedScrollingRowIndex = rowHandle;
        }
        public void MakeColumnVisible(GridColumn column) { }
        public void MoveNext() { if (IsValidRowHandle(focusedRow + 1)) FocusedRowHandle = focusedRow + 1; }
        public void MovePrev() { if (IsValidRowHandle(focusedRow - 1)) FocusedRowHandle = focusedRow - 1; }
        public void MoveFirst() { if (RowCount > 0) FocusedRowHandle = 0; }
        public void MoveLast() { if (RowCount > 0) FocusedRowHandle = RowCount - 1; }
        public void BestFitColumns() { Dgv?.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells); }
        internal override void BestFitColumn(GridColumn c) { var dc = Dgv?.Columns.Cast<DataGridViewColumn>().FirstOrDefault(x => x.Tag == c); if (dc != null) Dgv.AutoResizeColumn(dc.Index); }

        public bool IsGroupRow(int rowHandle) { return false; }
        public object GetGroupRowValue(int rowHandle) { return null; }
        public string GetGroupRowDisplayText(int rowHandle) { return ""; }
        public int GetParentRowHandle(int rowHandle) { return InvalidRowHandle; }
        public int GetChildRowCount(int rowHandle) { return 0; }
        public int GetChildRowHandle(int rowHandle, int childIndex) { return InvalidRowHandle; }
        public bool GetRowExpanded(int rowHandle) { return true; }
        public void ExpandGroupRow(int rowHandle) { }
        public void CollapseGroupRow(int rowHandle) { }
        public void ExpandGroupRow(int rowHandle, bool recursive) { ExpandGroupRow(rowHandle); }
        public void CollapseGroupRow(int rowHandle, bool recursive) { CollapseGroupRow(rowHandle); }
        public void ExpandAllGroups() { }
        public void CollapseAllGroups() { }

        /// <summary>What lies under a point of the grid control.</summary>
        protected override BaseHitInfo CalcHitInfoCore(Point p) { return CalcGridHitInfo(p); }
        public new GridHitInfo CalcHitInfo(Point p) { return CalcGridHitInfo(p); }
        public GridHitInfo CalcHitInfo(int x, int y) { return CalcGridHitInfo(new Point(x, y)); }
        GridHitInfo CalcGridHitInfo(Point p)
        {
            var hi = new GridHitInfo { HitPoint = p, RowHandle = InvalidRowHandle };
            var d = Dgv;
            if (d == null) return hi;
            var t = d.HitTest(p.X, p.Y);
            if (t.ColumnIndex >= 0) hi.Column = (GridColumn)d.Columns[t.ColumnIndex].Tag;
            switch (t.Type)
            {
                case DataGridViewHitTestType.Cell: hi.RowHandle = t.RowIndex; hi.HitTest = GridHitTest.RowCell; break;
                case DataGridViewHitTestType.RowHeader: hi.RowHandle = t.RowIndex; hi.HitTest = GridHitTest.RowIndicator; break;
                case DataGridViewHitTestType.ColumnHeader: hi.HitTest = GridHitTest.Column; break;
                case DataGridViewHitTestType.TopLeftHeader: hi.HitTest = GridHitTest.ColumnPanel; break;
                default: hi.HitTest = GridHitTest.EmptyRow; break;
            }
            return hi;
        }
        public GridViewInfo GetViewInfo() { return ViewInfo; }
        internal GridRowInfoCollection GetRowsInfo()
        {
            var rows = new GridRowInfoCollection();
            var d = Dgv;
            if (d == null || RowCount == 0) return rows;
            int first = Math.Max(0, d.FirstDisplayedScrollingRowIndex), n = d.DisplayedRowCount(true);
            for (int i = first; i < first + n && i < RowCount; i++) rows.Add(new GridRowInfo { RowHandle = i, Bounds = d.GetRowDisplayRectangle(i, false) });
            return rows;
        }
        internal GridColumnsInfo GetColumnsInfo()
        {
            var cols = new GridColumnsInfo();
            var d = Dgv;
            if (d == null) return cols;
            foreach (DataGridViewColumn dc in d.Columns) cols.Add(new GridColumnInfoArgs { Column = (GridColumn)dc.Tag, Caption = dc.HeaderText, Bounds = d.GetCellDisplayRectangle(dc.Index, -1, false) });
            return cols;
        }
        internal Rectangle GetCellBounds(int rowHandle, GridColumn c)
        {
            var d = Dgv;
            var dc = d?.Columns.Cast<DataGridViewColumn>().FirstOrDefault(x => x.Tag == c);
            return dc == null || !IsValidRowHandle(rowHandle) ? Rectangle.Empty : d.GetCellDisplayRectangle(dc.Index, rowHandle, false);
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum GridHitTest { None, Row, RowCell, RowIndicator, Column, ColumnPanel, ColumnEdge, GroupPanel, GroupPanelColumn, EmptyRow, Footer, RowPreview, FilterPanel }

    public class GridHitInfo : Views.Base.BaseHitInfo
    {
        public int RowHandle { get; set; }
        public GridColumn Column { get; set; }
        public GridHitTest HitTest { get; set; }
        public GridHitTest HitInfoType { get { return HitTest; } }
        public bool InGroupColumn { get { return HitTest == GridHitTest.GroupPanelColumn; } }
        public bool InRow { get { return HitTest == GridHitTest.Row || HitTest == GridHitTest.RowCell || HitTest == GridHitTest.RowIndicator; } }
        public bool InRowCell { get { return HitTest == GridHitTest.RowCell; } }
        public bool InColumn { get { return HitTest == GridHitTest.Column; } }
        public bool InColumnPanel { get { return HitTest == GridHitTest.Column || HitTest == GridHitTest.ColumnPanel; } }
        public bool InGroupPanel { get { return HitTest == GridHitTest.GroupPanel; } }
        public bool IsValid { get { return HitTest != GridHitTest.None; } }
    }

    public class GridRowInfo : ObjectInfoArgs
    {
        public int RowHandle { get; internal set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public object EditValue { get; internal set; }
    }

    public class GridGroupRowInfo : GridRowInfo
    {
        public GridColumn Column { get; internal set; }
        public Rectangle ButtonBounds { get; internal set; }
        public bool GroupExpanded { get; internal set; } = true;
    }

    public class GridRowInfoCollection : List<GridRowInfo>
    {
        public GridRowInfo GetInfoByHandle(int rowHandle) { return this.FirstOrDefault(r => r.RowHandle == rowHandle); }
    }

    public class GridColumnInfoArgs : HeaderObjectInfoArgs
    {
        public GridColumn Column { get; internal set; }
    }

    public class GridColumnsInfo : List<GridColumnInfoArgs>
    {
        public GridColumnInfoArgs this[GridColumn column] { get { return this.FirstOrDefault(c => c.Column == column); } }
    }

    public class GridCellInfo
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public Rectangle Bounds { get; internal set; }
        public int RowHandle { get; internal set; }
        public GridColumn Column { get; internal set; }
    }

    public class GridViewInfo : Views.Base.ViewInfo.ColumnViewInfo
    {
        readonly GridView view;
        public GridViewInfo(GridView view) { this.view = view; }
        public GridView View { get { return view; } }
        public GridCellInfo GetGridCellInfo(int rowHandle, GridColumn column) { return new GridCellInfo { RowHandle = rowHandle, Column = column, Bounds = view.GetCellBounds(rowHandle, column) }; }
        public GridCellInfo GetGridCellInfo(GridHitInfo hit) { return GetGridCellInfo(hit.RowHandle, hit.Column); }
        /// <summary>The rows now on screen.</summary>
        public GridRowInfoCollection RowsInfo { get { return view.GetRowsInfo(); } }
        /// <summary>The column headers now on screen.</summary>
        public GridColumnsInfo ColumnsInfo { get { return view.GetColumnsInfo(); } }
        public void UpdateCellAppearance(GridCellInfo cell) { }
    }
}


namespace DevExpress.Data
{
    public class CurrencyDataController
    {
        internal CurrencyDataController(Func<int[]> rows, Action<int, bool> select) { Selection = new Selection.SelectionController(rows, select); }
        public Selection.SelectionController Selection { get; private set; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GridMenuType { User, Column, Group, Summary, Row }

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(GridMenuType menuType, Menu.GridViewMenu menu, ViewInfo.GridHitInfo hitInfo, bool allow) { MenuType = menuType; Menu = menu; HitInfo = hitInfo; Allow = allow; }
        public GridMenuType MenuType { get; private set; }
        public Menu.GridViewMenu Menu { get; set; }
        public ViewInfo.GridHitInfo HitInfo { get; private set; }
        public bool Allow { get; set; }
        public Point Point { get { return HitInfo == null ? Point.Empty : HitInfo.HitPoint; } }
    }
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class ColumnEventArgs : EventArgs { public ColumnEventArgs(GridColumn column) { Column = column; } public GridColumn Column { get; private set; } }
    public delegate void ColumnEventHandler(object sender, ColumnEventArgs e);
}

namespace DevExpress.XtraGrid.Menu
{
    public class GridViewMenu : Utils.Menu.DXPopupMenu
    {
        public GridViewMenu(Views.Grid.GridView view) { View = view; }
        public Views.Grid.GridView View { get; private set; }
    }
}

namespace DevExpress.XtraGrid.Controls
{
    /// <summary>The find box a grid view shows above its rows.</summary>
    public class FindControl : UserControl { }
}

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
    /// <summary>Base of a view's screen layout info.</summary>
    public class BaseViewInfo { }
    public class ColumnViewInfo : BaseViewInfo { }
}

namespace DevExpress.XtraGrid.Drawing
{
    /// <summary>Maps an appearance's text options to a cell alignment of the DataGridView.</summary>
    public static class GridCellAlignment
    {
        public static DataGridViewContentAlignment FromTextOptions(TextOptions t)
        {
            return t.HAlignment == HorzAlignment.Center ? DataGridViewContentAlignment.MiddleCenter : t.HAlignment == HorzAlignment.Far ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft;
        }
    }
}
