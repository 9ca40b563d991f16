// Stands in for the outside Windows Forms control suite (its filter dialog, localizer, scrolling
// and tree-list helper parts), on plain Windows Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Filter.Parser
{
    public enum ExpressionOperators { None, Equal, NotEqual, Greater, GreaterOrEqual, Less, LessOrEqual, Like, NotLike, Null, NotNull, IsNull, NotIsNull, And, Or }
}

namespace DevExpress.XtraGrid.Filter
{
    using DevExpress.XtraGrid.Filter.Parser;

    /// <summary>
    /// The two-condition filter dialog of a grid column: operator and value boxes for each
    /// condition, joined by And/Or; OK writes the filter into the column's FilterInfo.
    /// </summary>
    public class FilterCustomDialog : Form
    {
        static readonly string[] OperatorTexts = { "=", "<>", ">", ">=", "<", "<=", "LIKE", "NOT LIKE", "IS NULL", "IS NOT NULL" };
        readonly GridColumn column;
        protected ImageComboBoxEdit piFirst = new ImageComboBoxEdit();
        protected ImageComboBoxEdit piSecond = new ImageComboBoxEdit();
        readonly TextEdit valueFirst = new TextEdit(), valueSecond = new TextEdit();
        readonly RadioButton andButton = new RadioButton { Text = "And", Checked = true }, orButton = new RadioButton { Text = "Or" };
        public FilterCustomDialog(GridColumn column, bool setFilterValue)
        {
            this.column = column;
            Text = "Custom filter";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(380, 150);
            StartPosition = FormStartPosition.CenterParent;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(210, 115) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(295, 115) };
            var panel = new Panel { Location = new Point(0, 0), Size = new Size(380, 110) };
            foreach (var pi in new[] { piFirst, piSecond })
            {
                pi.Properties.Items.AddRange(OperatorTexts.Cast<object>().ToArray());
                pi.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
                pi.EditValue = OperatorTexts[0];
                pi.Width = 110;
            }
            piFirst.Location = new Point(10, 10); valueFirst.Location = new Point(130, 10); valueFirst.Width = 240;
            andButton.Location = new Point(10, 42); orButton.Location = new Point(90, 42);
            piSecond.Location = new Point(10, 74); valueSecond.Location = new Point(130, 74); valueSecond.Width = 240;
            panel.Controls.AddRange(new Control[] { piFirst, piSecond, andButton, orButton, valueFirst, valueSecond });
            Controls.AddRange(new Control[] { ok, cancel, panel });
            AcceptButton = ok; CancelButton = cancel;
            if (setFilterValue && column.FilterInfo != null) valueFirst.Text = column.FilterInfo.FilterString;
        }
        static string Condition(string field, string op, string value)
        {
            if (string.IsNullOrEmpty(op)) return null;
            if (op == "IS NULL" || op == "IS NOT NULL") return "[" + field + "] " + op;
            if (string.IsNullOrEmpty(value)) return null;
            return "[" + field + "] " + op + " '" + value.Replace("'", "''") + "'";
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (DialogResult != DialogResult.OK) return;
            var a = Condition(column.FieldName, piFirst.EditValue as string, valueFirst.Text);
            var b = Condition(column.FieldName, piSecond.EditValue as string, valueSecond.Text);
            string filter = a != null && b != null ? "(" + a + ") " + (andButton.Checked ? "AND" : "OR") + " (" + b + ")" : a ?? b ?? "";
            column.FilterInfo = new ColumnFilterInfo(filter);
        }
    }
}

namespace DevExpress.XtraGrid.Localization
{
    public enum GridStringId { CustomizationCaption, MenuColumnColumnCustomization, CustomFilterDialogOkButton, CustomFilterDialogCancelButton }

