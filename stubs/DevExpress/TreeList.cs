// Stands in for the outside Windows Forms control suite (its tree list part): a TreeList shows its
// nodes in a TreeView; each node keeps one value per column and shows the visible columns' text.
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
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowMoveToCustomizationForm { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool FixedWidth { get; set; }
        public bool ReadOnly { get; set; }
        public bool ShowInCustomizationForm { get; set; } = true;
    }

    public enum SummaryItemType { None, Sum, Min, Max, Count, Average, Custom }

    public class TreeListColumn : Component
    {
        string caption;
        bool visible;
        int visibleIndex = -1;
        internal TreeList Tree;
        public string Name { get; set; }
        public string FieldName { get; set; } = "";
        public string Caption { get { return caption ?? FieldName; } set { caption = value; Tree?.RefreshTexts(); } }
        public int Width { get; set; } = 75;
        public int MinWidth { get; set; } = 20;
        public bool Visible { get { return visible; } set { visible = value; if (value && visibleIndex < 0) visibleIndex = Tree == null ? 0 : Tree.Columns.Count(c => c.visible && c != this); if (!value) visibleIndex = -1; Tree?.RefreshTexts(); } }
        public int VisibleIndex { get { return visibleIndex; } set { visibleIndex = value; visible = value >= 0; Tree?.RefreshTexts(); } }
        public int AbsoluteIndex { get { return Tree == null ? -1 : Tree.Columns.IndexOf(this); } }
        public int VisibleWidth { get { return visible ? Width : 0; } }
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
        public RepositoryItem ColumnEdit { get; set; }
        public SortOrder SortOrder { get; set; }
        public XtraGrid.ColumnSortMode SortMode { get; set; }
        public bool AllNodesSummary { get; set; }
        public SummaryItemType SummaryFooter { get; set; }
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public FormatInfo Format { get; } = new FormatInfo();
        public object Tag { get; set; }
    }

    public class TreeListColumnCollection : List<TreeListColumn>
    {
        readonly TreeList tree;
        internal TreeListColumnCollection(TreeList tree) { this.tree = tree; }
        public TreeListColumn this[string fieldName] { get { return ColumnByFieldName(fieldName); } }
        public TreeListColumn ColumnByFieldName(string fieldName) { return this.FirstOrDefault(c => c.FieldName == fieldName); }
        public TreeListColumn ColumnByName(string name) { return this.FirstOrDefault(c => c.Name == name); }
        public new void AddRange(IEnumerable<TreeListColumn> cols) { foreach (var c in cols) { c.Tree = tree; base.Add(c); } tree.RefreshTexts(); }
        public new void Add(TreeListColumn c) { c.Tree = tree; base.Add(c); tree.RefreshTexts(); }
        public TreeListColumn AddField(string fieldName) { var c = new TreeListColumn { FieldName = fieldName, Name = fieldName }; Add(c); return c; }
        public TreeListColumn Add() { var c = new TreeListColumn(); Add(c); return c; }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>A tree list node: column values, images and children, shown as a TreeNode.</summary>
    public class TreeListNode
    {
        static int nextId;
        internal readonly TreeNode View;
        readonly Dictionary<object, object> values = new Dictionary<object, object>();
        int imageIndex = -1, selectImageIndex = -1, stateImageIndex = -1;
        internal TreeListNode(TreeList tree, TreeListNode parent)
        {
            TreeList = tree; ParentNode = parent; Id = nextId++;
            View = new TreeNode { Tag = this };
            Nodes = new TreeListNodes(tree, this, View.Nodes);
        }
        public TreeList TreeList { get; private set; }
        public TreeListNode ParentNode { get; internal set; }
        public TreeListNodes Nodes { get; private set; }
        public int Id { get; private set; }
        public object Tag { get; set; }
        public int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }
        public bool HasChildren { get { return Nodes.Count > 0 || View.Nodes.Count > 0; } set { } }
        public bool Expanded
        {
            get { return View.IsExpanded; }
            set { if (value == View.IsExpanded) return; if (value) View.Expand(); else View.Collapse(); }
        }
        public bool Selected { get { return TreeList != null && TreeList.FocusedNode == this; } set { if (value && TreeList != null) TreeList.FocusedNode = this; } }
        public bool Visible { get; set; } = true;
        public CheckState CheckState { get { return View.Checked ? CheckState.Checked : CheckState.Unchecked; } set { View.Checked = value == CheckState.Checked; } }
        public bool Checked { get { return View.Checked; } set { View.Checked = value; } }
        public int ImageIndex { get { return imageIndex; } set { imageIndex = value; View.ImageIndex = value; } }
        public int SelectImageIndex { get { return selectImageIndex; } set { selectImageIndex = value; View.SelectedImageIndex = value; } }
        public int StateImageIndex { get { return stateImageIndex; } set { stateImageIndex = value; View.StateImageIndex = value; } }
        public object this[object column] { get { return GetValue(column); } set { SetValue(column, value); } }
        object Key(object column)
        {
            var c = column as TreeListColumn;
            if (c != null) return c.AbsoluteIndex >= 0 ? (object)c.AbsoluteIndex : c;
            var s = column as string;
            if (s != null && TreeList != null) { var byName = TreeList.Columns.ColumnByFieldName(s) ?? TreeList.Columns.ColumnByName(s); if (byName != null) return byName.AbsoluteIndex; }
            return column;
        }
        public object GetValue(object column) { object v; return values.TryGetValue(Key(column), out v) ? v : null; }
        public void SetValue(object column, object value) { values[Key(column)] = value; TreeList?.RefreshText(this); TreeList?.RaiseCellValueChanged(this, column as TreeListColumn, value); }
        internal void SetValues(object[] data) { if (data == null) return; for (int i = 0; i < data.Length; i++) values[i] = data[i]; }
        public string GetDisplayText(object column) { var c = column as TreeListColumn ?? TreeList?.Columns.ColumnByFieldName(column as string); return TreeList == null ? Convert.ToString(GetValue(column)) : TreeList.GetDisplayText(this, c); }
        public TreeListNode NextNode { get { var n = View.NextNode; return n?.Tag as TreeListNode; } }
        public TreeListNode FirstNode { get { return Nodes.FirstNode; } }
        public TreeListNode LastNode { get { return Nodes.LastNode; } }
        public TreeListNode NextVisibleNode { get { return View.NextVisibleNode?.Tag as TreeListNode; } }
        public void ExpandAll() { View.ExpandAll(); }
        public void CollapseAll() { View.Collapse(false); }
        public override string ToString() { return View.Text; }
    }

    public class TreeListNodes : IEnumerable<TreeListNode>, IEnumerable
    {
        readonly TreeList tree;
        readonly TreeListNode owner;
        readonly TreeNodeCollection view;
        readonly List<TreeListNode> items = new List<TreeListNode>();
        internal TreeListNodes(TreeList tree, TreeListNode owner, TreeNodeCollection view) { this.tree = tree; this.owner = owner; this.view = view; }
        public TreeList TreeList { get { return tree; } }
        public TreeListNode ParentNode { get { return owner; } }
        public int Count { get { return items.Count; } }
        public TreeListNode this[int index] { get { return items[index]; } }
        public TreeListNode FirstNode { get { return items.Count > 0 ? items[0] : null; } }
        public TreeListNode LastNode { get { return items.Count > 0 ? items[items.Count - 1] : null; } }
        internal TreeListNode AddNode(object[] data, object tag)
        {
            var n = new TreeListNode(tree, owner) { Tag = tag };
            n.SetValues(data);
            items.Add(n);
            view.Add(n.View);
            tree.RefreshText(n);
            return n;
        }
        public TreeListNode Add(object[] data) { return AddNode(data, null); }
        public int IndexOf(TreeListNode node) { return items.IndexOf(node); }
        public bool Contains(TreeListNode node) { return items.Contains(node); }
        public void Remove(TreeListNode node) { if (items.Remove(node)) view.Remove(node.View); }
        public void RemoveAt(int index) { Remove(items[index]); }
        public void Clear() { items.Clear(); view.Clear(); }
        public IEnumerator<TreeListNode> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }
}

