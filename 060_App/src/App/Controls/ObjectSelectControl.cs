/*
 * Shows servers, databases, object-type folders and database objects in a tree with a three-state
 * tick beside each row, and reports which objects the user ticked. PopulateFromDatabases or
 * PopulateFromNameSearch fills the tree, asks AddingObject subscribers whether each object may be
 * added, and counts the outcomes in an ObjectSelectionResult. Each node keeps its display object
 * in column 0 and a NodeSelectionState in column 1. Clicks and keys go through ToggleSelection to
 * SetSelectionState, which pushes the new state down to descendants and recomputes ancestors.
 * Custom cell drawing paints the tick, icon and label itself, and CollectSelectedObjects reads the
 * ticked object nodes back as ids.
 */
namespace App.Controls
{
    using DevExpress.Utils.Drawing;
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Columns;
    using DevExpress.XtraTreeList.Nodes;
    using App.Core;
    using App.Dependencies;
    using global::Dependencies;
    using App.Diagram;
    using ZalriLio.DependencyViewer.Engine;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class ObjectSelectControl : UserControl
    {
        private const int ImageSpacing = 4;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colSelected;
        private readonly IContainer components;
        private DevExpress.XtraTreeList.TreeList treeList;
        /// <summary>
        /// Created only outside design mode, so it stays null in the designer and the populate
        /// methods need a running control.
        /// </summary>
        private readonly TreeListInvoker treeListInvoker;
        private IServerCollection servers;
        private ChangeEventHandler addingObject;
        private System.EventHandler selectionChanged;
        /// <summary>
        /// Records which object types received at least one node in the last population; each
        /// populate method resets it first, and TypeExistenceMap exposes it.
        /// </summary>
        private readonly ObjectTypeSelection typeSelection = new ObjectTypeSelection();
        private readonly ResourceStrings resources = AppHost.CreateResourceStrings("Controls.ObjectSelectControl");

        public ObjectSelectControl()
        {
            // ApplyResources must run after InitializeComponent, because it overwrites the column
            // caption that the designer code sets.
            this.InitializeComponent();
            this.ApplyResources();
            // Event wiring and the invoker are skipped in the designer, where the control only has
            // to render.
            if (!base.DesignMode)
            {
                this.treeList.SelectionChanged += new EventHandler(this.treeList_SelectionChanged);
                this.treeList.KeyDown += new KeyEventHandler(this.treeList_KeyDown);
                this.treeListInvoker = new TreeListInvoker(this.treeList);
                this.EnabledChanged += new EventHandler(this.ObjectSelectControl_EnabledChanged);
            }
        }

        /// <summary>
        /// Must be assigned before PopulateFromDatabases, which throws InvalidOperationException
        /// while it is null; the attribute keeps the designer from writing it into designer code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IServerCollection Servers
        {
            get
            {
                return this.servers;
            }
            set
            {
                this.servers = value;
            }
        }

        public IObjectTypeFilter TypeExistenceMap
        {
            get
            {
                return this.typeSelection;
            }
        }

        public int SelectedCount
        {
            get
            {
                foreach (TreeListNode node in this.treeList.Nodes)
                {
                    if (this.GetSelectionState(node) != 0)
                    {
                        return 1;
                    }
                }
                return 0;
            }
        }

        public event ChangeEventHandler AddingObject
        {
            add
            {
                this.addingObject = (ChangeEventHandler) Delegate.Combine(this.addingObject, value);
            }
            remove
            {
                this.addingObject = (ChangeEventHandler) Delegate.Remove(this.addingObject, value);
            }
        }

        public event EventHandler SelectionChanged
        {
            add
            {
                this.selectionChanged = (EventHandler) Delegate.Combine(this.selectionChanged, value);
            }
            remove
            {
                this.selectionChanged = (EventHandler) Delegate.Remove(this.selectionChanged, value);
            }
        }

        /// <summary>
        /// Builds a four-level tree: a node per server, a child per database, one folder per object
        /// type under each database, and the objects under their folder. Each object passes through
        /// RaiseAddingObject. A cancelled object counts as filtered out, and a flagged object
        /// counts as flagged whether or not it was cancelled. For example, a database with three
        /// tables and one view, with one table cancelled, yields a table folder with two nodes and
        /// a view folder with one: Added 3, FilteredOut 1.
        /// </summary>
        public ObjectSelectionResult PopulateFromDatabases()
        {
            if (this.Servers == null)
            {
                throw new InvalidOperationException("ObjectSelectControl.PopulateFromDatabases");
            }
            ObjectSelectionResult class2 = new ObjectSelectionResult();
            this.typeSelection.Reset();
            // The unbound load is closed in the finally block, so the tree leaves loading mode
            // even if enumeration or a handler throws.
            this.treeListInvoker.BeginUnboundLoad();
            try
            {
                this.treeListInvoker.ClearNodes();
                foreach (IServer server in this.Servers)
                {
                    TreeListNode parentNode = this.treeListInvoker.AppendNode(new object[] { server, null }, null);
                    foreach (IDatabase database in server.Databases)
                    {
                        TreeListNode node2 = this.treeListInvoker.AppendNode(new object[] { database, null }, parentNode);
                        // Maps a type name to its folder node within the current database only, so
                        // each database gets its own folders. A folder is made on the first
                        // accepted object of its type, so a type whose objects are all cancelled
                        // gets no folder.
                        Hashtable hashtable = new Hashtable();
                        foreach (IDependencyObject textSearchObject in database.DatabaseObjects)
                        {
                            TreeListNode node3 = (TreeListNode) hashtable[AppHost.GetObjectTypeName(textSearchObject)];
                            bool cancel = !this.RaiseAddingObject(textSearchObject, out bool flagged);
                            if (flagged)
                            {
                                class2.ObjectsFlagged++;
                            }
                            if (cancel)
                            {
                                class2.ObjectsFilteredOut++;
                            }
                            else
                            {
                                if (node3 == null)
                                {
                                    // The folder stores the object's type value, which custom
                                    // drawing shows with the type's image and localized name.
                                    node3 = this.treeListInvoker.AppendNode(new object[] { AppHost.GetObjectType(textSearchObject), null }, node2);
                                    hashtable[AppHost.GetObjectTypeName(textSearchObject)] = node3;
                                }
                                this.treeListInvoker.AppendNode(new object[] { textSearchObject, null }, node3);
                                this.typeSelection.SetObjectType(AppHost.GetObjectType(textSearchObject), true);
                                class2.ObjectsAdded++;
                            }
                        }
                        // Database and server nodes are expanded after their children are
                        // appended, so the type folders are visible; the folders themselves stay
                        // collapsed.
                        node2.Expanded = true;
                    }
                    parentNode.Expanded = true;
                }
            }
            finally
            {
                this.treeListInvoker.EndUnboundLoad();
            }
            return class2;
        }

        /// <summary>
        /// Builds a flat list: one string heading node holding the localized title, with every
        /// matching, accepted object directly under it and no server, database or type levels.
        /// searchText is handed to WildcardMatcher and tested against each object's ShortName.
        /// </summary>
        public ObjectSelectionResult PopulateFromNameSearch(string searchText)
        {
            ObjectSelectionResult class2 = new ObjectSelectionResult();
            this.typeSelection.Reset();
            WildcardMatcher class3 = new WildcardMatcher(searchText);
            this.treeListInvoker.ClearNodes();
            // The heading is a plain string, so custom drawing gives it the closed-folder image
            // and uses the string as its label.
            TreeListNode node = this.treeListInvoker.AppendNode(new object[] { this.resources["NameSearchResults"] }, null);
            foreach (IServer server in this.Servers)
            {
                foreach (IDatabase database in server.Databases)
                {
                    foreach (IDependencyObject textSearchObject in database.DatabaseObjects)
                    {
                        bool flagged = false;
                        // Because of short-circuiting, the AddingObject handler runs only for
                        // objects whose name matches. Non-matching objects keep flagged false and are
                        // counted as filtered out.
                        if (class3.IsMatch(textSearchObject.ShortName) && this.RaiseAddingObject(textSearchObject, out flagged))
                        {
                            this.treeListInvoker.AppendNode(new object[] { textSearchObject, null }, node);
                            this.typeSelection.SetObjectType(AppHost.GetObjectType(textSearchObject), true);
                            class2.ObjectsAdded++;
                        }
                        else
                        {
                            class2.ObjectsFilteredOut++;
                        }
                        if (flagged)
                        {
                            class2.ObjectsFlagged++;
                        }
                    }
                }
            }
            node.Expanded = true;
            return class2;
        }

        /// <summary>
        /// Walks the whole tree for ticked object nodes and appends their ids; the list is not
        /// cleared here.
        /// </summary>
        public void GetSelectedObjects(DatabaseObjectIdList selectedObjects)
        {
            this.CollectSelectedObjects(selectedObjects, null);
        }

        public void GetSelectedNodeObjects(DatabaseObjectIdList selectedObjects)
        {
            this.CollectNodeSelection(selectedObjects, null);
        }

        /// <summary>
        /// Ticks each top-level node with propagation in both directions, which reaches every
        /// descendant. The nodes are copied to an array first, so the loop walks a fixed snapshot.
        /// BeginUpdate and EndUpdate bracket the changes.
        /// </summary>
        public void SelectAllNodes()
        {
            this.treeList.BeginUpdate();
            TreeListNode[] array = new TreeListNode[this.treeList.Nodes.Count];
            ((ICollection) this.treeList.Nodes).CopyTo(array, 0);
            foreach (TreeListNode node in array)
            {
                this.SetSelectionState(node, 1, PropagationMode.Both);
            }
            this.treeList.EndUpdate();
        }

        /// <summary>
        /// Unticks the same way, from the top-level nodes down through their descendants.
        /// </summary>
        public void ClearAllSelections()
        {
            this.treeList.BeginUpdate();
            foreach (TreeListNode node in this.treeList.Nodes)
            {
                this.SetSelectionState(node, 0, PropagationMode.Both);
            }
            this.treeList.EndUpdate();
        }

        /// <summary>
        /// Depth-first walk that starts at the roots when parentNode is null. It adds only nodes
        /// whose column 0 holds an IDependencyObject and whose state is exactly 1, so servers,
        /// databases, type folders and mixed nodes never appear. The walk still descends into every
        /// child whatever its parent's state.
        /// </summary>
        protected void CollectSelectedObjects(DatabaseObjectIdList selectedObjects, TreeListNode parentNode)
        {
            TreeListNodes nodes;
            if (parentNode == null)
            {
                nodes = this.treeList.Nodes;
            }
            else
            {
                nodes = parentNode.Nodes;
            }
            foreach (TreeListNode node in nodes)
            {
                IDependencyObject dependencyObject = node.GetValue(0) as IDependencyObject;
                int state = this.GetSelectionState(node);
                if ((dependencyObject != null) && (state == 1))
                {
                    ((IList) selectedObjects).Add(DatabaseObjectId.FromDatabaseObject(dependencyObject));
                }
                this.CollectSelectedObjects(selectedObjects, node);
            }
        }

        protected void CollectNodeSelection(DatabaseObjectIdList selectedObjects, TreeListNode parentNode)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void ApplyResources()
        {
            this.colName.Caption = this.resources["colName"];
        }

        /// <summary>
        /// The tree is read-only and double-click does not expand, so a press on a row only changes
        /// its tick through treeList_MouseDown; the name column sorts ascending.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeList = new TreeList();
            this.colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colSelected = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((ISupportInitialize) this.treeList).BeginInit();
            base.SuspendLayout();
            this.treeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { this.colName, this.colSelected });
            this.treeList.Dock = DockStyle.Fill;
            this.treeList.Location = new Point(0, 0);
            this.treeList.Name = "treeList";
            this.treeList.OptionsBehavior.AllowExpandOnDblClick = false;
            this.treeList.OptionsBehavior.Editable = false;
            this.treeList.OptionsBehavior.ShowToolTips = false;
            this.treeList.OptionsMenu.EnableColumnMenu = false;
            this.treeList.OptionsMenu.EnableFooterMenu = false;
            this.treeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.treeList.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.treeList.OptionsView.ShowIndicator = false;
            this.treeList.OptionsView.ShowVertLines = false;
            this.treeList.Size = new Size(0x1f0, 0x160);
            this.treeList.TabIndex = 0;
            this.treeList.MouseEnter += new EventHandler(this.treeList_MouseEnter);
            this.treeList.MouseDown += new MouseEventHandler(this.treeList_MouseDown);
            this.treeList.MouseUp += new MouseEventHandler(this.treeList_MouseUp);
            this.treeList.CustomDrawNodeCell += new CustomDrawNodeCellEventHandler(this.treeList_CustomDrawNodeCell);
            this.treeList.DoubleClick += new EventHandler(this.treeList_DoubleClick);
            this.treeList.MouseMove += new MouseEventHandler(this.treeList_MouseMove);
            this.treeList.Click += new EventHandler(this.treeList_Click);
            this.colName.Caption = "colName";
            this.colName.FieldName = "colName";
            this.colName.Name = "colName";
            this.colName.OptionsColumn.AllowEdit = false;
            this.colName.OptionsColumn.AllowMove = false;
            this.colName.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.colName.OptionsColumn.ReadOnly = true;
            this.colName.OptionsColumn.ShowInCustomizationForm = false;
            this.colName.SortOrder = SortOrder.Ascending;
            this.colName.Visible = true;
            this.colName.VisibleIndex = 0;
            this.colSelected.Caption = "colSelected";
            this.colSelected.FieldName = "colSelected";
            this.colSelected.Name = "colSelected";
            this.colSelected.OptionsColumn.AllowEdit = false;
            this.colSelected.OptionsColumn.AllowMove = false;
            this.colSelected.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.colSelected.OptionsColumn.ReadOnly = true;
            base.Controls.Add(this.treeList);
            base.Name = "ObjectSelectControl";
            base.Size = new Size(0x1f0, 0x160);
            ((ISupportInitialize) this.treeList).EndInit();
            base.ResumeLayout(false);
        }

        private void treeList_SelectionChanged(object sender, EventArgs e)
        {
        }

        private void treeList_MouseEnter(object sender, EventArgs e)
        {
        }

        private void treeList_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Replaces the default drawing of the name column. It fills the cell with the row back
        /// colour, then draws the tick glyph, the node's icon and its label left to right with 4
        /// pixel gaps. It sets Handled so the tree draws nothing else in that cell; other columns
        /// keep default drawing.
        /// </summary>
        private void treeList_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (e.Node == null)
            {
                return;
            }
            if (e.Column != this.colName)
            {
                return;
            }
            object a = e.Node.GetValue(0);
            int state = this.GetSelectionState(e.Node);
            Color backColor = e.Appearance.BackColor;
            Color windowText = SystemColors.WindowText;
            Image image = null;
            string str = string.Empty;
            // The icon and label depend on what column 0 holds: a server or database shows its
            // name, a type folder its localized type name, an object its name, and a string
            // heading the string itself.
            if (a is IServer)
            {
                IServer server = (IServer) a;
                image = AppHost.Images.Controls["Server_Small"];
                str = server.Name;
            }
            else if (a is IDatabase)
            {
                IDatabase database = (IDatabase) a;
                image = AppHost.Images.Controls["Database_Small"];
                str = database.Name;
            }
            else if (a is DependencyViewerObjectType)
            {
                DependencyViewerObjectType type = (DependencyViewerObjectType) a;
                image = DatabaseObjectImages.GetTypeImage(type);
                str = DatabaseObjectImages.GetLocalizedTypeName(type);
            }
            else if (a is IDependencyObject)
            {
                IDependencyObject interface2 = (IDependencyObject) a;
                image = DatabaseObjectImages.GetTypeImage(AppHost.GetObjectType(interface2));
                // Objects with a non-empty owner are shown as owner.name, so owner sales and name
                // Orders give sales.Orders; schemas and roles show only their short name.
                if (interface2.HasOwner && (((interface2.Owner != null) && (interface2.Owner != string.Empty)) && ((interface2.ObjectType != DependencyViewerObjectType.Schema) && (interface2.ObjectType != DependencyViewerObjectType.Role))))
                {
                    str = str + interface2.Owner + "." + interface2.ShortName;
                }
                else
                {
                    str = str + interface2.ShortName;
                }
            }
            else if (a is string)
            {
                image = AppHost.Images.Controls["FolderClosed"];
                str = a as string;
            }
            else
            {
                image = AppHost.Images.Controls["ThisSpaceWasIntentionallyLeftBlank"];
                if (a != null)
                {
                    str = a.ToString();
                }
                else
                {
                    str = string.Empty;
                }
            }
            // Constraint rows are drawn with their text blended toward the background and with the
            // mixed glyph, whatever their stored state.
            if (this.IsConstraintNode(e.Node, false))
            {
                windowText = GraphicsHelper.Mix(windowText, backColor);
                state = 2;
            }
            Image image3 = AppHost.Images.ImageList["Check"];
            Image image4 = AppHost.Images.ImageList["Uncheck"];
            Image image5 = AppHost.Images.ImageList["MaybeCheck"];
            // Layout example: with cell left 10, top 20, height 18 and a 16 pixel check image, the
            // glyph is drawn at x 14 and y 20 + 9 - 8 = 21. The icon is drawn at x 34 at the check
            // image's width and height, and the text runs from x 54 to the cell's right edge.
            int x = e.Bounds.Left + 4;
            int y = e.Bounds.Top;
            Image image2 = null;
            if (state == 0)
            {
                image2 = image4;
            }
            else if (state == 1)
            {
                image2 = image3;
            }
            else
            {
                image2 = image5;
            }
            using (Brush brush = new SolidBrush(backColor))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            y = (e.Bounds.Top + (e.Bounds.Height / 2)) - (image2.Height / 2);
            e.Graphics.DrawImage(image2, x, y, image2.Width, image2.Height);
            x += image2.Width + 4;
            e.Graphics.DrawImage(image, x, y, image2.Width, image2.Height);
            x += image2.Width + 4;
            using (Brush brush2 = new SolidBrush(windowText))
            {
                e.Graphics.DrawString(str, AppHost.Fonts.Dialog, brush2, new RectangleF((float) x, (float) e.Bounds.Top, (float) (e.Bounds.Right - x), (float) e.Bounds.Height), AppHost.StringFormats.List);
            }
            if (e.Focused)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, e.Bounds);
            }
            e.Handled = true;
        }

        /// <summary>
        /// A press on a node's row toggles that node. The hit test uses the current mouse position
        /// converted to tree coordinates, and GetCellNodeAt returns null for hits that are not on a
        /// cell, so those do not toggle.
        /// </summary>
        private void treeList_MouseDown(object sender, MouseEventArgs e)
        {
            Point point = this.treeList.PointToClient(Control.MousePosition);
            TreeListNode treeListNode = this.GetCellNodeAt(point);
            if (this.IsOnRow(treeListNode, point))
            {
                this.ToggleSelection(treeListNode);
            }
        }

        private void treeList_MouseUp(object sender, MouseEventArgs e)
        {
        }

        private void treeList_Click(object sender, EventArgs e)
        {
        }

        private void treeList_DoubleClick(object sender, EventArgs e)
        {
            this.treeList_Click(sender, e);
        }

        private TreeListNode GetCellNodeAt(Point point)
        {
            TreeListHitInfo info = this.treeList.CalcHitInfo(point);
            if ((info.Node != null) && (info.HitInfoType == HitInfoType.Cell))
            {
                return info.Node;
            }
            return null;
        }

        /// <summary>
        /// True only when the point lies inside the row bounds the tree computed for that node; a
        /// null node gives false.
        /// </summary>
        private bool IsOnRow(TreeListNode node, Point point)
        {
            return ((node != null) && ((GraphicsInfoArgs) this.treeList.ViewInfo.RowsInfo[node]).Bounds.Contains(point));
        }

        private bool IsOverCheckBox(TreeListNode node, Point point)
        {
            if (node == null)
            {
                return false;
            }
            Rectangle bounds = ((GraphicsInfoArgs) this.treeList.ViewInfo.RowsInfo[node]).Bounds;
            if (bounds.Contains(point))
            {
                Image image = AppHost.Images.ImageList["Check"];
                if ((point.X - bounds.X) > 0)
                {
                    if ((point.X - bounds.X) < (image.Width + 4))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gives subscribers an ItemEventArgs for the object. A handler may set Cancel to keep the
        /// object out of the tree and Flag to have it counted as flagged. Returns true when the
        /// object may be added; with no subscribers the args are read back unchanged.
        /// </summary>
        private bool RaiseAddingObject(IDependencyObject databaseObject, out bool flagged)
        {
            ItemEventArgs args = new ItemEventArgs(databaseObject);
            if (this.addingObject != null)
            {
                this.addingObject(this, args);
            }
            flagged = args.Flag;
            return !args.Cancel;
        }

        /// <summary>
        /// When the control is disabled, the empty area and the rows both take the control colour.
        /// The row back colour copies the empty-area colour so the whole list changes together, and
        /// custom drawing fills cells with that row colour.
        /// </summary>
        private void ObjectSelectControl_EnabledChanged(object sender, EventArgs e)
        {
            if (base.Enabled)
            {
                this.treeList.Appearance.Empty.BackColor = SystemColors.Window;
            }
            else
            {
                this.treeList.Appearance.Empty.BackColor = SystemColors.Control;
            }
            this.treeList.Appearance.Row.BackColor = this.treeList.Appearance.Empty.BackColor;
        }

        /// <summary>
        /// Space or Return toggles the focused node. Left collapses and Right expands a focused
        /// node that has children. Tab or Shift+Tab moves focus to the next or previous control
        /// within the top-level control.
        /// </summary>
        private void treeList_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Space) || ((e.KeyCode == Keys.Return) || (e.KeyCode == Keys.Return)))
            {
                this.ToggleSelection(this.treeList.FocusedNode);
            }
            if ((e.KeyCode == Keys.Left) && (((this.treeList.FocusedNode != null) && this.treeList.FocusedNode.HasChildren) && this.treeList.FocusedNode.Expanded))
            {
                this.treeList.FocusedNode.Expanded = false;
            }
            if ((e.KeyCode == Keys.Right) && (((this.treeList.FocusedNode != null) && this.treeList.FocusedNode.HasChildren) && !this.treeList.FocusedNode.Expanded))
            {
                this.treeList.FocusedNode.Expanded = true;
            }
            if (e.KeyCode == Keys.Tab)
            {
                if (e.Shift)
                {
                    base.TopLevelControl.SelectNextControl(this, false, true, true, true);
                }
                else
                {
                    base.TopLevelControl.SelectNextControl(this, true, true, true, true);
                }
            }
        }

        /// <summary>
        /// Reads the three-state value from column 1: 0 is unticked, 1 ticked and 2 mixed, matching
        /// the glyphs chosen in custom drawing. A null node, or a node with no NodeSelectionState
        /// yet, counts as 0.
        /// </summary>
        private int GetSelectionState(TreeListNode node)
        {
            int state = 0;
            if (node != null)
            {
                try
                {
                    NodeSelectionState selection = (NodeSelectionState) node.GetValue(1);
                    if (selection == null)
                    {
                        state = 0;
                    }
                    else
                    {
                        state = selection.Selected;
                    }
                }
                catch (NullReferenceException)
                {
                }
            }
            return state;
        }

        /// <summary>
        /// A node counts as a constraint when its own object is a constraint while the project
        /// shows constraints as dependencies. On the first call it also counts when its first child
        /// is one; isChild stops the check after that single level. So a type folder whose first
        /// object is a constraint is treated as a constraint node.
        /// </summary>
        private bool IsConstraintNode(TreeListNode node, bool isChild)
        {
            IDependencyObject interface2 = node.GetValue(0) as IDependencyObject;
            if ((interface2 != null) && (AppHost.Project.Options.ShowConstraintsAsDependencies && DatabaseObjectProxy.IsConstraintObject(interface2)))
            {
                return true;
            }
            if ((node.Nodes.Count > 0) && !isChild)
            {
                TreeListNode firstChild = node.Nodes[0];
                return this.IsConstraintNode(firstChild, true);
            }
            return false;
        }

        /// <summary>
        /// Does nothing when the node already holds the requested state, which ends the recursion
        /// between children and parents. Constraint nodes are forced to 0 with no propagation.
        /// Otherwise the state is stored, with the NodeSelectionState created on first use, and the
        /// row is repainted. SelectionChanged is raised once for each changed node, and then the
        /// flags in mode decide whether descendants and ancestors follow.
        /// </summary>
        private void SetSelectionState(TreeListNode node, int state, PropagationMode mode)
        {
            if (node != null)
            {
                if (this.GetSelectionState(node) != state)
                {
                    if (this.IsConstraintNode(node, false))
                    {
                        state = 0;
                        mode = PropagationMode.None;
                    }
                    NodeSelectionState class2 = (NodeSelectionState) node.GetValue(1);
                    if (class2 == null)
                    {
                        node.SetValue(1, new NodeSelectionState());
                        class2 = (NodeSelectionState) node.GetValue(1);
                    }
                    class2.Selected = state;
                    this.treeList.InvalidateNode(node);
                    if (this.selectionChanged != null)
                    {
                        this.selectionChanged(this, EventArgs.Empty);
                    }
                    if ((mode & PropagationMode.Children) == PropagationMode.Children)
                    {
                        this.PropagateToChildren(node);
                    }
                    if ((mode & PropagationMode.Parents) == PropagationMode.Parents)
                    {
                        this.PropagateToParents(node);
                    }
                }
            }
        }

        /// <summary>
        /// Copies this node's state onto each child with Children only, so the whole subtree takes
        /// the value while the caller recomputes ancestors once. Unticking a type folder, for
        /// example, unticks every object in it.
        /// </summary>
        private void PropagateToChildren(TreeListNode node)
        {
            if (node != null)
            {
                int state = this.GetSelectionState(node);
                TreeListNode[] array = new TreeListNode[node.Nodes.Count];
                ((ICollection) node.Nodes).CopyTo(array, 0);
                foreach (TreeListNode child in array)
                {
                    this.SetSelectionState(child, state, PropagationMode.Children);
                }
            }
        }

        private void PropagateToParents(TreeListNode node)
        {
            if (node != null)
            {
                if (node.ParentNode != null)
                {
                    this.UpdateParentState(node.ParentNode);
                }
            }
        }

        /// <summary>
        /// Recomputes a parent from its children: all 0 gives 0, all 1 gives 1, and any other mix
        /// gives 2, so children [1, 0] or [1, 2] give 2. It is reached only through a node's
        /// ParentNode, so at least one child exists. The parent is set with None so its children
        /// are not overwritten. The walk then continues to the grandparent even if this level did
        /// not change.
        /// </summary>
        private void UpdateParentState(TreeListNode node)
        {
            if (node != null)
            {
                bool anyUnticked = false;
                bool anyTicked = false;
                bool anyMixed = false;
                foreach (TreeListNode child in node.Nodes)
                {
                    int state = this.GetSelectionState(child);
                    if (state == 0)
                    {
                        anyUnticked = true;
                    }
                    else if (state == 1)
                    {
                        anyTicked = true;
                    }
                    else
                    {
                        anyMixed = true;
                    }
                }
                if ((anyUnticked && (!anyTicked && !anyMixed)))
                {
                    this.SetSelectionState(node, 0, PropagationMode.None);
                }
                else if ((anyTicked && (!anyUnticked && !anyMixed)))
                {
                    this.SetSelectionState(node, 1, PropagationMode.None);
                }
                else
                {
                    this.SetSelectionState(node, 2, PropagationMode.None);
                }
                if (node.ParentNode != null)
                {
                    this.UpdateParentState(node.ParentNode);
                }
            }
        }

        /// <summary>
        /// A ticked or mixed node becomes unticked, and an unticked node becomes ticked, so
        /// clicking a mixed database clears its whole subtree.
        /// </summary>
        private void ToggleSelection(TreeListNode node)
        {
            if (node != null)
            {
                int state = this.GetSelectionState(node);
                if (state == 0)
                {
                    state = 1;
                }
                else
                {
                    state = 0;
                }
                node.TreeList.LockReloadNodes();
                this.SetSelectionState(node, state, PropagationMode.Both);
                node.TreeList.UnlockReloadNodes();
            }
        }

        /// <summary>
        /// Counts from one populate call. In both methods each visited object adds to exactly one
        /// of ObjectsAdded and ObjectsFilteredOut, while ObjectsFlagged is counted separately.
        /// </summary>
        internal class ObjectSelectionResult
        {
            public int ObjectsAdded { get; set; }

            public int ObjectsFilteredOut { get; set; }

            public int ObjectsFlagged { get; set; }
        }

        /// <summary>
        /// Routes the tree calls used during population through Control.Invoke, which runs each
        /// delegate on the thread that created the tree and blocks until it returns.
        /// </summary>
        private class TreeListInvoker
        {
            private readonly AppendNodeDelegate appendNode;
            private readonly VoidTreeListAction beginUnboundLoad;
            private readonly VoidTreeListAction clearNodes;
            private readonly VoidTreeListAction endUnboundLoad;
            private readonly TreeList treeList;

            public TreeListInvoker(TreeList treeList)
            {
                this.treeList = treeList;
                this.beginUnboundLoad = new VoidTreeListAction(treeList.BeginUnboundLoad);
                this.endUnboundLoad = new VoidTreeListAction(treeList.EndUnboundLoad);
                this.clearNodes = new VoidTreeListAction(treeList.ClearNodes);
                this.appendNode = new AppendNodeDelegate(treeList.AppendNode);
            }

            public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
            {
                return (TreeListNode) this.treeList.Invoke(this.appendNode, new object[] { nodeData, parentNode });
            }

            public void BeginUnboundLoad()
            {
                this.treeList.Invoke(this.beginUnboundLoad);
            }

            public void EndUnboundLoad()
            {
                this.treeList.Invoke(this.endUnboundLoad);
            }

            public void ClearNodes()
            {
                this.treeList.Invoke(this.clearNodes);
            }

            private delegate void VoidTreeListAction();

            private delegate TreeListNode AppendNodeDelegate(object nodeData, TreeListNode parentNode);
        }

        /// <summary>
        /// Stored in column 1 of a node; Selected holds 0, 1 or 2, as read by GetSelectionState.
        /// </summary>
        private class NodeSelectionState
        {
            public int Selected { get; set; }
        }

        /// <summary>
        /// SetSelectionState tests these flags with a bitwise AND; Both is Children combined with
        /// Parents.
        /// </summary>
        [Flags]
        private enum PropagationMode
        {
            None = 0,
            Children = 1,
            Parents = 2,
            Both = 3
        }
    }
}