    /// <summary>Gives the grid's own captions; set Active to replace them.</summary>
    public class GridLocalizer
    {
        static GridLocalizer active = new GridLocalizer();
        public static GridLocalizer Active { get { return active; } set { active = value ?? new GridLocalizer(); } }
        public virtual string GetLocalizedString(GridStringId id)
        {
            switch (id)
            {
                case GridStringId.CustomizationCaption: return "Customization";
                case GridStringId.MenuColumnColumnCustomization: return "Column Chooser";
                case GridStringId.CustomFilterDialogOkButton: return "&OK";
                case GridStringId.CustomFilterDialogCancelButton: return "&Cancel";
                default: return id.ToString();
            }
        }
    }
}

namespace DevExpress.XtraGrid.Scrolling
{
    /// <summary>The scroll bars of a grid view; LayoutChanged runs after each relayout.</summary>
    public class ScrollInfo
    {
        readonly Views.Base.BaseView view;
        public ScrollInfo(Views.Base.BaseView view) { this.view = view; }
        public bool VScrollVisible
        {
            get { var d = view.GridControl?.Grid; return d != null && d.Controls.OfType<System.Windows.Forms.VScrollBar>().Any(s => s.Visible); }
        }
        public virtual void LayoutChanged() { }
    }
}

namespace DevExpress.XtraTreeList.Scrolling
{
    public class ScrollInfo
    {
        readonly TreeList tree;
        internal ScrollInfo(TreeList tree) { this.tree = tree; }
        public bool VScrollVisible
        {
            get { var v = tree.View; return v.IsHandleCreated && v.Nodes.Count > 0 && v.VisibleCount < TreeList.All(tree.Nodes).Count(n => n.View.IsVisible || n.ParentNode == null || n.ParentNode.Expanded); }
        }
    }
}

namespace DevExpress.XtraTreeList
{
    using DevExpress.XtraTreeList.Columns;
    using DevExpress.XtraTreeList.Nodes;

    /// <summary>What a tree list hint is about: a node's cell.</summary>
    public class TreeListCellToolTipInfo
    {
        public TreeListCellToolTipInfo(TreeListNode node, TreeListColumn column, object obj) { Node = node; Column = column; Object = obj; }
        public TreeListNode Node { get; private set; }
        public TreeListColumn Column { get; private set; }
        public object Object { get; private set; }
    }

    public class GetCustomNodeCellEditEventArgs : NodeEventArgs
    {
        public GetCustomNodeCellEditEventArgs(TreeListColumn column, TreeListNode node) : base(node) { Column = column; }
        public TreeListColumn Column { get; private set; }
        public XtraEditors.Repository.RepositoryItem RepositoryItem { get; set; }
    }
    public delegate void GetCustomNodeCellEditEventHandler(object sender, GetCustomNodeCellEditEventArgs e);
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>The items of a checked list box control, each a CheckedListBoxItem.</summary>
    public class CheckedListBoxItemCollection : IEnumerable<CheckedListBoxItem>
    {
        readonly CheckedListBox box;
        internal CheckedListBoxItemCollection(CheckedListBox box) { this.box = box; }
        public int Count { get { return box.Items.Count; } }
        public CheckedListBoxItem this[int index] { get { return (CheckedListBoxItem)box.Items[index]; } }
        public int Add(CheckedListBoxItem item) { item.Owner = box; int i = box.Items.Add(item); box.SetItemCheckState(i, item.CheckState); return i; }
        public int Add(object value) { return Add(value as CheckedListBoxItem ?? new CheckedListBoxItem(value)); }
        public int Add(object value, bool isChecked) { return Add(new CheckedListBoxItem(value, isChecked)); }
        public void Insert(int index, CheckedListBoxItem item) { item.Owner = box; box.Items.Insert(index, item); box.SetItemCheckState(index, item.CheckState); }
        public void Remove(CheckedListBoxItem item) { box.Items.Remove(item); }
        public void RemoveAt(int index) { box.Items.RemoveAt(index); }
        public void Clear() { box.Items.Clear(); }
        public int IndexOf(CheckedListBoxItem item) { return box.Items.IndexOf(item); }
        public IEnumerator<CheckedListBoxItem> GetEnumerator() { return box.Items.Cast<CheckedListBoxItem>().GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