namespace DevExpress.XtraTreeList.ViewInfo
{
    public class RowInfo : ObjectInfoArgs
    {
        public TreeListNode Node { get; internal set; }
        public Rectangle TotalBounds { get { return Bounds; } }
        /// <summary>The cell of a column in this row.</summary>
        public CellInfo this[TreeListColumn column] { get { return new CellInfo { Column = column, Bounds = Bounds }; } }
    }

    public class RowsInfo
    {
        internal RowsInfo(List<RowInfo> rows) { Rows = rows; }
        public List<RowInfo> Rows { get; private set; }
        public RowInfo this[TreeListNode node] { get { return Rows.FirstOrDefault(r => r.Node == node); } }
    }

    public class TreeListViewInfo
    {
        readonly TreeList tree;
        internal TreeListViewInfo(TreeList tree) { this.tree = tree; }
        public RowsInfo RowsInfo
        {
            get
            {
                var rows = new List<RowInfo>();
                for (var n = tree.View.TopNode; n != null && n.Bounds.Top < tree.View.ClientSize.Height; n = n.NextVisibleNode)
                    rows.Add(new RowInfo { Node = (TreeListNode)n.Tag, Bounds = new Rectangle(0, n.Bounds.Top, tree.View.ClientSize.Width, n.Bounds.Height) });
                return new RowsInfo(rows);
            }
        }
    }

