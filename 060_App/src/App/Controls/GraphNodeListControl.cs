namespace App.Controls
{
    using App.Core;
    using App.Dependencies;
    using App.Diagram;
    using App.Graph;
    using DevExpress.Data;
    using DevExpress.Utils.Drawing;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;
    using global::Dependencies;
    using ZalriLio.DependencyViewer.Engine;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using Workflow;

    internal class GraphNodeListControl : UserControl
    {
        private const int IconSize = 20;
        private DevExpress.XtraGrid.Columns.GridColumn colDatabase;
        private DevExpress.XtraGrid.Columns.GridColumn colName;
        private DevExpress.XtraGrid.Columns.GridColumn colType;
        private DevExpress.XtraGrid.Columns.GridColumn colVisible;
        private readonly System.ComponentModel.Container components = null;
        private GraphSearchControl graphSearchControl;
        private ObjectGridControl gridControl;
        private readonly ResourceStrings resources = AppHost.CreateResourceStrings("Controls.GraphNodeListControl");
        private SelectionGridView gridView;
        private bool dragging_ = false;
        private bool toggling_ = false;
        private bool toggle_value_ = false;
        private int visibleColumnLeft = 0;
        private int visibleColumnRight = 0;
        private readonly Timer scrollTimer = null;
        private INode pendingSelectedNode = null;
        private readonly CollectionChangeEventHandler nodesCollectionChangedHandler = null;
        private int lastRowHandle = int.MinValue;
        private int hiddenCount = 0;
        private Point mouseDownPoint = new Point(0, 0);
        private readonly EventHandler nodeStatesChangedHandler = null;
        private readonly EventHandler typeExistenceChangedHandler = null;
        private readonly StateChangedHandler nodeStateChangedHandler = null;
        private WorkflowStateMachine sortStateMachine = null;
        private readonly int tipLinkHeight;
        private PanelCaption panelCaption1;
        private TipBanner tipBanner;
        private bool tipLinkVisible;
        private readonly GridTooltipController tooltipController;
        private SafeLinkLabel tipLink;
        private delegate void TypeExistenceMapHandler(IObjectTypeFilter map);
        public GraphNodeListControl()
        {
            this.InitializeComponent();
            this.LocalizeColumns();
            if (!base.DesignMode)
            {
                AppHost.ProjectReady += new System.EventHandler(this.AppHost_ProjectReady);
                this.nodesCollectionChangedHandler = new CollectionChangeEventHandler(this.Controller_NodesCollectionChanged);
                this.nodeStatesChangedHandler = new System.EventHandler(this.Controller_NodeStatesChangedBatch);
                this.nodeStateChangedHandler = new StateChangedHandler(this.Controller_NodeStateChanged);
                this.typeExistenceChangedHandler = new System.EventHandler(this.TypeExistenceMap_Changed);
                this.scrollTimer = new System.Windows.Forms.Timer();
                this.scrollTimer.Interval = 200;
                this.scrollTimer.Enabled = false;
                this.scrollTimer.Tick += new System.EventHandler(this.scrollTimer_Tick);
                this.graphSearchControl.SearchRequested += new SelectionEventHandler(this.graphSearchControl_SearchRequested);
                this.tipBanner.CloseClick += new EventHandler(this.tipBanner_CloseClick);
                this.tipLinkHeight = this.tipLink.Height;
                this.tipLink.Visible = false;
                this.tipLinkVisible = false;
                this.tipLink.Text = string.Empty;
                this.tipLink.BackColor = GraphicsHelper.Mix(SystemColors.Highlight, SystemColors.Window);
                this.tipLink.BackColor = GraphicsHelper.Mix(this.tipLink.BackColor, SystemColors.Window);
                this.tipLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.tipLink_LinkClicked);
                this.tipLink.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
                this.UpdateTips();
                this.tooltipController = new GridTooltipController(this.gridControl, this.gridView);
                this.tooltipController.DisplayTip += new ValidationEventHandler(this.tooltipController_DisplayTip);
                this.InitializeSortStates();
            }
        }

        private void InitializeSortStates()
        {
            this.sortStateMachine = new WorkflowStateMachine(new WorkflowState[] { new WorkflowState("Database+", new WorkflowTransition[] { new WorkflowTransition(this.colVisible, "Database+,Visibility+"), new WorkflowTransition(this.colType, "Type+"), new WorkflowTransition(this.colName, "Name+") }), new WorkflowState("Database+,Visibility+", new WorkflowTransition[] { new WorkflowTransition(this.colVisible, "Database+,Visibility-"), new WorkflowTransition(this.colType, "Type+"), new WorkflowTransition(this.colName, "Name+") }), new WorkflowState("Database+,Visibility-", new WorkflowTransition[] { new WorkflowTransition(this.colVisible, "Database+,Visibility+"), new WorkflowTransition(this.colType, "Type+"), new WorkflowTransition(this.colName, "Name+") }), new WorkflowState("Type+", new WorkflowTransition[] { new WorkflowTransition(this.colVisible, "Type+,Visibility+"), new WorkflowTransition(this.colDatabase, "Database+"), new WorkflowTransition(this.colName, "Name+") }), new WorkflowState("Type+,Visibility+", new WorkflowTransition[] { new WorkflowTransition(this.colVisible, "Type+,Visibility-"), new WorkflowTransition(this.colDatabase, "Database+"), new WorkflowTransition(this.colName, "Name+") }), new WorkflowState("Type+,Visibility-", new WorkflowTransition[] { new WorkflowTransition(this.colVisible, "Type+,Visibility+"), new WorkflowTransition(this.colDatabase, "Database+"), new WorkflowTransition(this.colName, "Name+") }), new WorkflowState("Name+", new WorkflowTransition[] { new WorkflowTransition(this.colVisible, "Visibility+"), new WorkflowTransition(this.colDatabase, "Database+"), new WorkflowTransition(this.colName, "Name-"), new WorkflowTransition(this.colType, "Type+") }), new WorkflowState("Name-", new WorkflowTransition[] { new WorkflowTransition(this.colVisible, "Visibility+"), new WorkflowTransition(this.colDatabase, "Database+"), new WorkflowTransition(this.colName, "Name+"), new WorkflowTransition(this.colType, "Type+") }), new WorkflowState("Visibility+", new WorkflowTransition[] { new WorkflowTransition(this.colVisible, "Visibility-"), new WorkflowTransition(this.colDatabase, "Database+"), new WorkflowTransition(this.colName, "Name+"), new WorkflowTransition(this.colType, "Type+") }), new WorkflowState("Visibility-", new WorkflowTransition[] { new WorkflowTransition(this.colVisible, "Visibility+"), new WorkflowTransition(this.colDatabase, "Database+"), new WorkflowTransition(this.colName, "Name+"), new WorkflowTransition(this.colType, "Type+") }) });
            this.sortStateMachine.SetupState += new StatusEventHandler2(this.sortStateMachine_SetupState);
            this.sortStateMachine.GoToState("Database+");
        }

        private void sortStateMachine_SetupState(object sender, WorkflowStateEventArgs e)
        {
            bool groups_cleared = false;
            this.gridView.ClearSorting();
            string[] parts = e.State.Name.Split(new char[] { ',' });
            int groups = 0;
            int sorts = 0;
            foreach (string part in parts)
            {
                string column_name = part.Substring(0, part.Length - 1);
                ColumnSortOrder order = (part.Substring(part.Length - 1, 1) == "+") ? ColumnSortOrder.Ascending : ColumnSortOrder.Descending;
                bool grouped = groups > 0;
                if (column_name == "Database")
                {
                    if (!grouped)
                    {
                        if (this.colDatabase.GroupIndex != groups)
                        {
                            if (!groups_cleared)
                            {
                                this.gridView.ClearGrouping();
                                groups_cleared = true;
                            }
                            this.colDatabase.GroupIndex = groups++;
                        }
                        else
                        {
                            groups++;
                        }
                    }
                    else
                    {
                        this.colDatabase.SortIndex = sorts++;
                        this.colDatabase.SortOrder = order;
                    }
                    continue;
                }
                if (column_name == "Type")
                {
                    if (!grouped)
                    {
                        if (this.colType.GroupIndex != groups)
                        {
                            if (!groups_cleared)
                            {
                                this.gridView.ClearGrouping();
                                groups_cleared = true;
                            }
                            this.colType.GroupIndex = groups++;
                        }
                        else
                        {
                            groups++;
                        }
                    }
                    else
                    {
                        this.colType.SortIndex = sorts++;
                        this.colType.SortOrder = order;
                    }
                    continue;
                }
                if (column_name == "Name")
                {
                    this.colName.SortIndex = sorts++;
                    this.colName.SortOrder = order;
                    continue;
                }
                if (column_name != "Visibility")
                {
                    throw new SortStateException("SetupState.Column(" + column_name + ")");
                }
                this.colVisible.SortIndex = sorts++;
                this.colVisible.SortOrder = order;
            }
            if ((groups == 0) && ((this.colDatabase.GroupIndex != -1) || (this.colType.GroupIndex != -1)))
            {
                this.gridView.ClearGrouping();
            }
            if ((this.colDatabase.GroupIndex == -1) && (this.colDatabase.SortIndex == -1))
            {
                this.colDatabase.SortIndex = sorts++;
                this.colDatabase.SortOrder = ColumnSortOrder.Ascending;
            }
            if ((this.colType.GroupIndex == -1) && (this.colType.SortIndex == -1))
            {
                this.colType.SortIndex = sorts++;
                this.colType.SortOrder = ColumnSortOrder.Ascending;
            }
            if ((this.colName.GroupIndex == -1) && (this.colName.SortIndex == -1))
            {
                this.colName.SortIndex = sorts++;
                this.colName.SortOrder = ColumnSortOrder.Ascending;
            }
            if ((this.colVisible.GroupIndex == -1) && (this.colVisible.SortIndex == -1))
            {
                this.colVisible.SortIndex = sorts++;
                this.colVisible.SortOrder = ColumnSortOrder.Ascending;
            }
        }

        private int VisibleRowCount
        {
            get
            {
                return this.GetViewInfo(this.gridView).RowsInfo.Count;
            }
        }

        private void LocalizeColumns()
        {
            this.colName.Caption = this.resources["colName"];
            this.colType.Caption = this.resources["colType"];
            this.colDatabase.Caption = this.resources["colDatabase"];
            this.colVisible.Caption = this.resources["colVisible"];
        }

        private void RefreshNodeList()
        {
            INodeCollection allNodes = AppHost.Project.Diagram.Controller.AllNodes;
            this.hiddenCount = 0;
            WildcardMatcher indexes = new WildcardMatcher(this.graphSearchControl.SearchString);
            if (indexes.MatchAll && (this.graphSearchControl.Filter == DependencyViewerObjectType.None))
            {
                ArrayList vals = new ArrayList();
                foreach (ObjectNode node in allNodes)
                {
                    vals.Add(node);
                }
                this.gridControl.DataSource = vals;
            }
            else
            {
                ArrayList filteredNodes = new ArrayList();
                foreach (ObjectNode node in allNodes)
                {
                    bool flag = true;
                    if ((this.graphSearchControl.Filter != DependencyViewerObjectType.None) && (this.graphSearchControl.Filter != node.ObjectType))
                    {
                        flag = false;
                    }
                    if (!indexes.IsMatch(node.ObjectName))
                    {
                        flag = false;
                    }
                    if (flag)
                    {
                        filteredNodes.Add(node);
                    }
                    else
                    {
                        this.hiddenCount++;
                    }
                }
                this.gridControl.DataSource = filteredNodes;
            }
            this.gridView.ExpandAllGroups();
            this.gridControl.RefreshDataSource();
            this.UpdateTips();
        }

        protected override void Dispose(bool disposing)
        {
            if ((disposing && (this.components != null)))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.gridControl = new ObjectGridControl();
            this.gridView = new SelectionGridView();
            this.colName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDatabase = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colVisible = new DevExpress.XtraGrid.Columns.GridColumn();
            this.graphSearchControl = new GraphSearchControl();
            this.tipBanner = new TipBanner();
            this.tipLink = new SafeLinkLabel();
            this.panelCaption1 = new PanelCaption();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            this.SuspendLayout();
            //
            // gridControl
            //
            this.gridControl.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
            //
            // gridControl.EmbeddedNavigator
            //
            this.gridControl.EmbeddedNavigator.Name = "";
            this.gridControl.Location = new Point(0, 0x38);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new Size(0x150, 0x12f);
            this.gridControl.TabIndex = 0;
            this.gridControl.ViewCollection.AddRange(new BaseView[] { this.gridView });
            //
            // gridView
            //
            this.gridView.Appearance.Empty.BackColor = SystemColors.Window;
            this.gridView.Appearance.Empty.Options.UseBackColor = true;
            this.gridView.Appearance.GroupRow.BackColor = SystemColors.Window;
            this.gridView.Appearance.GroupRow.Options.UseBackColor = true;
            this.gridView.Appearance.HorzLine.BackColor = SystemColors.ControlLight;
            this.gridView.Appearance.HorzLine.BorderColor = SystemColors.ControlLight;
            this.gridView.Appearance.HorzLine.ForeColor = SystemColors.ControlLight;
            this.gridView.Appearance.HorzLine.Options.UseBackColor = true;
            this.gridView.Appearance.HorzLine.Options.UseBorderColor = true;
            this.gridView.Appearance.HorzLine.Options.UseForeColor = true;
            this.gridView.Appearance.VertLine.BackColor = SystemColors.ControlLight;
            this.gridView.Appearance.VertLine.BorderColor = SystemColors.ControlLight;
            this.gridView.Appearance.VertLine.ForeColor = SystemColors.ControlLight;
            this.gridView.Appearance.VertLine.Options.UseBackColor = true;
            this.gridView.Appearance.VertLine.Options.UseBorderColor = true;
            this.gridView.Appearance.VertLine.Options.UseForeColor = true;
            this.gridView.BorderStyle = BorderStyles.NoBorder;
            this.gridView.Columns.AddRange(new GridColumn[] { this.colName, this.colDatabase, this.colType, this.colVisible });
            this.gridView.GridControl = this.gridControl;
            this.gridView.GroupRowHeight = 0x18;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsCustomization.AllowColumnMoving = false;
            this.gridView.OptionsCustomization.AllowFilter = false;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsCustomization.AllowSort = false;
            this.gridView.OptionsDetail.EnableMasterViewMode = false;
            this.gridView.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridView.OptionsFilter.AllowMRUFilterList = false;
            this.gridView.OptionsMenu.EnableColumnMenu = false;
            this.gridView.OptionsMenu.EnableFooterMenu = false;
            this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridView.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gridView.OptionsSelection.MultiSelect = true;
            this.gridView.OptionsSelection.UseIndicatorForSelection = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.RowHeight = 0x16;
            this.gridView.CustomDrawColumnHeader += new ColumnHeaderCustomDrawEventHandler(this.gridView_CustomDrawColumnHeader);
            this.gridView.CustomUnboundColumnData += new CustomColumnDataEventHandler(this.gridView_CustomUnboundColumnData);
            this.gridView.DragObjectDrop += new DragObjectDropEventHandler(this.gridView_DragObjectDrop);
            this.gridView.CustomDrawGroupRow += new RowObjectCustomDrawEventHandler(this.gridView_CustomDrawGroupRow);
            this.gridView.MouseMove += new MouseEventHandler(this.gridView_MouseMove);
            this.gridView.Click += new System.EventHandler(this.gridView_Click);
            this.gridView.DragObjectStart += new DragObjectStartEventHandler(this.gridView_DragObjectStart);
            this.gridView.CustomDrawGroupPanel += new CustomDrawEventHandler(this.gridView_CustomDrawGroupPanel);
            this.gridView.CustomDrawEmptyForeground += new CustomDrawEventHandler(this.gridView_CustomDrawEmptyForeground);
            this.gridView.MouseDown += new MouseEventHandler(this.gridView_MouseDown);
            this.gridView.MouseUp += new MouseEventHandler(this.gridView_MouseUp);
            this.gridView.CustomDrawCell += new RowCellCustomDrawEventHandler(this.gridView_CustomDrawCell);
            //
            // colName
            //
            this.colName.Caption = "colName";
            this.colName.FieldName = "colName";
            this.colName.Name = "colName";
            this.colName.OptionsColumn.AllowFocus = false;
            this.colName.OptionsColumn.ShowInCustomizationForm = false;
            this.colName.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.colName.Visible = true;
            this.colName.VisibleIndex = 2;
            this.colName.Width = 0xc5;
            //
            // colDatabase
            //
            this.colDatabase.Caption = "colDatabase";
            this.colDatabase.FieldName = "colDatabase";
            this.colDatabase.Name = "colDatabase";
            this.colDatabase.OptionsColumn.AllowFocus = false;
            this.colDatabase.OptionsColumn.ShowInCustomizationForm = false;
            this.colDatabase.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            this.colDatabase.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.colDatabase.Visible = true;
            this.colDatabase.VisibleIndex = 3;
            this.colDatabase.Width = 0x2d;
            //
            // colType
            //
            this.colType.Caption = "colType";
            this.colType.FieldName = "colType";
            this.colType.Name = "colType";
            this.colType.OptionsColumn.AllowFocus = false;
            this.colType.OptionsColumn.ShowInCustomizationForm = false;
            this.colType.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            this.colType.Visible = true;
            this.colType.VisibleIndex = 1;
            this.colType.Width = 0x35;
            //
            // colVisible
            //
            this.colVisible.Caption = "colVisible";
            this.colVisible.FieldName = "colVisible";
            this.colVisible.Name = "colVisible";
            this.colVisible.OptionsColumn.AllowFocus = false;
            this.colVisible.OptionsColumn.ShowInCustomizationForm = false;
            this.colVisible.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.colVisible.Visible = true;
            this.colVisible.VisibleIndex = 0;
            this.colVisible.Width = 0x29;
            //
            // graphSearchControl
            //
            this.graphSearchControl.Anchor = (AnchorStyles.Left | AnchorStyles.Right) | AnchorStyles.Bottom;
            this.graphSearchControl.Filtering = false;
            this.graphSearchControl.Location = new Point(0, 0x167);
            this.graphSearchControl.Name = "graphSearchControl";
            this.graphSearchControl.SearchPrompt = "Begin Search";
            this.graphSearchControl.Size = new Size(0x150, 0x22);
            this.graphSearchControl.TabIndex = 1;
            //
            // tipBanner
            //
            this.tipBanner.Anchor = (AnchorStyles.Left | AnchorStyles.Right) | AnchorStyles.Top;
            this.tipBanner.Location = new Point(4, 0x18);
            this.tipBanner.Name = "tipBanner";
            this.tipBanner.Size = new Size(0x148, 0x20);
            this.tipBanner.TabIndex = 2;
            //
            // tipLink
            //
            this.tipLink.Location = new Point(0, 0x158);
            this.tipLink.Name = "tipLink";
            this.tipLink.Size = new Size(0x150, 0x10);
            this.tipLink.TabIndex = 3;
            this.tipLink.TabStop = true;
            this.tipLink.Text = "tipLink";
            //
            // panelCaption1
            //
            this.panelCaption1.Anchor = (AnchorStyles.Left | AnchorStyles.Right) | AnchorStyles.Top;
            this.panelCaption1.Location = new Point(0, 0);
            this.panelCaption1.Name = "panelCaption1";
            this.panelCaption1.Size = new Size(0x150, 0x18);
            this.panelCaption1.TabIndex = 4;
            //
            // GraphNodeListControl
            //
            this.Controls.Add(this.panelCaption1);
            this.Controls.Add(this.tipBanner);
            this.Controls.Add(this.graphSearchControl);
            this.Controls.Add(this.gridControl);
            this.Controls.Add(this.tipLink);
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Name = "GraphNodeListControl";
            this.Size = new Size(0x150, 0x188);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            this.ResumeLayout(false);
        }

        private void AppHost_ProjectReady(object sender, EventArgs e)
        {
            IEnumerable allNodes = AppHost.Project.Diagram.Controller.AllNodes;
            AppHost.Project.Diagram.Controller.NodeStatesChangedBatch -= this.nodeStatesChangedHandler;
            AppHost.Project.Diagram.Controller.NodeStatesChangedBatch += this.nodeStatesChangedHandler;
            AppHost.Project.Diagram.Controller.NodeStateChanged -= this.nodeStateChangedHandler;
            AppHost.Project.Diagram.Controller.NodeStateChanged += this.nodeStateChangedHandler;
            AppHost.Project.Diagram.Controller.NodesCollectionChangedBatch -= this.nodesCollectionChangedHandler;
            AppHost.Project.Diagram.Controller.NodesCollectionChangedBatch += this.nodesCollectionChangedHandler;
            AppHost.Project.Diagram.Controller.TypeExistenceMap.Changed -= this.typeExistenceChangedHandler;
            AppHost.Project.Diagram.Controller.TypeExistenceMap.Changed += this.typeExistenceChangedHandler;
            this.graphSearchControl.ResetSearch();
            this.RefreshNodeList();
        }

        private void Controller_NodesCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            base.Invoke(new MethodInvoker(this.RefreshNodeList));
        }

        private void Controller_NodeStateChanged(object sender, NodeStateEventArgs e)
        {
            INode holder = e.Entity as INode;
            if (((holder != null) && e.SelectedChanged) && holder.IsSelected)
            {
                this.pendingSelectedNode = holder;
            }
        }

        private void Controller_NodeStatesChangedBatch(object sender, EventArgs e)
        {
            base.Invalidate(true);
            if (this.pendingSelectedNode != null)
            {
                for (int i = 0; i < this.gridView.RowCount; i++)
                {
                    int visibleRowHandle = this.gridView.GetVisibleRowHandle(i);
                    if (!this.gridView.IsGroupRow(visibleRowHandle))
                    {
                        INode element = this.gridView.GetRow(visibleRowHandle) as INode;
                        if (((element != null) && (element == this.pendingSelectedNode)))
                        {
                            this.gridView.MakeRowVisible(visibleRowHandle, true);
                            break;
                        }
                    }
                }
                this.pendingSelectedNode = null;
            }
        }

        private void gridView_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                e.Value = string.Empty;
                ObjectNode row = e.Row as ObjectNode;
                if (row != null)
                {
                    if (e.Column == this.colName)
                    {
                        e.Value = row.ObjectName;
                    }
                    else if (e.Column == this.colType)
                    {
                        e.Value = row.ObjectType;
                    }
                    else if (e.Column == this.colDatabase)
                    {
                        e.Value = (row.Database != null) ? (row.Database.Server.Name + "." + row.Database.Name) : string.Empty;
                    }
                    else if (e.Column == this.colVisible)
                    {
                        e.Value = row.IsVisible ? "A" : "B";
                    }
                }
            }
        }

        private void gridView_DragObjectStart(object sender, DevExpress.XtraGrid.Views.Base.DragObjectStartEventArgs e)
        {
        }

        private void gridView_DragObjectDrop(object sender, DevExpress.XtraGrid.Views.Base.DragObjectDropEventArgs e)
        {
        }

        private void UpdateTips()
        {
            string searchString = this.graphSearchControl.SearchString;
            bool hide_tip_banner = (searchString.Length > 0) || (this.graphSearchControl.Filter != DependencyViewerObjectType.None);
            this.TipVisible = ((hide_tip_banner && false)) ? true : false;
            if (this.TipVisible)
            {
                this.tipBanner.Text = this.GetTipBannerText();
            }
            bool show_tip_link = hide_tip_banner && true;
            this.TipLinkVisible = show_tip_link ? true : false;
            this.tipLink.Text = this.GetTipLinkText();
        }

        private string GetTipBannerText()
        {
            string searchString = this.graphSearchControl.SearchString;
            string text = string.Empty;
            bool flag = this.graphSearchControl.SearchString.Length > 0;
            if (this.graphSearchControl.Filter != DependencyViewerObjectType.None)
            {
                text = ObjectTypeLabels.GetDependencyViewerLabel(this.graphSearchControl.Filter);
                if (flag)
                {
                    return string.Format(this.resources["TipBanner.FilteringByNameAndType"], searchString, text);
                }
                return string.Format(this.resources["TipBanner.FilteringByType"], text);
            }
            else if (flag)
            {
                return string.Format(this.resources["TipBanner.FilteringByName"], searchString);
            }
            return string.Empty;
        }

        private string GetTipLinkText()
        {
            return string.Format(this.resources["XObjectsNotDisplayed"], this.hiddenCount);
        }

        private void graphSearchControl_SearchRequested(object sender, SearchRequestedEventArgs e)
        {
            base.Invoke(new MethodInvoker(this.UpdateTips));
            base.Invoke(new MethodInvoker(this.RefreshNodeList));
        }

        private void tipBanner_CloseClick(object sender, System.EventArgs e)
        {
            this.graphSearchControl.ResetSearch();
        }

        private void gridView_CustomDrawEmptyForeground(object sender, CustomDrawEventArgs e)
        {
            e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
            string s = this.resources["Empty"];
            if (this.hiddenCount > 0)
            {
                s = this.resources["NoNodesMatch"];
            }
            using (Brush brush = new SolidBrush(SystemColors.GrayText))
            {
                e.Graphics.DrawString(s, AppHost.Fonts.Dialog, brush, e.Bounds, AppHost.StringFormats.Area);
            }
            e.Handled = true;
        }

        private void TypeExistenceMap_Changed(object sender, EventArgs e)
        {
            if (AppHost.Project != null)
            {
                this.graphSearchControl.Invoke(new TypeExistenceMapHandler(this.graphSearchControl.SetObjectTypeFilter), new object[] { AppHost.Project.Diagram.Controller.TypeExistenceMap });
            }
        }

        private void gridView_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
        {
            if (e.Column == this.colVisible)
            {
                e.Info.Caption = string.Empty;
                e.Painter.DrawObject(e.Info);
                Image eye = AppHost.Images.Controls["Eye"];
                Size size = GraphicsHelper.ScaleToFit(eye, e.Bounds.Size);
                e.Graphics.DrawImage(eye, ((e.Bounds.Left + (e.Bounds.Width / 2)) - (size.Width / 2)) - 1, (e.Bounds.Top + (e.Bounds.Height / 2)) - (size.Height / 2), size.Width, size.Height);
                e.Handled = true;
            }
        }

        private void HandleColumnHeaderClick()
        {
            Point pt = this.gridControl.PointToClient(Cursor.Position);
            GridHitInfo info = this.gridView.CalcHitInfo(pt);
            if ((info != null) && (info.Column != null))
            {
                Rectangle a = this.GetViewInfo(this.gridView).ColumnsInfo[info.Column].Bounds;
                a.Inflate(-2, 0);
                if (a.Contains(pt))
                {
                    this.sortStateMachine.Advance(info.Column);
                }
            }
        }

        private void gridView_Click(object sender, System.EventArgs e)
        {
            Point p = this.gridControl.PointToClient(Cursor.Position);
            GridHitInfo ghi = this.gridView.CalcHitInfo(p);
            if (ghi.InRow && this.gridView.IsGroupRow(ghi.RowHandle))
            {
                if (this.gridView.GetRowExpanded(ghi.RowHandle))
                {
                    this.gridView.CollapseGroupRow(ghi.RowHandle, false);
                }
                else
                {
                    this.gridView.ExpandGroupRow(ghi.RowHandle, false);
                }
            }
        }

        private void gridView_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
        {
            e.Handled = true;
            GridGroupRowInfo info = e.Info as GridGroupRowInfo;
            IDatabase node = null;
            int childRowHandle = this.gridView.GetChildRowHandle(e.RowHandle, 0);
            if (childRowHandle != int.MinValue)
            {
                ObjectNode row = this.gridView.GetRow(childRowHandle) as ObjectNode;
                if (row != null)
                {
                    node = row.Database;
                }
            }
            string text = string.Empty;
            Color gray = Color.LightGray;
            Image nodeTypeImage = null;
            if (info.Column == this.colDatabase)
            {
                if (node != null)
                {
                    if (ObjectNode.QualifyDatabaseName && ((node.Server != null) && (node.Server.Name != null)))
                    {
                        text = node.Server.Name;
                        if ((text.Length > 0) && ((node.Name != null) && (node.Name.Length > 0)))
                        {
                            text = text + ".";
                        }
                    }
                    text = text + node.Name;
                }
                else
                {
                    text = ObjectNode.ExternalTypeNamePlural;
                }
                if (((node != null) && (AppHost.Project != null)) && (AppHost.Project.Diagram != null))
                {
                    gray = AppHost.Project.Diagram.Controller.ColorMap[node];
                }
            }
            else if (info.Column == this.colType)
            {
                DependencyViewerObjectType groupRowValue = (DependencyViewerObjectType)this.gridView.GetGroupRowValue(e.RowHandle);
                text = ObjectTypeLabels.GetDependencyViewerLabel(groupRowValue);
                nodeTypeImage = DatabaseObjectImages.GetTypeImage(groupRowValue);
            }
            using (Brush brush = new SolidBrush(gray))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            using (Pen pen = new Pen(GraphicsHelper.Mix(gray, Color.Gray), 1f))
            {
                e.Graphics.DrawLine(pen, e.Bounds.Left, e.Bounds.Bottom - 2, e.Bounds.Right, e.Bounds.Bottom - 2);
            }
            Size size = new Size(0, 0);
            if (info.Column == this.colDatabase)
            {
                size = DrawDatabaseIcon(e.Graphics, e.Bounds, node, StringAlignment.Far);
            }
            else if (nodeTypeImage != null)
            {
                Rectangle rectangle = e.Bounds;
                rectangle.Height = IconSize;
                size = GraphicsHelper.ScaleToFit(nodeTypeImage, rectangle.Size);
                e.Graphics.DrawImage(nodeTypeImage, (e.Bounds.Right - size.Width), ((e.Bounds.Top + (e.Bounds.Height / 2)) - (size.Height / 2)), size.Width, size.Height);
            }
            IntPtr hdc = e.Graphics.GetHdc();
            Rectangle buttonBounds = info.ButtonBounds;
            buttonBounds.Offset(10, 0);
            AppHost.MainForm.Theme.DrawExpandButton(hdc, buttonBounds, info.GroupExpanded);
            e.Graphics.ReleaseHdc(hdc);
            int x = buttonBounds.Right;
            int y = info.Bounds.Top;
            int width = e.Bounds.Right - size.Width;
            Rectangle layoutRectangle = new Rectangle(x, y, width - x, e.Bounds.Bottom - y);
            e.Graphics.DrawString(text, AppHost.Fonts.Dialog, SystemBrushes.WindowText, layoutRectangle, AppHost.StringFormats.ListRight);
            if (this.gridView.FocusedRowHandle == e.RowHandle)
            {
                Rectangle bounds = e.Bounds;
                bounds.Height -= 2;
                ControlPaint.DrawFocusRectangle(e.Graphics, bounds);
            }
        }

        private void tipLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.graphSearchControl.ResetSearch();
        }

        private void tooltipController_DisplayTip(object sender, GridTooltipEventArgs e)
        {
            if (!this.gridView.IsGroupRow(e.GridHitInfo.RowHandle))
            {
                ObjectNode row = this.gridView.GetRow(e.GridHitInfo.RowHandle) as ObjectNode;
                if (row != null)
                {
                    e.DisplayTip = true;
                    if (e.GridHitInfo.Column == this.colDatabase)
                    {
                        e.Text = row.DatabaseName;
                    }
                    else if (e.GridHitInfo.Column == this.colName)
                    {
                        if (e.GridHitInfo.InRowCell && (e.GridCellOffsetRight < IconSize))
                        {
                            e.Text = row.DatabaseName;
                        }
                        else
                        {
                            e.Text = row.FullyQualifiedName;
                        }
                    }
                    else if (e.GridHitInfo.Column == this.colType)
                    {
                        e.Text = row.TypeName;
                    }
                    else
                    {
                        e.DisplayTip = false;
                    }
                }
            }
        }

        private void gridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            ObjectNode row = this.gridView.GetRow(e.RowHandle) as ObjectNode;
            if (row != null)
            {
                GridViewInfo info = this.GetViewInfo(this.gridView);
                if (info != null)
                {
                    GridCellInfo gridCellInfo = info.GetGridCellInfo(e.RowHandle, e.Column);
                    if (gridCellInfo != null)
                    {
                        Rectangle bounds = gridCellInfo.Bounds;
                        if (!row.IsSelected)
                        {
                            Color window = SystemColors.Window;
                            e.Appearance.BackColor = window;
                            e.Appearance.ForeColor = SystemColors.WindowText;
                            if (!row.IsVisible)
                            {
                                e.Appearance.ForeColor = SystemColors.GrayText;
                            }
                            e.Appearance.BorderColor = e.Appearance.BackColor;
                        }
                        else
                        {
                            Color highlight = SystemColors.Highlight;
                            Color highlightText = SystemColors.HighlightText;
                            if (!this.gridControl.Focused)
                            {
                                highlight = ColorUtility.Blend(SystemColors.Highlight, SystemColors.Window, 1, 1);
                            }
                            e.Appearance.BackColor = highlight;
                            e.Appearance.BackColor2 = e.Appearance.BackColor;
                            e.Appearance.BorderColor = e.Appearance.BackColor;
                            e.Appearance.ForeColor = highlightText;
                        }
                        if (((((e.Column == this.colName) || (e.Column == this.colVisible)) || (e.Column == this.colType)) || (e.Column == this.colDatabase)))
                        {
                            e.Handled = true;
                            using (Brush brush = new SolidBrush(e.Appearance.BackColor))
                            {
                                e.Graphics.FillRectangle(brush, gridCellInfo.Bounds);
                            }
                            int left = bounds.Left;
                            int top = bounds.Top;
                            int width = bounds.Width;
                            int height = bounds.Height;
                            if (e.Column == this.colVisible)
                            {
                                Image image = AppHost.Images.ImageList["Check"];
                                Image image2 = AppHost.Images.ImageList["Uncheck"];
                                int imageWidth = image.Width;
                                int imageHeight = image.Height;
                                e.Graphics.DrawImage(row.IsVisible ? image : image2, ((left + (width / 2)) - (imageWidth / 2)), ((top + (height / 2)) - (imageHeight / 2)), imageWidth, imageHeight);
                                this.visibleColumnLeft = left;
                                left += width;
                                this.visibleColumnRight = left;
                                left += 8;
                            }
                            else if (e.Column == this.colType)
                            {
                                Image image3 = row.Image;
                                if (image3 != null)
                                {
                                    int iconWidth = (bounds.Height * 4) / 5;
                                    int iconHeight = (bounds.Height * 4) / 5;
                                    e.Graphics.DrawImage(image3, ((left + (width / 2)) - (iconWidth / 2)), ((top + (height / 2)) - (iconHeight / 2)), iconWidth, iconHeight);
                                }
                            }
                            else if (e.Column == this.colDatabase)
                            {
                                DrawDatabaseIcon(e.Graphics, bounds, row.Database, StringAlignment.Center);
                            }
                            else
                            {
                                if (this.colDatabase.GroupIndex == 0)
                                {
                                    Size size2 = DrawDatabaseIcon(e.Graphics, bounds, row.Database, StringAlignment.Far);
                                    bounds.Width -= size2.Width;
                                }
                                using (Brush brush2 = new SolidBrush(e.Appearance.ForeColor))
                                {
                                    e.Graphics.DrawString(row.ObjectName, e.Appearance.Font, brush2, new RectangleF((float)left, (float)top, (float)(bounds.Width - (left - bounds.Left)), (float)bounds.Height), AppHost.StringFormats.List);
                                }
                                if (this.gridView.FocusedRowHandle == e.RowHandle)
                                {
                                    ControlPaint.DrawFocusRectangle(e.Graphics, bounds);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void gridView_CustomDrawGroupPanel(object sender, CustomDrawEventArgs e)
        {
            e.Appearance.BackColor = SystemColors.Window;
            e.Appearance.BackColor2 = SystemColors.Control;
            e.Appearance.ForeColor = SystemColors.ControlDark;
        }

        private DevExpress.XtraGrid.Views.Grid.ViewInfo.GridViewInfo GetViewInfo(DevExpress.XtraGrid.Views.Grid.GridView view)
        {
            FieldInfo field = typeof(DevExpress.XtraGrid.Views.Grid.GridView).GetField("fViewInfo", BindingFlags.NonPublic | BindingFlags.Instance);
            return (field.GetValue(view) as DevExpress.XtraGrid.Views.Grid.ViewInfo.GridViewInfo);
        }

        private void gridView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Point location = new Point(e.X, e.Y);
                this.mouseDownPoint = location;
                GridHitInfo hitInfo = this.gridView.CalcHitInfo(location);
                if (hitInfo != null)
                {
                    if (this.gridView.IsGroupRow(hitInfo.RowHandle))
                    {
                        return;
                    }
                    ObjectNode row = this.gridView.GetRow(hitInfo.RowHandle) as ObjectNode;
                    if (row != null)
                    {
                        if ((location.X >= this.visibleColumnLeft) && (location.X <= this.visibleColumnRight))
                        {
                            if (!row.IsSelected)
                            {
                                row.IsVisible = !row.IsVisible;
                            }
                            else if (row.IsVisible)
                            {
                                AppHost.Project.Diagram.Controller.HideSelectedNodesWithoutClearing();
                            }
                            else
                            {
                                AppHost.Project.Diagram.Controller.ShowSelectedNodes();
                            }
                            AppHost.Project.Diagram.Controller.InvalidateMainForm();
                            this.gridView.InvalidateRow(hitInfo.RowHandle);
                            this.toggling_ = true;
                            this.toggle_value_ = row.IsVisible;
                            this.lastRowHandle = hitInfo.RowHandle;
                            this.gridView.InvalidateRow(hitInfo.RowHandle);
                            this.scrollTimer.Start();
                        }
                        else
                        {
                            bool controlDown = (Control.ModifierKeys & Keys.Control) == Keys.Control;
                            bool shiftDown = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
                            bool isSelected = row.IsSelected;
                            if (!controlDown)
                            {
                                AppHost.Project.Diagram.Controller.ClearSelection();
                            }
                            if ((shiftDown && (this.gridControl.FirstRowSelected != int.MinValue)))
                            {
                                int visibleIndex = this.gridView.GetVisibleIndex(hitInfo.RowHandle);
                                int anchorIndex = this.gridView.GetVisibleIndex(this.gridControl.FirstRowSelected);
                                if (visibleIndex > anchorIndex)
                                {
                                    int swap = visibleIndex;
                                    visibleIndex = anchorIndex;
                                    anchorIndex = swap;
                                }
                                ArrayList list = new ArrayList();
                                for (int i = visibleIndex; i <= anchorIndex; i++)
                                {
                                    int visibleRowHandle = this.gridView.GetVisibleRowHandle(i);
                                    if (!this.gridView.IsGroupRow(visibleRowHandle))
                                    {
                                        ObjectNode rangeNode = this.gridView.GetRow(visibleRowHandle) as ObjectNode;
                                        if (rangeNode != null)
                                        {
                                            list.Add(rangeNode);
                                        }
                                    }
                                }
                                AppHost.Project.Diagram.Controller.SelectNodesByFilter(list, SortColumn.Extended);
                            }
                            if (!shiftDown && !controlDown)
                            {
                                this.gridControl.FirstRowSelected = hitInfo.RowHandle;
                            }
                            if (!isSelected)
                            {
                                AppHost.Project.Diagram.Controller.SelectNodesByFilter(new object[] { row }, SortColumn.Extended);
                            }
                            else
                            {
                                AppHost.Project.Diagram.Controller.DeselectNodes(new object[] { row });
                            }
                            this.dragging_ = true;
                            this.toggle_value_ = row.IsSelected;
                            this.lastRowHandle = hitInfo.RowHandle;
                            this.gridView.Invalidate();
                            this.scrollTimer.Start();
                        }
                    }
                }
            }
        }

        private bool IsRowSelected(int rowHandle)
        {
            ObjectNode row = this.gridView.GetRow(rowHandle) as ObjectNode;
            return ((row != null) && row.IsSelected);
        }

        private void SelectRow(int rowHandle)
        {
            ObjectNode row = this.gridView.GetRow(rowHandle) as ObjectNode;
            if (row != null)
            {
                AppHost.Project.Diagram.Controller.SelectNodesByFilter(new object[] { row }, SortColumn.Extended);
            }
        }

        private void DeselectRow(int rowHandle)
        {
            ObjectNode row = this.gridView.GetRow(rowHandle) as ObjectNode;
            if (row != null)
            {
                AppHost.Project.Diagram.Controller.DeselectNodes(new object[] { row });
            }
        }

        private void ApplyDragToRow(int rowHandle)
        {
            if (rowHandle != int.MinValue)
            {
                int parentRowHandle = this.gridView.GetParentRowHandle(rowHandle);
                if ((!this.gridView.IsGroupRow(parentRowHandle) || this.gridView.GetRowExpanded(parentRowHandle)) && !this.gridView.IsGroupRow(rowHandle))
                {
                    if (this.dragging_)
                    {
                        if (this.toggle_value_ && !this.IsRowSelected(rowHandle))
                        {
                            this.SelectRow(rowHandle);
                            this.gridView.InvalidateRow(rowHandle);
                        }
                        else if (!this.toggle_value_ && this.IsRowSelected(rowHandle))
                        {
                            this.DeselectRow(rowHandle);
                            this.gridView.InvalidateRow(rowHandle);
                        }
                    }
                    if (this.toggling_)
                    {
                        ObjectNode row = this.gridView.GetRow(rowHandle) as ObjectNode;
                        if ((row != null) && (row.IsVisible != this.toggle_value_))
                        {
                            row.IsVisible = this.toggle_value_;
                            this.gridView.InvalidateRow(rowHandle);
                        }
                    }
                }
            }
        }

        private void gridView_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.dragging_ || this.toggling_)
            {
                Point pt = new Point(e.X, e.Y);
                GridHitInfo info = this.gridView.CalcHitInfo(pt);
                if (info.RowHandle == int.MinValue)
                {
                    if (((pt.Y > 0) && !info.InColumnPanel) && !info.InGroupPanel)
                    {
                        if (pt.Y >= this.gridControl.Height)
                        {
                            info.RowHandle = this.gridView.GetVisibleRowHandle(this.gridView.TopRowIndex + (this.VisibleRowCount - 1));
                        }
                    }
                    else
                    {
                        info.RowHandle = this.gridView.GetVisibleRowHandle(this.gridView.TopRowIndex);
                    }
                }
                this.ApplyDragToRow(info.RowHandle);
                if (info.RowHandle != int.MinValue)
                {
                    int visibleIndex = this.gridView.GetVisibleIndex(info.RowHandle);
                    int firstIndex = 0;
                    int endIndex = 0;
                    if (visibleIndex > this.gridView.GetVisibleIndex(this.lastRowHandle))
                    {
                        firstIndex = this.gridView.GetVisibleIndex(this.lastRowHandle) + 1;
                        endIndex = visibleIndex;
                    }
                    else
                    {
                        firstIndex = visibleIndex + 1;
                        endIndex = this.gridView.GetVisibleIndex(this.lastRowHandle);
                    }
                    for (int i = firstIndex; i < endIndex; i++)
                    {
                        this.ApplyDragToRow(this.gridView.GetVisibleRowHandle(i));
                    }
                    this.lastRowHandle = info.RowHandle;
                }
                AppHost.Project.Diagram.Controller.InvalidateMainForm();
            }
        }

        private void gridView_MouseUp(object sender, MouseEventArgs e)
        {
            Point b = this.gridControl.PointToClient(Cursor.Position);
            Rectangle rectangle = new Rectangle(this.mouseDownPoint, new Size(1, 1));
            rectangle.Inflate(4, 4);
            if (rectangle.Contains(b) && (e.Button == MouseButtons.Left))
            {
                this.HandleColumnHeaderClick();
            }
            if (this.dragging_)
            {
                this.dragging_ = false;
            }
            if (this.toggling_)
            {
                this.toggling_ = false;
            }
            this.scrollTimer.Stop();
            if (e.Button == MouseButtons.Right)
            {
                GridHitInfo info = this.gridView.CalcHitInfo(b);
                if (info != null)
                {
                    if (this.gridView.IsGroupRow(info.RowHandle))
                    {
                        return;
                    }
                    ObjectNode row = this.gridView.GetRow(info.RowHandle) as ObjectNode;
                    if (row != null)
                    {
                        if (!row.IsSelected)
                        {
                            AppHost.Project.Diagram.Controller.ClearSelection();
                            AppHost.Project.Diagram.Controller.SelectNodesByFilter(new object[] { row }, SortColumn.Extended);
                        }
                        AppHost.Project.Diagram.ShowContextMenu();
                    }
                }
            }
        }

        private void scrollTimer_Tick(object sender, System.EventArgs e)
        {
            Point position = Cursor.Position;
            position = this.gridControl.PointToClient(position);
            if (this.dragging_ || this.toggling_)
            {
                GridHitInfo hitInfo = this.gridView.CalcHitInfo(position);
                if (hitInfo == null)
                {
                    return;
                }
                if (position.Y >= this.gridControl.Height)
                {
                    this.gridView.TopRowIndex++;
                }
                if (position.Y >= (this.gridControl.Height + 4))
                {
                    this.gridView.TopRowIndex += 2;
                }
                if (position.Y >= (this.gridControl.Height + 8))
                {
                    this.gridView.TopRowIndex += 2;
                }
                if (position.Y >= (this.gridControl.Height + 12))
                {
                    this.gridView.TopRowIndex += 4;
                }
                if (hitInfo.InColumnPanel)
                {
                    this.gridView.TopRowIndex--;
                }
                else if (hitInfo.InGroupPanel)
                {
                    this.gridView.TopRowIndex -= 2;
                }
                else
                {
                    if (position.Y < 0)
                    {
                        this.gridView.TopRowIndex -= 4;
                    }
                    if (position.Y < -4)
                    {
                        this.gridView.TopRowIndex -= 4;
                    }
                }
            }
            this.gridView_MouseMove(sender, new MouseEventArgs(MouseButtons.Left, 1, position.X, position.Y, 0));
            if ((Control.MouseButtons & MouseButtons.Left) != MouseButtons.Left)
            {
                this.scrollTimer.Stop();
                this.gridView_MouseUp(this, new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
            }
        }

        public string Caption
        {
            get
            {
                return this.panelCaption1.Text;
            }
            set
            {
                this.panelCaption1.Text = value;
            }
        }

        private bool TipVisible
        {
            get
            {
                return this.tipBanner.Visible;
            }
            set
            {
                if (value)
                {
                    this.tipBanner.Visible = true;
                    int bottom = this.gridControl.Bottom;
                    this.gridControl.Top = this.tipBanner.Bottom + 4;
                    this.gridControl.Height = bottom - this.gridControl.Top;
                }
                else
                {
                    this.tipBanner.Visible = false;
                    int bottom = this.gridControl.Bottom;
                    this.gridControl.Top = this.tipBanner.Top;
                    this.gridControl.Height = bottom - this.gridControl.Top;
                }
            }
        }

        private bool TipLinkVisible
        {
            get
            {
                return this.tipLinkVisible;
            }
            set
            {
                if (value != this.tipLinkVisible)
                {
                    this.tipLink.Left = this.gridControl.Left + 1;
                    this.tipLink.Width = this.gridControl.Width - 2;
                    if (value)
                    {
                        this.tipLink.Top = this.gridControl.Bottom - this.tipLinkHeight;
                        this.tipLink.Height = this.tipLinkHeight;
                        this.gridControl.Height -= this.tipLinkHeight + 2;
                    }
                    else
                    {
                        this.tipLink.Height = 0;
                        this.gridControl.Height += this.tipLinkHeight + 2;
                    }
                    this.tipLinkVisible = value;
                    this.tipLink.Visible = this.tipLinkVisible;
                }
            }
        }

        private static Size DrawDatabaseIcon(Graphics graphics, Rectangle bounds, IDatabase database, StringAlignment alignment)
        {
            Image image = AppHost.Images.Controls["DatabaseWhite"];
            Size size = new Size(0, 0);
            if (image != null)
            {
                Color gray = Color.Gray;
                if (((database != null) && (AppHost.Project != null)) && (AppHost.Project.Diagram != null))
                {
                    gray = AppHost.Project.Diagram.Controller.ColorMap[database];
                }
                HsvColor hsv = HsvColor.FromColor(gray);
                hsv.value = Math.Max(0, hsv.value - 200);
                if (hsv.saturation > 5)
                {
                    hsv.saturation = 0xff;
                }
                gray = HsvColor.ToColor(hsv);
                Rectangle rectangle = bounds;
                rectangle.Height = IconSize;
                size = GraphicsHelper.ScaleToFit(image, rectangle.Size);
                int x = 0;
                if (alignment == StringAlignment.Far)
                {
                    x = bounds.Right - size.Width;
                }
                else if (alignment == StringAlignment.Center)
                {
                    x = (bounds.Left + ((bounds.Width / 2))) - (size.Width / 2);
                }
                else
                {
                    x = bounds.Left;
                }
                int y = (bounds.Top + ((bounds.Height / 2))) - (size.Height / 2);
                GraphicsHelper.DrawTintedImage(graphics, image, gray, x, y, size.Width, size.Height);
            }
            return size;
        }
    }
}
