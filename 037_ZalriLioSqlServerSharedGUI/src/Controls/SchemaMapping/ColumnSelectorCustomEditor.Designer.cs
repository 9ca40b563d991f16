using System.Linq;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Model.Data.Mapping;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SchemaMapping
{
    public class ColumnSelectorCustomEditor : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Label m_lblColumnSelection;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView m_GridView;
        private DevExpress.XtraGrid.Columns.GridColumn m_LType;
        private DevExpress.XtraGrid.Columns.GridColumn m_LName;
        private DevExpress.XtraGrid.Columns.GridColumn m_Include;
        private DevExpress.XtraGrid.Columns.GridColumn m_RName;
        private DevExpress.XtraGrid.Columns.GridColumn m_RType;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private System.Windows.Forms.Panel panel1;
        private ZalriLio.Honeycomb.Winforms.HoneycombButton m_CloseButton;
        private System.Windows.Forms.ImageList imageList1;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.PanelControl panelControl1;

        public ColumnSelectorCustomEditor()
        {
            InitializeComponent();

            m_LType.Caption = ProjectConfiguration.ColumnSelectionEditor_LTypeColumn_Caption;
            m_Include.Caption = ProjectConfiguration.ColumnSelectionEditor_IncludeColumn_Caption;
            m_RType.Caption = ProjectConfiguration.ColumnSelectionEditor_RTypeColumn_Caption;

            m_lblColumnSelection.Text = ProjectConfiguration.ColumnSelectionEditor_ColumnSelectionLabel;
            m_CloseButton.Text = ProjectConfiguration.ColumnSelectionEditor_CloseButton_Caption;

            //Create a context menu that lets the user do select all or none.
            m_ContextMenu1 = new System.Windows.Forms.ContextMenu();
            gridControl1.ContextMenu = m_ContextMenu1;
            m_ContextMenu1.MenuItems.Add(
                new System.Windows.Forms.MenuItem(ProjectConfiguration.ColumnSelectionEditor_SelectAllMenuItem,
                                               new System.EventHandler((s, o) => SelectAllNone(true))));
            m_ContextMenu1.MenuItems.Add(
                new System.Windows.Forms.MenuItem(ProjectConfiguration.ColumnSelectionEditor_SelectNoneMenuItem,
                                               new System.EventHandler((s, o) => SelectAllNone(false))));

            //The column selector grid draws its own images, so it is reskinned without the default images.
            UIColors.ReskinDevexpressGrid(m_GridView, false);

        }

        internal void RaiseValueChanged() => OnValueChanged();

        public event System.EventHandler ValueChanged;
        public event System.EventHandler CloseRequested;

        //--------------------------------------------------------
        //Public Methods
        //--------------------------------------------------------
        internal void Populate(ITableMapping tableMapping, IProjectConfigurationController controller)
        {
            m_Controller = controller;
            m_TableMapping = tableMapping;
            var column_selector_data_adapter = new ColumnSelectorDataAdapter(this, m_TableMapping.FieldMappingsList);
            gridControl1.DataSource = column_selector_data_adapter;
        }

        private readonly System.Windows.Forms.ContextMenu m_ContextMenu1;
        private IProjectConfigurationController m_Controller;
        private ITableMapping m_TableMapping;

        //There is a known bug in GridViews where you get a hieracy of filtering controls covering column headers, but they don't respond to
        //normal calls for them to not draw themselves. In this case, we must get rid of them right before we do our work, and then restore
        //them afterwards.
        private static void UpdateInnerElements(DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventArgs e, bool restore, ref System.Drawing.Rectangle filterBounds, ref DevExpress.Utils.Drawing.ObjectInfoArgs filterInfo)
        {
            foreach (DevExpress.Utils.Drawing.DrawElementInfo element in
                ((DevExpress.Utils.Drawing.HeaderObjectInfoArgs)(e.Info)).InnerElements)
            {
                if (element.ElementPainter is DevExpress.XtraEditors.Drawing.GridFilterButtonPainter)
                {
                    if (restore)
                    {
                        element.ElementInfo.Bounds = filterBounds;
                    }
                    else
                    {
                        filterInfo = element.ElementInfo;
                        filterBounds = element.ElementInfo.Bounds;
                        element.ElementInfo.Bounds = System.Drawing.Rectangle.Empty;
                    }
                }

            }
        }

        //--------------------------------------------------------
        //Event Handlers
        //--------------------------------------------------------
        private void SelectAllNone(bool selectAll)
        {
            var list = gridControl1.DataSource as System.Collections.IList;
            for (var i = 0; i < list.Count; ++i)
            {
                HandleRowSelectionChanged(m_GridView.GetRowHandle(i), m_Include, selectAll);
            }
        }

        private void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, new System.EventArgs());
            }
        }

        private void FireProjectConfigurationChanged()
        {
            m_Controller.MappingChanged();
        }

        private void gridView2_Click(object sender, System.EventArgs e)
        {

        }

        private void gridView2_HiddenEditor(object sender, System.EventArgs e)
        {

        }

        private void DoRowSelectionWork(int rowHandle)
        {
            var rows = m_GridView.GetSelectedRows();
            ColumnSelectorRowDataAdapter row = null;

            if (rowHandle >= 0)
            {
                row = m_GridView.GetRow(rowHandle) as ColumnSelectorRowDataAdapter;
            }
            else
            {
                if (rows.Length > 0)
                {
                    var index = 0;
                    do
                    {
                        row = m_GridView.GetRow(rows[index]) as ColumnSelectorRowDataAdapter;
                        ++index;
                    } while ((index < rows.Length) &&
                             (row != null &&
                              (row.FieldMapping.Status != FieldMappingStatus.Ok ||
                               row.FieldMapping.ComparisonKey)));

                    if (row == null || row.FieldMapping.Status != FieldMappingStatus.Ok || row.FieldMapping.ComparisonKey)
                        return; //We don't do any updating. If the row is valid, it wasn't the row we needed to update.
                }
            }

            if (row == null)
                return;

            var newValue = !row.Include;
            foreach (var handle in rows)
                HandleRowSelectionChanged(handle, m_Include, newValue);
        }

        private void gridView2_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            var args = DevExpress.Utils.DXMouseEventArgs.GetMouseArgs(e);
            if (args.Button == System.Windows.Forms.MouseButtons.Left || args.Button == System.Windows.Forms.MouseButtons.Right)
            {
                var hi = m_GridView.CalcHitInfo(args.X, args.Y);
                if (hi.InRowCell && hi.Column == m_Include)
                {
                    //Check and see if we are on one of the selected rows, or exactly one row.
                    var selected_rows = m_GridView.GetSelectedRows();
                    var selected_cell_is_selected_row = selected_rows.Any(t => t == hi.RowHandle);
                    //If the user clicked on a non-selected row, set the selection to this new row
                    if (!selected_cell_is_selected_row)
                    {
                        HandleRowSelectionChanged(hi.RowHandle, hi.Column, null);
                    }
                    else //The user clicked on a cell from a selected row.
                    {
                        //Toggle the value of multiple cells.
                        DoRowSelectionWork(hi.RowHandle);//Handles doing this work as part of a batch.
                        args.Handled = true;//This is needed so we don't get some odd bouncing around when the control loses focus.
                    }
                }
            }
        }

        private void HandleRowSelectionChanged(int rowHandle, DevExpress.XtraGrid.Columns.GridColumn col, bool? newValue)
        {
            var row = (ColumnSelectorRowDataAdapter)m_GridView.GetRow(rowHandle);
            if (row.FieldMapping.Status != FieldMappingStatus.Ok)
            {
                return;
            }

            if (row.FieldMapping.ComparisonKey)
            {
                return;
            }

            bool new_value;
            if (newValue != null)
                new_value = (bool)newValue;
            else
                new_value = !row.Include;
            m_GridView.SetRowCellValue(rowHandle, col, new_value);
            FireProjectConfigurationChanged();
        }

        private void gridView2_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            if (e.Column == m_Include)
            {
                var row = (ColumnSelectorRowDataAdapter)m_GridView.GetRow(e.RowHandle);
                if (row.FieldMapping.Status != FieldMappingStatus.Ok)
                {
                    e.Appearance.DrawBackground(e.Cache, e.Bounds);
                    var warning_image = Images.Helpers.HoneycombImageCache.GetImage(Images.Helpers.HoneycombImage.warning_16x16, Images.Helpers.Hue.Orange);
                    //Draw the warning icon over the checkbox.
                    var image_rect = GridUtil.CenterInRect(e.Bounds, warning_image.Size);
                    e.Graphics.DrawImage(warning_image, image_rect);
                    e.Handled = true;
                }
                else if (row.FieldMapping.ValidForMatching && row.FieldMapping.ComparisonKey)
                {
                    e.Appearance.DrawBackground(e.Cache, e.Bounds);
                    var key_image = Images.Helpers.HoneycombImageCache.GetImage(Images.Helpers.HoneycombImage.key_16x16, Images.Helpers.Hue.Orange);
                    //Draw the key icon over the checkbox.
                    var image_rect = GridUtil.CenterInRect(e.Bounds, key_image.Size);
                    e.Graphics.DrawImage(key_image, image_rect);
                    e.Handled = true;
                }
            }
        }

        private void m_CloseButton_Click(object sender, System.EventArgs e)
        {
            if (CloseRequested != null)
                CloseRequested(this, new System.EventArgs());
        }

        private void gridView2_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Space)
            {
                DoRowSelectionWork(-1); //If we don't pass a row handle, we will have to fetch a matching item from the selected items.
            }
        }

        private void gridView2_CustomDrawColumnHeader(object sender, DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventArgs e)
        {
            if (e.Painter == null)
                return;
            e.Info.State = DevExpress.Utils.Drawing.ObjectState.Normal;
            if (e.Column == m_LName)
            {
                if (m_Controller == null)
                    return;

                if (e.Column == null)
                    return;

                DevExpress.Utils.Drawing.ObjectInfoArgs filterInfo = null;
                var filterBounds = System.Drawing.Rectangle.Empty;
                try
                {
                    UpdateInnerElements(e, false, ref filterBounds, ref filterInfo);
                    e.Info.Caption = "";
                    e.Painter.DrawObject(e.Info);
                }
                finally
                {
                    UpdateInnerElements(e, true, ref filterBounds, ref filterInfo);
                }

                //Draw our own special images inMC style.
                var image_left = m_Controller.GetLeftDataSourceImage(CurrentProjectService.DataSourceImageSize.Small);
                var imageRect = new System.Drawing.Rectangle(e.Bounds.Right - 18, e.Bounds.Y + (e.Bounds.Height - 16) / 2, 16, 16);
                e.Graphics.DrawImage(image_left, imageRect);
                //Draw our own special text in MC style.
                using (var sFormat = new System.Drawing.StringFormat { LineAlignment = System.Drawing.StringAlignment.Center, Alignment = System.Drawing.StringAlignment.Far })
                e.Graphics.DrawString(ProjectConfiguration.ColumnSelectionEditor_ColumnName,
                    e.Appearance.GetFont(),
                    e.Appearance.GetForeBrush(e.Cache),
                    new System.Drawing.RectangleF(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 20, e.Bounds.Height), sFormat);
                e.Handled = true;
            }
            else if (e.Column == m_RName)
            {
                if (m_Controller == null)
                    return;

                if (e.Column == null)
                    return;

                DevExpress.Utils.Drawing.ObjectInfoArgs filterInfo = null;
                var filterBounds = System.Drawing.Rectangle.Empty;
                try
                {
                    UpdateInnerElements(e, false, ref filterBounds, ref filterInfo);
                    e.Info.Caption = "";
                    e.Painter.DrawObject(e.Info);
                }
                finally
                {
                    UpdateInnerElements(e, true, ref filterBounds, ref filterInfo);
                }

                //Draw our own special images in MC style.
                var image_right = m_Controller.GetRightDataSourceImage(CurrentProjectService.DataSourceImageSize.Small);
                var imageRect = new System.Drawing.Rectangle(e.Bounds.X + 2, e.Bounds.Y + (e.Bounds.Height - 16) / 2, 16, 16);
                e.Graphics.DrawImage(image_right, imageRect);
                //Draw our own special text in MC style.
                using (var sFormat = new System.Drawing.StringFormat { LineAlignment = System.Drawing.StringAlignment.Center, Alignment = System.Drawing.StringAlignment.Near })
                e.Graphics.DrawString(ProjectConfiguration.ColumnSelectionEditor_ColumnName,
                    e.Appearance.GetFont(),
                    e.Appearance.GetForeBrush(e.Cache),
                    new System.Drawing.RectangleF(e.Bounds.X + 20, e.Bounds.Y, e.Bounds.Width - 20, e.Bounds.Height), sFormat);
                e.Handled = true;
            }
        }

        private void toolTipController1_GetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            //We are trying to find out if the selected item is a cell that is selected for matching. If it is, we will tell the user that they
            // cannot toggle off this cell in the column selection window if there are issues with the datatype of the columns in question.
            if (e.Info == null && e.SelectedControl == gridControl1)
            {
                var view = m_GridView;
                var info = view.CalcHitInfo(e.ControlMousePosition);
                if (info.InRowCell && info.Column == m_Include)
                {
                    var row = (ColumnSelectorRowDataAdapter)view.GetRow(info.RowHandle);
                    if (row.FieldMapping.Status == FieldMappingStatus.UnableToCompare)
                    {
                        if (row.FieldMapping.LField == null || row.FieldMapping.RField == null)
                        {
                            e.Info = new DevExpress.Utils.ToolTipControlInfo(row.FieldMapping, ProjectConfiguration.ColumnSelectionEditor_CouldntMapColumn_Tooltip);
                        }
                        else
                        {
                            e.Info = new DevExpress.Utils.ToolTipControlInfo(row.FieldMapping, ProjectConfiguration.ColumnSelectionEditor_CouldntCompareColumn_Tooltip);
                        }
                    }
                    else if (row.FieldMapping.Status == FieldMappingStatus.Ok && row.FieldMapping.ComparisonKey)
                    {
                        e.Info = new DevExpress.Utils.ToolTipControlInfo(row.FieldMapping, ProjectConfiguration.ColumnSelectionEditor_MustIncludeKeyColumn_Tooltip);
                    }
                }
            }
        }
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
            this.components = new System.ComponentModel.Container();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.m_GridView = new SafeGridView();
            this.m_LType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.m_LName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.m_Include = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.m_RName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.m_RType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.m_lblColumnSelection = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_CloseButton = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_GridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.gridControl1);
            this.panelControl1.Controls.Add(this.panelControl3);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.DockPadding.All = 5;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(580, 296);
            this.panelControl1.TabIndex = 0;
            this.panelControl1.Text = "panelControl1";
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.EmbeddedNavigator.Name = "";
            this.gridControl1.Location = new System.Drawing.Point(5, 40);
            this.gridControl1.MainView = this.m_GridView;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
            this.gridControl1.Size = new System.Drawing.Size(570, 251);
            this.gridControl1.TabIndex = 1;
            this.gridControl1.ToolTipController = this.toolTipController1;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.m_GridView});
            // 
            // m_GridView
            // 
            this.m_GridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.m_LType,
            this.m_LName,
            this.m_Include,
            this.m_RName,
            this.m_RType});
            this.m_GridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.m_GridView.GridControl = this.gridControl1;
            this.m_GridView.Images = this.imageList1;
            this.m_GridView.Name = "m_GridView";
            this.m_GridView.OptionsBehavior.AutoPopulateColumns = false;
            this.m_GridView.OptionsBehavior.AutoSelectAllInEditor = false;
            this.m_GridView.OptionsBehavior.AutoUpdateTotalSummary = false;
            this.m_GridView.OptionsBehavior.Editable = false;
            this.m_GridView.OptionsBehavior.ImmediateUpdateRowPosition = false;
            this.m_GridView.OptionsCustomization.AllowColumnMoving = false;
            this.m_GridView.OptionsCustomization.AllowColumnResizing = false;
            this.m_GridView.OptionsCustomization.AllowFilter = false;
            this.m_GridView.OptionsCustomization.AllowGroup = false;
            this.m_GridView.OptionsCustomization.AllowSort = false;
            this.m_GridView.OptionsDetail.AllowZoomDetail = false;
            this.m_GridView.OptionsDetail.EnableMasterViewMode = false;
            this.m_GridView.OptionsDetail.ShowDetailTabs = false;
            this.m_GridView.OptionsDetail.SmartDetailExpand = false;
            this.m_GridView.OptionsFilter.AllowColumnMRUFilterList = false;
            this.m_GridView.OptionsFilter.AllowMRUFilterList = false;
            this.m_GridView.OptionsMenu.EnableColumnMenu = false;
            this.m_GridView.OptionsMenu.EnableFooterMenu = false;
            this.m_GridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.m_GridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.m_GridView.OptionsSelection.MultiSelect = true;
            this.m_GridView.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowOnlyInEditor;
            this.m_GridView.OptionsView.ShowDetailButtons = false;
            this.m_GridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.m_GridView.OptionsView.ShowGroupPanel = false;
            this.m_GridView.OptionsView.ShowIndicator = false;
            this.m_GridView.CustomDrawColumnHeader += new DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventHandler(this.gridView2_CustomDrawColumnHeader);
            this.m_GridView.Click += new System.EventHandler(this.gridView2_Click);
            this.m_GridView.HiddenEditor += new System.EventHandler(this.gridView2_HiddenEditor);
            this.m_GridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridView2_KeyDown);
            this.m_GridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridView2_MouseDown);
            this.m_GridView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridView2_CustomDrawCell);
            // 
            // m_LType
            // 
            this.m_LType.AppearanceCell.Options.UseTextOptions = true;
            this.m_LType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_LType.AppearanceHeader.Options.UseTextOptions = true;
            this.m_LType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_LType.FieldName = "LType";
            this.m_LType.Name = "m_LType";
            this.m_LType.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.m_LType.Visible = true;
            this.m_LType.VisibleIndex = 0;
            this.m_LType.Width = 100;
            // 
            // m_LName
            // 
            this.m_LName.AppearanceCell.Options.UseTextOptions = true;
            this.m_LName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_LName.AppearanceHeader.Options.UseTextOptions = true;
            this.m_LName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_LName.FieldName = "LName";
            this.m_LName.Name = "m_LName";
            this.m_LName.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.m_LName.Visible = true;
            this.m_LName.VisibleIndex = 1;
            this.m_LName.Width = 140;
            // 
            // m_Include
            // 
            this.m_Include.AppearanceHeader.Options.UseTextOptions = true;
            this.m_Include.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_Include.ColumnEdit = this.repositoryItemCheckEdit1;
            this.m_Include.FieldName = "Include";
            this.m_Include.Name = "m_Include";
            this.m_Include.OptionsColumn.AllowEdit = false;
            this.m_Include.OptionsColumn.FixedWidth = true;
            this.m_Include.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
            this.m_Include.Visible = true;
            this.m_Include.VisibleIndex = 2;
            this.m_Include.Width = 50;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AllowFocused = false;
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // m_RName
            // 
            this.m_RName.FieldName = "RName";
            this.m_RName.Name = "m_RName";
            this.m_RName.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.m_RName.Visible = true;
            this.m_RName.VisibleIndex = 3;
            this.m_RName.Width = 140;
            // 
            // m_RType
            // 
            this.m_RType.FieldName = "RType";
            this.m_RType.Name = "m_RType";
            this.m_RType.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.m_RType.Visible = true;
            this.m_RType.VisibleIndex = 4;
            this.m_RType.Width = 100;
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // toolTipController1
            // 
            this.toolTipController1.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController1_GetActiveObjectInfo);
            // 
            // panelControl3
            // 
            this.panelControl3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl3.Controls.Add(this.m_lblColumnSelection);
            this.panelControl3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl3.Location = new System.Drawing.Point(5, 5);
            this.panelControl3.Name = "panelControl3";
            this.panelControl3.Size = new System.Drawing.Size(570, 35);
            this.panelControl3.TabIndex = 3;
            this.panelControl3.Text = "panelControl3";
            // 
            // m_lblColumnSelection
            // 
            this.m_lblColumnSelection.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_lblColumnSelection.Location = new System.Drawing.Point(0, 0);
            this.m_lblColumnSelection.Name = "m_lblColumnSelection";
            this.m_lblColumnSelection.Size = new System.Drawing.Size(570, 23);
            this.m_lblColumnSelection.TabIndex = 0;
            this.m_lblColumnSelection.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.m_CloseButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.DockPadding.Right = 6;
            this.panel1.Location = new System.Drawing.Point(0, 296);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(580, 24);
            this.panel1.TabIndex = 1;
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_CloseButton.Location = new System.Drawing.Point(499, 0);
            this.m_CloseButton.Name = "m_CloseButton";
            this.m_CloseButton.Size = new System.Drawing.Size(75, 24);
            this.m_CloseButton.TabIndex = 0;
            this.m_CloseButton.ButtonStyle = ZalriLio.Honeycomb.Winforms.HoneycombButtonStyle.Borderless;
            this.m_CloseButton.Click += new System.EventHandler(this.m_CloseButton_Click);
            // 
            // ColumnSelectorCustomEditor
            // 
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.panel1);
            this.Name = "ColumnSelectorCustomEditor";
            this.Size = new System.Drawing.Size(580, 320);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_GridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