    public class CellInfo : ObjectInfoArgs
    {
        public TreeListColumn Column { get; internal set; }
    }
}

namespace DevExpress.XtraTreeList.Painter
{
    /// <summary>Paints the tree list's elements; the tree list asks for one through CreatePainter.</summary>
    public class TreeListPainter
    {
        public TreeListPainter() { }
    }
}



namespace DevExpress.XtraTreeList
{
    public enum HitInfoType { None, Empty, Cell, Button, StateImage, SelectImage, Row, RowIndent, Column, ColumnButton, ColumnEdge, Checkbox, HScrollBar, VScrollBar }
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }

    public class TreeListAppearanceCollection : AppearanceCollection
    {
        public AppearanceObject Empty { get { return Get("Empty"); } }
        public AppearanceObject EvenRow { get { return Get("EvenRow"); } }
        public AppearanceObject FocusedCell { get { return Get("FocusedCell"); } }
        public AppearanceObject FocusedRow { get { return Get("FocusedRow"); } }
        public AppearanceObject FooterPanel { get { return Get("FooterPanel"); } }
        public AppearanceObject GroupButton { get { return Get("GroupButton"); } }
        public AppearanceObject GroupFooter { get { return Get("GroupFooter"); } }
        public AppearanceObject HeaderPanel { get { return Get("HeaderPanel"); } }
        public AppearanceObject HideSelectionRow { get { return Get("HideSelectionRow"); } }
        public AppearanceObject HorzLine { get { return Get("HorzLine"); } }
        public AppearanceObject OddRow { get { return Get("OddRow"); } }
        public AppearanceObject Preview { get { return Get("Preview"); } }
        public AppearanceObject Row { get { return Get("Row"); } }
        public AppearanceObject SelectedRow { get { return Get("SelectedRow"); } }
        public AppearanceObject TreeLine { get { return Get("TreeLine"); } }
        public AppearanceObject VertLine { get { return Get("VertLine"); } }
    }

    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ShowToolTips { get; set; } = true;
        public bool AllowExpandOnDblClick { get; set; } = true;
        public bool AutoChangeParent { get; set; } = true;
        public bool AutoSelectAllInEditor { get; set; } = true;
        public bool CloseEditorOnLostFocus { get; set; } = true;
        public bool ExpandNodeOnDrag { get; set; } = true;
        public bool KeepSelectedOnClick { get; set; } = true;
        public bool ResizeNodes { get; set; } = true;
        public bool SmartMouseHover { get; set; } = true;
    }
    public class TreeListOptionsView
    {
        internal Action Changed;
        bool showColumns = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
        public bool ShowHorzLines { get; set; } = true;
        public bool ShowFocusedFrame { get; set; } = true;
        public bool ShowColumns { get { return showColumns; } set { showColumns = value; Changed?.Invoke(); } }
        public bool ShowIndentAsRowStyle { get; set; }
        public bool AutoCalcPreviewLineCount { get; set; }
        public bool AutoWidth { get; set; } = true;
        public bool ShowButtons { get; set; } = true;
    }
    public class TreeListOptionsMenu { public bool EnableColumnMenu { get; set; } = true; public bool EnableFooterMenu { get; set; } = true; }
    public class TreeListOptionsSelection { public bool EnableAppearanceFocusedCell { get; set; } = true; public bool EnableAppearanceFocusedRow { get; set; } = true; public bool UseIndicatorForSelection { get; set; } public bool MultiSelect { get; set; } }
    public class TreeListOptionsNavigation { public bool EnterMovesNextColumn { get; set; } public bool UseTabKey { get; set; } = true; }

    public class TreeListHitInfo
    {
        public TreeListNode Node { get; internal set; }
        public TreeListColumn Column { get; internal set; }
        public HitInfoType HitInfoType { get; internal set; }
        public Point MousePoint { get; internal set; }
    }

    public class NodeEventArgs : EventArgs { public NodeEventArgs(TreeListNode node) { Node = node; } public TreeListNode Node { get; private set; } }
    public delegate void NodeEventHandler(object sender, NodeEventArgs e);
    public class FocusedNodeChangedEventArgs : NodeEventArgs { public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) : base(node) { OldNode = oldNode; } public TreeListNode OldNode { get; private set; } }
    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);
    public class BeforeExpandEventArgs : NodeEventArgs { public BeforeExpandEventArgs(TreeListNode node) : base(node) { CanExpand = true; } public bool CanExpand { get; set; } }
    public delegate void BeforeExpandEventHandler(object sender, BeforeExpandEventArgs e);
    public class BeforeCollapseEventArgs : NodeEventArgs { public BeforeCollapseEventArgs(TreeListNode node) : base(node) { CanCollapse = true; } public bool CanCollapse { get; set; } }
    public delegate void BeforeCollapseEventHandler(object sender, BeforeCollapseEventArgs e);
    public class BeforeFocusNodeEventArgs : NodeEventArgs { public BeforeFocusNodeEventArgs(TreeListNode oldNode, TreeListNode node) : base(node) { OldNode = oldNode; CanFocus = true; } public TreeListNode OldNode { get; private set; } public bool CanFocus { get; set; } }
    public delegate void BeforeFocusNodeEventHandler(object sender, BeforeFocusNodeEventArgs e);
    public class NodeClickEventArgs : NodeEventArgs { public NodeClickEventArgs(TreeListNode node, Point point) : base(node) { Point = point; } public Point Point { get; private set; } }
    public delegate void NodeClickEventHandler(object sender, NodeClickEventArgs e);
    public class CellValueChangedEventArgs : NodeEventArgs { public CellValueChangedEventArgs(TreeListColumn column, TreeListNode node, object value) : base(node) { Column = column; Value = value; } public TreeListColumn Column { get; private set; } public object Value { get; private set; } }
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
    public class GetNodeDisplayValueEventArgs : NodeEventArgs { public GetNodeDisplayValueEventArgs(TreeListColumn column, TreeListNode node) : base(node) { Column = column; } public TreeListColumn Column { get; private set; } public object Value { get; set; } }
    public delegate void GetNodeDisplayValueEventHandler(object sender, GetNodeDisplayValueEventArgs e);
    public class GetSelectImageEventArgs : NodeEventArgs { public GetSelectImageEventArgs(TreeListNode node, bool focused) : base(node) { FocusedNode = focused; NodeImageIndex = node.ImageIndex; } public bool FocusedNode { get; private set; } public int NodeImageIndex { get; set; } }
    public delegate void GetSelectImageEventHandler(object sender, GetSelectImageEventArgs e);
    public class CompareNodeValuesEventArgs : EventArgs
    {
        public CompareNodeValuesEventArgs(TreeListNode node1, TreeListNode node2, object v1, object v2, TreeListColumn column, SortOrder order) { Node1 = node1; Node2 = node2; NodeValue1 = v1; NodeValue2 = v2; Column = column; SortOrder = order; }
        public TreeListNode Node1 { get; private set; }
        public TreeListNode Node2 { get; private set; }
        public object NodeValue1 { get; private set; }
        public object NodeValue2 { get; private set; }
        public TreeListColumn Column { get; private set; }
        public SortOrder SortOrder { get; private set; }
        public int Result { get; set; }
    }
    public delegate void CompareNodeValuesEventHandler(object sender, CompareNodeValuesEventArgs e);
    public class CustomDrawEventArgs : EventArgs
    {
        public CustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance) { Cache = cache; Bounds = bounds; Appearance = appearance; }
        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public Rectangle Bounds { get; private set; }
        public AppearanceObject Appearance { get; private set; }
        public bool Handled { get; set; }
    }

    public class CustomDrawNodeCellEventArgs : CustomDrawEventArgs
    {
        public CustomDrawNodeCellEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node, TreeListColumn column, string text)
            : base(cache, bounds, appearance)
        { Node = node; Column = column; CellText = text; CellValue = node.GetValue(column); }
        public TreeListNode Node { get; private set; }
        public TreeListColumn Column { get; private set; }
        public string CellText { get; set; }
        public object CellValue { get; private set; }
        public bool Focused { get; internal set; }
    }
    public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);

    /// <summary>
    /// A tree of nodes with columns, over a TreeView: each node shows its visible columns' display
    /// text; focus, expansion and clicks raise the tree list's events.
    /// </summary>
    public class TreeList : UserControl, ISupportInitialize
    {
        internal readonly TreeView View;
        readonly TreeListNodes nodes;
        int locks, reloadLocks;
        TreeListNode focused;
        object selectImageList, stateImageList;
        public TreeList()
        {
            View = new TreeView { Dock = DockStyle.Fill, HideSelection = false, BorderStyle = BorderStyle.None, FullRowSelect = true, ShowLines = true };
            Controls.Add(View);
            nodes = new TreeListNodes(this, null, View.Nodes);
            Columns = new TreeListColumnCollection(this);
            OptionsView.Changed = () => { };
            View.BeforeExpand += (s, e) => { var a = new BeforeExpandEventArgs((TreeListNode)e.Node.Tag); BeforeExpand?.Invoke(this, a); e.Cancel = !a.CanExpand; };
            View.AfterExpand += (s, e) => AfterExpand?.Invoke(this, new NodeEventArgs((TreeListNode)e.Node.Tag));
            View.BeforeCollapse += (s, e) => { var a = new BeforeCollapseEventArgs((TreeListNode)e.Node.Tag); BeforeCollapse?.Invoke(this, a); e.Cancel = !a.CanCollapse; };
            View.AfterCollapse += (s, e) => AfterCollapse?.Invoke(this, new NodeEventArgs((TreeListNode)e.Node.Tag));
            View.BeforeSelect += (s, e) => { var a = new BeforeFocusNodeEventArgs(focused, (TreeListNode)e.Node.Tag); BeforeFocusNode?.Invoke(this, a); e.Cancel = !a.CanFocus; };
            View.AfterSelect += (s, e) => SetFocused((TreeListNode)e.Node?.Tag);
            View.NodeMouseClick += (s, e) => { if (e.X < e.Node.Bounds.Left && e.Node.StateImageIndex >= 0) StateImageClick?.Invoke(this, new NodeClickEventArgs((TreeListNode)e.Node.Tag, e.Location)); };
            View.DrawNode += OnDrawNode;
            View.MouseDown += (s, e) => OnMouseDown(e);
            View.MouseUp += (s, e) => OnMouseUp(e);
            View.MouseMove += (s, e) => OnMouseMove(e);
            View.MouseClick += (s, e) => OnMouseClick(e);
            View.MouseDoubleClick += (s, e) => OnMouseDoubleClick(e);
            View.MouseEnter += (s, e) => OnMouseEnter(e);
            View.MouseLeave += (s, e) => OnMouseLeave(e);
            View.MouseHover += (s, e) => OnMouseHover(e);
            View.Click += (s, e) => OnClick(e);
            View.DoubleClick += (s, e) => OnDoubleClick(e);
            View.KeyDown += (s, e) => OnKeyDown(e);
            View.KeyUp += (s, e) => OnKeyUp(e);
            View.KeyPress += (s, e) => OnKeyPress(e);
            View.Enter += (s, e) => OnEnter(e);
            View.Leave += (s, e) => OnLeave(e);
            Painter = CreatePainter();
            scrollInfo = new Scrolling.ScrollInfo(this);
        }
        protected virtual Painter.TreeListPainter CreatePainter() { return new Painter.TreeListPainter(); }
        internal Painter.TreeListPainter Painter { get; private set; }
        public TreeListNodes Nodes { get { return nodes; } }
        public TreeListColumnCollection Columns { get; private set; }
        public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsNavigation OptionsNavigation { get; } = new TreeListOptionsNavigation();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public ToolTipController ToolTipController { get; set; }
        public TreeListViewInfo ViewInfo { get { return new TreeListViewInfo(this); } }
        public int RowHeight { get { return View.ItemHeight; } set { if (value > 0) View.ItemHeight = value; } }
        public int TreeLevelWidth { get { return View.Indent; } set { if (value > 0) View.Indent = value; } }
        public TreeListColumn FocusedColumn { get; set; }
        public object SelectImageList { get { return selectImageList; } set { selectImageList = value; View.ImageList = ImageHelper.ToImageList(value); } }
        public object StateImageList { get { return stateImageList; } set { stateImageList = value; View.StateImageList = ImageHelper.ToImageList(value); } }
        public TreeListMultiSelection Selection { get { return new TreeListMultiSelection(focused); } }
        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event BeforeFocusNodeEventHandler BeforeFocusNode;
        public event BeforeExpandEventHandler BeforeExpand;
        public event NodeEventHandler AfterExpand;
        public event BeforeCollapseEventHandler BeforeCollapse;
        public event NodeEventHandler AfterCollapse;
        CustomDrawNodeCellEventHandler customDrawNodeCell;
        /// <summary>Raised for each shown node's cell; the tree draws its text itself unless a handler sets Handled.</summary>
        public event CustomDrawNodeCellEventHandler CustomDrawNodeCell
        {
            add { customDrawNodeCell += value; View.DrawMode = TreeViewDrawMode.OwnerDrawText; }
            remove { customDrawNodeCell -= value; if (customDrawNodeCell == null) View.DrawMode = TreeViewDrawMode.Normal; }
        }
        void OnDrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            var node = e.Node.Tag as TreeListNode;
            if (customDrawNodeCell == null || node == null || e.Bounds.IsEmpty) { e.DrawDefault = true; return; }
            var column = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).FirstOrDefault() ?? Columns.FirstOrDefault();
            var a = new AppearanceObject();
            bool selected = (e.State & TreeNodeStates.Selected) != 0;
            a.BackColor = selected ? SystemColors.Highlight : View.BackColor;
            a.ForeColor = selected ? SystemColors.HighlightText : View.ForeColor;
            a.Font = View.Font;
            var args = new CustomDrawNodeCellEventArgs(new GraphicsCache(e.Graphics), e.Bounds, a, node, column, e.Node.Text) { Focused = selected };
            customDrawNodeCell(this, args);
            if (args.Handled) return;
            a.FillRectangle(args.Cache, e.Bounds);
            TextRenderer.DrawText(e.Graphics, args.CellText, a.Font, e.Bounds, a.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
        public event GetNodeDisplayValueEventHandler GetNodeDisplayValue;
        public event CellValueChangedEventHandler CellValueChanged;
        public event NodeClickEventHandler StateImageClick;
        public event GetSelectImageEventHandler GetSelectImage;
        public event CompareNodeValuesEventHandler CompareNodeValues;
        public event EventHandler SelectionChanged;
        public event CancelEventHandler ShowingEditor;
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        /// <summary>How many nodes are shown (their parents expanded).</summary>
        public int VisibleNodesCount { get { int n = 0; for (var t = View.Nodes.Count > 0 ? View.Nodes[0] : null; t != null; t = t.NextVisibleNode) n++; return n; } }
        /// <summary>The index, among shown nodes, of the node at the top.</summary>
        public int TopVisibleNodeIndex
        {
            get { int i = 0; for (var t = View.Nodes.Count > 0 ? View.Nodes[0] : null; t != null && t != View.TopNode; t = t.NextVisibleNode) i++; return i; }
            set { int i = 0; var t = View.Nodes.Count > 0 ? View.Nodes[0] : null; while (t != null && i < value && t.NextVisibleNode != null) { t = t.NextVisibleNode; i++; } if (t != null) View.TopNode = t; }
        }
        public void InvalidateNodes() { RefreshTexts(); View.Invalidate(); }
        public event GetCustomNodeCellEditEventHandler CustomNodeCellEdit;
        Scrolling.ScrollInfo scrollInfo;
        public void SetFocusedNode(TreeListNode node) { FocusedNode = node; }

        public TreeListNode FocusedNode
        {
            get { return focused; }
            set { if (value == null) { View.SelectedNode = null; SetFocused(null); } else View.SelectedNode = value.View; }
        }
        void SetFocused(TreeListNode node)
        {
            if (node == focused) return;
            var old = focused;
            focused = node;
            FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, node));
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode) { return AppendNode(nodeData, parentNode, null); }
        /// <summary>Adds a node; the first node added to an empty tree takes the focus, as the control's does.</summary>
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag)
        {
            var list = parentNode == null ? nodes : parentNode.Nodes;
            var data = nodeData as object[] ?? (nodeData == null ? new object[0] : new[] { nodeData });
            var node = list.AddNode(data, tag);
            if (parentNode == null && nodes.Count == 1) FocusedNode = node;
            return node;
        }
        internal static IEnumerable<TreeListNode> All(TreeListNodes list) { foreach (var n in list) { yield return n; foreach (var c in All(n.Nodes)) yield return c; } }
        public void ClearNodes() { nodes.Clear(); SetFocused(null); }
        public void DeleteNode(TreeListNode node) { (node.ParentNode == null ? nodes : node.ParentNode.Nodes).Remove(node); }
        public void ExpandAll() { View.ExpandAll(); }
        public void CollapseAll() { View.CollapseAll(); }
        public void MakeNodeVisible(TreeListNode node) { node?.View.EnsureVisible(); }
        public void InvalidateNode(TreeListNode node) { if (node != null) RefreshText(node); View.Invalidate(); }
        public void BeginUpdate() { locks++; View.BeginUpdate(); }
        public void EndUpdate() { if (locks > 0) { locks--; View.EndUpdate(); } if (locks == 0) RefreshTexts(); }
        public void BeginUnboundLoad() { BeginUpdate(); }
        public void EndUnboundLoad() { EndUpdate(); }
        public void LockReloadNodes() { reloadLocks++; }
        public void UnlockReloadNodes() { if (reloadLocks > 0) reloadLocks--; }
        public void BeginInit() { }
        public void EndInit() { RefreshTexts(); }
        public void CancelCurrentEdit() { }
        public void EndCurrentEdit() { }
        public void HideEditor() { }
        public void ShowEditor() { }
        public override bool Focused { get { return base.Focused || View.Focused; } }
        protected override void OnMouseMove(MouseEventArgs e) { base.OnMouseMove(e); ToolTipController?.ShowHintFor(this, e.Location); }
        public new bool Focus() { return View.Focus(); }

        /// <summary>What lies under a point of the control.</summary>
        public TreeListHitInfo CalcHitInfo(Point p)
        {
            var hi = new TreeListHitInfo { MousePoint = p, HitInfoType = HitInfoType.Empty };
            var t = View.HitTest(p);
            if (t.Node == null) return hi;
            hi.Node = (TreeListNode)t.Node.Tag;
            hi.Column = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).FirstOrDefault();
            switch (t.Location)
            {
                case TreeViewHitTestLocations.PlusMinus: hi.HitInfoType = HitInfoType.Button; break;
                case TreeViewHitTestLocations.StateImage: hi.HitInfoType = HitInfoType.StateImage; break;
                case TreeViewHitTestLocations.Image: hi.HitInfoType = HitInfoType.SelectImage; break;
                case TreeViewHitTestLocations.Label: hi.HitInfoType = HitInfoType.Cell; break;
                case TreeViewHitTestLocations.Indent: hi.HitInfoType = HitInfoType.RowIndent; break;
                default: hi.HitInfoType = HitInfoType.Row; break;
            }
            return hi;
        }

        internal string GetDisplayText(TreeListNode node, TreeListColumn column)
        {
            object value = column == null ? null : node.GetValue(column);
            if (GetNodeDisplayValue != null && column != null)
            {
                var e = new GetNodeDisplayValueEventArgs(column, node) { Value = value };
                GetNodeDisplayValue(this, e);
                value = e.Value;
            }
            if (column?.ColumnEdit != null) return column.ColumnEdit.GetDisplayText(value);
            return value == null ? "" : Convert.ToString(value);
        }

        internal void RefreshText(TreeListNode node)
        {
            if (locks > 0) return;
            var cols = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
            if (cols.Count == 0 && Columns.Count > 0) cols.Add(Columns[0]);
            string text = cols.Count == 0 ? Convert.ToString(node.GetValue(0)) : string.Join("    ", cols.Select(c => GetDisplayText(node, c)).Where(s => s.Length > 0));
            if (node.View.Text != text) node.View.Text = text;
            if (GetSelectImage != null)
            {
                var e = new GetSelectImageEventArgs(node, node == focused);
                GetSelectImage(this, e);
                node.View.ImageIndex = e.NodeImageIndex;
                node.View.SelectedImageIndex = e.NodeImageIndex;
            }
        }
        internal void RefreshTexts() { foreach (var n in All(nodes)) RefreshText(n); }
        internal void RaiseCellValueChanged(TreeListNode node, TreeListColumn column, object value) { CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(column, node, value)); }
        public void RefreshDataSource() { RefreshTexts(); }
        public new void Refresh() { RefreshTexts(); base.Refresh(); }
    }

    public class TreeListMultiSelection : IEnumerable<TreeListNode>
    {
        readonly List<TreeListNode> nodes = new List<TreeListNode>();
        internal TreeListMultiSelection(TreeListNode focused) { if (focused != null) nodes.Add(focused); }
        public int Count { get { return nodes.Count; } }
        public TreeListNode this[int index] { get { return nodes[index]; } }
        public IEnumerator<TreeListNode> GetEnumerator() { return nodes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return nodes.GetEnumerator(); }
    }
}
