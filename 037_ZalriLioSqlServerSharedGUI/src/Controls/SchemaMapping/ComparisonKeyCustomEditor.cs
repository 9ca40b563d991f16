/*
 * Lets the user choose how rows of two data sources are matched for one table mapping: by an index
 * that exists on both sides, or by a custom set of columns ticked in a grid. Populate fills the
 * drop-down and binds the grid to a CustomKeyDataAdapter. While it runs, the m_Populating flag
 * stops the selection handler from writing back to the mapping. Choosing an entry updates the
 * table mapping, sets m_DrawingState and refreshes the grid. The cell painter and the mouse and
 * Space key handlers read that state to decide whether the Include column shows read-only key
 * icons or toggleable ticks, and mapping changes are reported through the controller's
 * MappingChanged.
 */
using System;
using System.Collections;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;
using ZalriLio.SqlServer.SharedGUI.Model.Data.Mapping;
using ZalriLio.SqlServer.SharedGUI.Utils;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraEditors;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SchemaMapping
{
	public class ComparisonKeyCustomEditor : UserControl
	{
		/// <summary>
		/// Added as the first drop-down entry only when the mapping has neither an index nor a
		/// custom key; selecting it clears the mapping, just as CUSTOM_STRING does.
		/// </summary>
		private readonly string CHOOSE_STRING = "Please set a custom comparison key";

		private readonly string CUSTOM_STRING = "Custom";

		private IProjectConfigurationController m_Controller;

		/// <summary>
		/// Decides how the Include column is painted and whether clicks toggle it: PredefinedKey
		/// shows key icons only, while CustomKey lets valid rows be ticked.
		/// </summary>
		private IncludeColDrawState m_DrawingState;

		/// <summary>
		/// True only while Populate runs, so the SelectedValueChanged raised by refilling the
		/// drop-down and setting its text does not clear or replace the mapping.
		/// </summary>
		private bool m_Populating;

		private ITableMapping m_TableMapping;

		private System.ComponentModel.IContainer components;

		private PanelControl panelControl1;

		private PanelControl panelControl2;

		private DevExpress.XtraGrid.GridControl gridControl1;

		private SafeGridView gridView1;

		private SafeGridView m_ColumnGridView;

		private GridColumn m_LTypeCol;

		private GridColumn m_LColName;

		private GridColumn m_Include;

		private GridColumn m_RColName;

		private GridColumn m_RTypeCol;

		private Honeycomb.Winforms.HoneycombFlatDropDownList m_ComparisonKey;

		private Panel panel1;

		private Honeycomb.Winforms.HoneycombButton m_CloseButton;

		private Label label1;

		private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;

		private ImageList imageList1;

		private Label m_lblDescription;

		private PictureBox m_backupWarning;

		private ToolTip toolTip1;

		/// <summary>
		/// Raised only through RaiseValueChanged, not by any handler in this control.
		/// </summary>
		internal event EventHandler ValueChanged;

		/// <summary>
		/// Raised when the Close button is clicked; the host decides what closing means.
		/// </summary>
		internal event EventHandler CloseRequested;

		public ComparisonKeyCustomEditor()
		{
			InitializeComponent();
			m_lblDescription.Text = "Select the comparison key. Comparison keys enable row matching between the two data sources.";
			label1.Text = ProjectConfiguration.ColumnSelectionEditor_ComparisonKeyHeaderLabel;
			m_LTypeCol.Caption = ProjectConfiguration.ComparisonKeyCustomEditor_LTypeColumn_Caption;
			m_Include.Caption = ProjectConfiguration.ComparisonKeyCustomEditor_IncludeColumn_Caption;
			m_RTypeCol.Caption = ProjectConfiguration.ComparisonKeyCustomEditor_RTypeColumn_Caption;
			m_CloseButton.Text = ProjectConfiguration.ComparisonKeyCustomEditor_CloseButton_Caption;
			m_lblDescription.Text = ProjectConfiguration.ColumnSelectionEditor_ComparisonKeyLabel;
			// Runs after InitializeComponent so the designer settings do not override the shared
			// grid colours.
			UIColors.ReskinDevexpressGrid(m_ColumnGridView, false);
		}

		/// <summary>
		/// Must run before the user interacts, because every handler dereferences the controller
		/// and mapping stored here. Only index mappings present on both sides are offered, followed
		/// by the custom entry. For example, indexes PK (both sides) and IX_A (left only) give the
		/// list [PK, Custom].
		/// </summary>
		internal void Populate(ITableMapping tm, IProjectConfigurationController controller)
		{
			m_Controller = controller;
			m_Populating = true;
			m_TableMapping = tm;
			gridControl1.DataSource = new CustomKeyDataAdapter(this, m_TableMapping);
			ArrayList arrayList = new ArrayList();
			foreach (IIndexMapping indexMapping in m_TableMapping.IndexMappings)
			{
				if (indexMapping.LExists && indexMapping.RExists)
				{
					arrayList.Add(new ListItem<IIndexMapping>(indexMapping, (IIndexMapping i) => i.Name));
				}
			}
			bool flag = false;
			arrayList.Add(CUSTOM_STRING);
			toolTip1.SetToolTip(m_backupWarning, "Custom comparison keys cannot be set when comparing to a backup");
			m_backupWarning.Visible = flag;
			m_ComparisonKey.Items.Clear();
			m_ComparisonKey.Items.AddRange(arrayList.ToArray());
			// Picks the initial entry. An assigned index shows its name. Otherwise an existing
			// custom mapping shows Custom, and a table with no mapping gets the prompt inserted at
			// the top and shown.
			if (m_TableMapping.IndexMapping != null)
			{
				m_ComparisonKey.Text = m_TableMapping.IndexMapping.Name;
				m_DrawingState = IncludeColDrawState.PredefinedKey;
			}
			else if (!flag)
			{
				if (m_TableMapping.HasMapping)
				{
					m_ComparisonKey.Text = CUSTOM_STRING;
					m_DrawingState = IncludeColDrawState.CustomKey;
				}
				else
				{
					m_ComparisonKey.Items.Insert(0, CHOOSE_STRING);
					m_ComparisonKey.Text = CHOOSE_STRING;
					m_DrawingState = IncludeColDrawState.CustomKey;
				}
			}
			m_ColumnGridView.ClearSelection();
			// int.MinValue is a handle that no data row has, so after population no row is
			// focused.
			m_ColumnGridView.FocusedRowHandle = -2147483648;
			m_Populating = false;
		}

		internal void RaiseValueChanged()
		{
			OnValueChanged();
		}

		/// <summary>
		/// Hides the header's filter button during one draw and puts it back afterwards. With
		/// restore false, it saves the button's bounds into filterBounds and sets them to empty.
		/// With restore true, it writes the saved bounds back, which is why callers pair the two
		/// calls in try/finally.
		/// </summary>
		private static void UpdateInnerElements(ColumnHeaderCustomDrawEventArgs e, bool restore, ref Rectangle filterBounds, ref ObjectInfoArgs filterInfo)
		{
			foreach (DrawElementInfo innerElement in ((HeaderObjectInfoArgs)e.Info).InnerElements)
			{
				if (innerElement.ElementPainter is DevExpress.XtraEditors.Drawing.GridFilterButtonPainter)
				{
					if (restore)
					{
						((GraphicsInfoArgs)innerElement.ElementInfo).Bounds = filterBounds;
					}
					else
					{
						filterInfo = innerElement.ElementInfo;
						filterBounds = ((GraphicsInfoArgs)innerElement.ElementInfo).Bounds;
						((GraphicsInfoArgs)innerElement.ElementInfo).Bounds = Rectangle.Empty;
					}
				}
			}
		}

		private void OnValueChanged()
		{
			if (this.ValueChanged != null)
			{
				this.ValueChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// Only the Include column is custom painted. With a predefined key, comparison-key rows
		/// that have a left field get an orange key icon centred in the cell, and every other row
		/// is blanked. With a custom key, only rows not valid for matching or not Valid are
		/// blanked, so the checkbox stays visible for the rest.
		/// </summary>
		private void gridView2_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
		{
            if (e.Column == m_Include)
            {
                CustomKeyRowDataAdapter customKeyRowDataAdapter = (CustomKeyRowDataAdapter)m_ColumnGridView.GetRow(e.RowHandle);
                IncludeColDrawState drawingState = m_DrawingState;
                if (drawingState == IncludeColDrawState.PredefinedKey)
                {
                    if (customKeyRowDataAdapter.FieldMapping.LField != null && customKeyRowDataAdapter.FieldMapping.ComparisonKey)
                    {
                        Image image = HoneycombImageCache.GetImage(HoneycombImage.key_16x16, Hue.Orange);
                        Rectangle dest = GridUtil.CenterInRect(e.Bounds, image.Size);
                        e.Graphics.DrawImage(image, dest);
                        e.Handled = true;
                    }
                    else
                    {
                        // Filling the background and setting Handled replaces the default checkbox
                        // with an empty cell.
                        using (Brush brush = new SolidBrush(e.Appearance.BackColor))
                        {
                            e.Graphics.FillRectangle(brush, e.Bounds);
                        }
                        e.Handled = true;
                    }
                }
                else if (drawingState == IncludeColDrawState.CustomKey && (!customKeyRowDataAdapter.FieldMapping.ValidForMatching || customKeyRowDataAdapter.FieldMapping.Status != MappingValidityStatus.Valid))
                {
                    using (Brush brush2 = new SolidBrush(e.Appearance.BackColor))
                    {
                        e.Graphics.FillRectangle(brush2, e.Bounds);
                    }
                    e.Handled = true;
                }
            }
        }

		/// <summary>
		/// Index entries are ListItem objects, so the string cast yields null for them and routes
		/// them to the index branch. The prompt and Custom entries both clear the mapping, and any
		/// other item throws.
		/// </summary>
		private void m_CompairsonKey_SelectedValueChanged(object sender, EventArgs e)
		{
			if (m_Populating)
			{
				return;
			}
			string text = m_ComparisonKey.SelectedItem as string;
			if (string.IsNullOrEmpty(text))
			{
				ListItem<IIndexMapping> listItem = m_ComparisonKey.SelectedItem as ListItem<IIndexMapping>;
				if (listItem == null)
				{
					throw new ArgumentException("Comparison Key");
				}
				m_TableMapping.UseIndexForMapping(listItem.Item);
				// Any valid field that is not yet included takes its ComparisonKey flag. For
				// example, Id with Include false and ComparisonKey true becomes included, while
				// Name with ComparisonKey false stays excluded.
				foreach (IFieldMapping fieldMappings in m_TableMapping.FieldMappingsList)
				{
					if (fieldMappings.Status == MappingValidityStatus.Valid && !fieldMappings.Include)
					{
						fieldMappings.Include = fieldMappings.ComparisonKey;
					}
				}
				FireProjectConfigurationChanged();
				m_DrawingState = IncludeColDrawState.PredefinedKey;
			}
			else if (text == CUSTOM_STRING || text == CHOOSE_STRING)
			{
				m_TableMapping.ClearMapping();
				FireProjectConfigurationChanged();
				m_DrawingState = IncludeColDrawState.CustomKey;
			}
			else
			{
				throw new ArgumentException("Comparison Key");
			}
			// Refreshing makes CustomDrawCell repaint the rows under the new drawing state.
			m_ColumnGridView.RefreshData();
		}

		private void FireProjectConfigurationChanged()
		{
			m_Controller.MappingChanged();
		}

		/// <summary>
		/// Toggles Include on a left or right click, but only in custom-key mode, in the Include
		/// column, and for a row valid for matching. Clicking an unselected row flips just that
		/// row, from 1 to 0 or from 0 to 1. Clicking inside the current selection flips every
		/// selected row together, and Handled keeps the grid from changing the selection.
		/// </summary>
		private void gridView2_MouseDown(object sender, MouseEventArgs e)
		{
			DXMouseEventArgs mouseArgs = DXMouseEventArgs.GetMouseArgs(e);
			if (mouseArgs.Button != MouseButtons.Left && mouseArgs.Button != MouseButtons.Right)
			{
				return;
			}
			GridHitInfo gridHitInfo = m_ColumnGridView.CalcHitInfo(mouseArgs.X, mouseArgs.Y);
			if (!gridHitInfo.InRowCell)
			{
				return;
			}
			CustomKeyRowDataAdapter customKeyRowDataAdapter = (CustomKeyRowDataAdapter)m_ColumnGridView.GetRow(gridHitInfo.RowHandle);
			if (m_DrawingState == IncludeColDrawState.CustomKey && customKeyRowDataAdapter.FieldMapping.ValidForMatching && gridHitInfo.Column == m_Include)
			{
				// Checks whether the clicked row is part of the current multi-selection.
				int[] selectedRows = m_ColumnGridView.GetSelectedRows();
				bool flag = false;
				int[] array = selectedRows;
				foreach (int num in array)
				{
					if (num == gridHitInfo.RowHandle)
					{
						flag = true;
					}
				}
				if (!flag)
				{
					int num2 = customKeyRowDataAdapter.Include;
					num2 = ((num2 != 0) ? 0 : 1);
					int include = num2;
					HandleRowSelectionChanged(gridHitInfo.RowHandle, include);
					FireProjectConfigurationChanged();
				}
				else
				{
					HandleMultipleRowsSelectionChanged(gridHitInfo.RowHandle);
					mouseArgs.Handled = true;
				}
				FireProjectConfigurationChanged();
			}
		}

		private void m_CloseButton_Click(object sender, EventArgs e)
		{
			if (this.CloseRequested != null)
			{
				this.CloseRequested(this, new EventArgs());
			}
		}

		/// <summary>
		/// Sets Include for all selected rows that are valid for matching to one shared value: the
		/// opposite of a reference row's value. The reference is the clicked row; for keyboard
		/// calls with a negative handle, it is the focused row if that row is selected, else the
		/// first selected row. Nothing changes when no row is selected or the reference is not an
		/// adapter row.
		/// </summary>
		private void HandleMultipleRowsSelectionChanged(int rowHandle)
		{
			if (m_ColumnGridView.SelectedRowsCount <= 0)
			{
				return;
			}
			int[] selectedRows = m_ColumnGridView.GetSelectedRows();
			int num;
			if (rowHandle >= 0)
			{
				if (!(m_ColumnGridView.GetRow(rowHandle) is CustomKeyRowDataAdapter customKeyRowDataAdapter))
				{
					return;
				}
				num = customKeyRowDataAdapter.Include;
			}
			else
			{
				int num2 = m_ColumnGridView.FocusedRowHandle;
				if (!m_ColumnGridView.IsRowSelected(num2))
				{
					num2 = selectedRows[0];
				}
				if (!(m_ColumnGridView.GetRow(num2) is CustomKeyRowDataAdapter customKeyRowDataAdapter2))
				{
					return;
				}
				num = customKeyRowDataAdapter2.Include;
			}
			// Any positive value counts as ticked, so a reference of 1 sets all selected rows to 0
			// and a reference of 0 sets them to 1.
			num = ((num > 0) ? 0 : 1);
			int[] array = selectedRows;
			foreach (int num3 in array)
			{
				if (((CustomKeyRowDataAdapter)m_ColumnGridView.GetRow(num3)).FieldMapping.ValidForMatching)
				{
					HandleRowSelectionChanged(num3, num);
				}
			}
			FireProjectConfigurationChanged();
		}

		/// <summary>
		/// The value is written through the grid cell, so it reaches the adapter row behind that
		/// handle. Handles with no adapter row are ignored.
		/// </summary>
		private void HandleRowSelectionChanged(int row, int include)
		{
			if (!(m_ColumnGridView.GetRow(row) is CustomKeyRowDataAdapter customKeyRowDataAdapter))
			{
				return;
			}
			customKeyRowDataAdapter.FieldMapping.Include = true;
			m_ColumnGridView.SetRowCellValue(row, m_Include, include);
		}

		private void gridControl1_KeyDown(object sender, KeyEventArgs e)
		{
			// Space toggles the selected rows in custom-key mode; passing -1 makes the focused or
			// first selected row the reference.
			if (e.KeyCode == Keys.Space && m_DrawingState == IncludeColDrawState.CustomKey)
			{
				HandleMultipleRowsSelectionChanged(-1);
				FireProjectConfigurationChanged();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Replaces the default captions of the left and right column-name headers with a
		/// data-source icon and a shared caption. Each header is first painted with an empty
		/// caption and the filter button hidden, then the icon and text are drawn on top; Handled
		/// suppresses the default painting. All headers are drawn in the normal state, whatever
		/// their hover or press state.
		/// </summary>
		private void gridView2_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
		{
			if (e.Painter == null)
			{
				return;
			}
			e.Info.State = ObjectState.Normal;
			if (e.Column == m_LColName)
			{
				if (m_Controller == null)
				{
					return;
				}
				if (e.Column == null)
				{
					return;
				}
				ObjectInfoArgs filterInfo = null;
				Rectangle filterBounds = Rectangle.Empty;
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
				Image leftDataSourceImage = m_Controller.GetLeftDataSourceImage(CurrentProjectService.DataSourceImageSize.Size16x16);
				// The icon sits 18 px in from the right edge, vertically centred. The text is
				// right-aligned within the width minus 20, so it ends before the icon. For bounds
				// X 100, Y 0, width 140, height 20, the icon is at (222, 2) and the text box is
				// 120 wide.
				Rectangle dest = new Rectangle(e.Bounds.Right - 18, e.Bounds.Y + (e.Bounds.Height - 16) / 2, 16, 16);
				e.Graphics.DrawImage(leftDataSourceImage, dest);
				StringFormat stringFormat = new StringFormat
				{
					LineAlignment = StringAlignment.Center,
					Alignment = StringAlignment.Far
				};
				e.Graphics.DrawString(ProjectConfiguration.ComparisonKeyCustomEditor_ColumnName, e.Appearance.GetFont(), e.Appearance.GetForeBrush(e.Cache), new RectangleF(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 20, e.Bounds.Height), stringFormat);
				stringFormat.Dispose();
				e.Handled = true;
			}
			else
			{
				if (e.Column != m_RColName)
				{
					return;
				}
				if (m_Controller == null)
				{
					return;
				}
				if (e.Column == null)
				{
					return;
				}
				ObjectInfoArgs filterInfo2 = null;
				Rectangle filterBounds2 = Rectangle.Empty;
				try
				{
					UpdateInnerElements(e, false, ref filterBounds2, ref filterInfo2);
					e.Info.Caption = "";
					e.Painter.DrawObject(e.Info);
				}
				finally
				{
					UpdateInnerElements(e, true, ref filterBounds2, ref filterInfo2);
				}
				Image rightDataSourceImage = m_Controller.GetRightDataSourceImage(CurrentProjectService.DataSourceImageSize.Size16x16);
				// Mirrors the left header: the icon sits 2 px in from the left edge, and the text
				// starts 20 px in, left-aligned.
				Rectangle dest2 = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + (e.Bounds.Height - 16) / 2, 16, 16);
				e.Graphics.DrawImage(rightDataSourceImage, dest2);
				StringFormat stringFormat2 = new StringFormat
				{
					LineAlignment = StringAlignment.Center,
					Alignment = StringAlignment.Near
				};
				e.Graphics.DrawString(ProjectConfiguration.ComparisonKeyCustomEditor_ColumnName, e.Appearance.GetFont(), e.Appearance.GetForeBrush(e.Cache), new RectangleF(e.Bounds.X + 20, e.Bounds.Y, e.Bounds.Width - 20, e.Bounds.Height), stringFormat2);
				stringFormat2.Dispose();
				e.Handled = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The designer container owns the image list and the tooltip, so disposing it releases
			// them.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The column view is not editable and allows multi-select, so Include values change only
		/// through the mouse and Space handlers. The check editor treats 1 as ticked, 0 as unticked
		/// and -1 as grayed.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			this.m_backupWarning = new System.Windows.Forms.PictureBox();
			this.m_ComparisonKey = new ZalriLio.Honeycomb.Winforms.HoneycombFlatDropDownList();
			this.label1 = new System.Windows.Forms.Label();
			this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
			this.gridControl1 = new DevExpress.XtraGrid.GridControl();
			this.m_ColumnGridView = new ZalriLio.SqlServer.SharedGUI.Controls.SchemaMapping.SafeGridView();
			this.m_LTypeCol = new DevExpress.XtraGrid.Columns.GridColumn();
			this.m_LColName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.m_Include = new DevExpress.XtraGrid.Columns.GridColumn();
			this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
			this.m_RColName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.m_RTypeCol = new DevExpress.XtraGrid.Columns.GridColumn();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.gridView1 = new ZalriLio.SqlServer.SharedGUI.Controls.SchemaMapping.SafeGridView();
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_CloseButton = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
			this.m_lblDescription = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_backupWarning)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
			this.panelControl2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_ColumnGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelControl1
			// 
			this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelControl1.Controls.Add(this.m_backupWarning);
			this.panelControl1.Controls.Add(this.m_ComparisonKey);
			this.panelControl1.Controls.Add(this.label1);
			this.panelControl1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelControl1.Location = new System.Drawing.Point(0, 17);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.Padding = new System.Windows.Forms.Padding(4);
			this.panelControl1.Size = new System.Drawing.Size(560, 29);
			this.panelControl1.TabIndex = 0;
			// 
			// m_backupWarning
			// 
			this.m_backupWarning.Location = new System.Drawing.Point(394, 7);
			this.m_backupWarning.Name = "m_backupWarning";
			this.m_backupWarning.Size = new System.Drawing.Size(16, 16);
			this.m_backupWarning.TabIndex = 2;
			this.m_backupWarning.TabStop = false;
			this.m_backupWarning.Visible = false;
			// 
			// m_ComparisonKey
			// 
			this.m_ComparisonKey.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_ComparisonKey.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_ComparisonKey.Location = new System.Drawing.Point(108, 4);
			this.m_ComparisonKey.Name = "m_ComparisonKey";
			this.m_ComparisonKey.Size = new System.Drawing.Size(280, 22);
			this.m_ComparisonKey.TabIndex = 0;
			this.m_ComparisonKey.SelectedValueChanged += new System.EventHandler(this.m_CompairsonKey_SelectedValueChanged);
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Left;
			this.label1.Location = new System.Drawing.Point(4, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(104, 21);
			this.label1.TabIndex = 1;
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panelControl2
			// 
			this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelControl2.Controls.Add(this.gridControl1);
			this.panelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelControl2.Location = new System.Drawing.Point(0, 46);
			this.panelControl2.Name = "panelControl2";
			this.panelControl2.Padding = new System.Windows.Forms.Padding(4, 0, 4, 4);
			this.panelControl2.Size = new System.Drawing.Size(560, 274);
			this.panelControl2.TabIndex = 1;
			// 
			// gridControl1
			// 
			this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridControl1.Location = new System.Drawing.Point(4, 0);
			this.gridControl1.MainView = this.m_ColumnGridView;
			this.gridControl1.Name = "gridControl1";
			this.gridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
			this.gridControl1.Size = new System.Drawing.Size(552, 270);
			this.gridControl1.TabIndex = 0;
			this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.m_ColumnGridView,
            this.gridView1});
			this.gridControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridControl1_KeyDown);
			// 
			// m_ColumnGridView
			// 
			this.m_ColumnGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.m_LTypeCol,
            this.m_LColName,
            this.m_Include,
            this.m_RColName,
            this.m_RTypeCol});
			this.m_ColumnGridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
			this.m_ColumnGridView.GridControl = this.gridControl1;
			this.m_ColumnGridView.Images = this.imageList1;
			this.m_ColumnGridView.Name = "m_ColumnGridView";
			this.m_ColumnGridView.OptionsBehavior.AutoPopulateColumns = false;
			this.m_ColumnGridView.OptionsBehavior.AutoSelectAllInEditor = false;
			this.m_ColumnGridView.OptionsBehavior.AutoUpdateTotalSummary = false;
			this.m_ColumnGridView.OptionsBehavior.Editable = false;
			this.m_ColumnGridView.OptionsBehavior.ImmediateUpdateRowPosition = false;
			this.m_ColumnGridView.OptionsCustomization.AllowColumnMoving = false;
			this.m_ColumnGridView.OptionsCustomization.AllowColumnResizing = false;
			this.m_ColumnGridView.OptionsCustomization.AllowFilter = false;
			this.m_ColumnGridView.OptionsCustomization.AllowGroup = false;
			this.m_ColumnGridView.OptionsCustomization.AllowSort = false;
			this.m_ColumnGridView.OptionsDetail.AllowZoomDetail = false;
			this.m_ColumnGridView.OptionsDetail.EnableMasterViewMode = false;
			this.m_ColumnGridView.OptionsDetail.ShowDetailTabs = false;
			this.m_ColumnGridView.OptionsDetail.SmartDetailExpand = false;
			this.m_ColumnGridView.OptionsFilter.AllowColumnMRUFilterList = false;
			this.m_ColumnGridView.OptionsFilter.AllowMRUFilterList = false;
			this.m_ColumnGridView.OptionsMenu.EnableColumnMenu = false;
			this.m_ColumnGridView.OptionsMenu.EnableFooterMenu = false;
			this.m_ColumnGridView.OptionsMenu.EnableGroupPanelMenu = false;
			this.m_ColumnGridView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.m_ColumnGridView.OptionsSelection.MultiSelect = true;
			this.m_ColumnGridView.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowForFocusedRow;
			this.m_ColumnGridView.OptionsView.ShowDetailButtons = false;
			this.m_ColumnGridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
			this.m_ColumnGridView.OptionsView.ShowGroupPanel = false;
			this.m_ColumnGridView.OptionsView.ShowIndicator = false;
			this.m_ColumnGridView.CustomDrawColumnHeader += new DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventHandler(this.gridView2_CustomDrawColumnHeader);
			this.m_ColumnGridView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridView2_CustomDrawCell);
			this.m_ColumnGridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridView2_MouseDown);
			// 
			// m_LTypeCol
			// 
			this.m_LTypeCol.AppearanceCell.Options.UseTextOptions = true;
			this.m_LTypeCol.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.m_LTypeCol.AppearanceHeader.Options.UseTextOptions = true;
			this.m_LTypeCol.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.m_LTypeCol.FieldName = "LTypeCol";
			this.m_LTypeCol.Name = "m_LTypeCol";
			this.m_LTypeCol.UnboundType = DevExpress.Data.UnboundColumnType.String;
			this.m_LTypeCol.Visible = true;
			this.m_LTypeCol.VisibleIndex = 0;
			this.m_LTypeCol.Width = 100;
			// 
			// m_LColName
			// 
			this.m_LColName.AppearanceCell.Options.UseTextOptions = true;
			this.m_LColName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.m_LColName.AppearanceHeader.Options.UseTextOptions = true;
			this.m_LColName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.m_LColName.FieldName = "LColName";
			this.m_LColName.Name = "m_LColName";
			this.m_LColName.OptionsColumn.AllowEdit = false;
			this.m_LColName.OptionsColumn.AllowFocus = false;
			this.m_LColName.UnboundType = DevExpress.Data.UnboundColumnType.String;
			this.m_LColName.Visible = true;
			this.m_LColName.VisibleIndex = 1;
			this.m_LColName.Width = 140;
			// 
			// m_Include
			// 
			this.m_Include.AppearanceCell.Options.UseTextOptions = true;
			this.m_Include.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.m_Include.AppearanceHeader.Options.UseTextOptions = true;
			this.m_Include.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.m_Include.ColumnEdit = this.repositoryItemCheckEdit1;
			this.m_Include.FieldName = "Include";
			this.m_Include.Name = "m_Include";
			this.m_Include.OptionsColumn.AllowFocus = false;
			this.m_Include.OptionsColumn.FixedWidth = true;
			this.m_Include.UnboundType = DevExpress.Data.UnboundColumnType.Integer;
			this.m_Include.Visible = true;
			this.m_Include.VisibleIndex = 2;
			this.m_Include.Width = 50;
			// 
			// repositoryItemCheckEdit1
			// 
			this.repositoryItemCheckEdit1.AutoHeight = false;
			this.repositoryItemCheckEdit1.Caption = "Check";
			this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
			this.repositoryItemCheckEdit1.ValueChecked = 1;
			this.repositoryItemCheckEdit1.ValueGrayed = -1;
			this.repositoryItemCheckEdit1.ValueUnchecked = 0;
			// 
			// m_RColName
			// 
			this.m_RColName.FieldName = "RColName";
			this.m_RColName.Name = "m_RColName";
			this.m_RColName.OptionsColumn.AllowEdit = false;
			this.m_RColName.OptionsColumn.AllowFocus = false;
			this.m_RColName.UnboundType = DevExpress.Data.UnboundColumnType.String;
			this.m_RColName.Visible = true;
			this.m_RColName.VisibleIndex = 3;
			this.m_RColName.Width = 140;
			// 
			// m_RTypeCol
			// 
			this.m_RTypeCol.FieldName = "RTypeCol";
			this.m_RTypeCol.Name = "m_RTypeCol";
			this.m_RTypeCol.OptionsColumn.AllowFocus = false;
			this.m_RTypeCol.UnboundType = DevExpress.Data.UnboundColumnType.String;
			this.m_RTypeCol.Visible = true;
			this.m_RTypeCol.VisibleIndex = 4;
			this.m_RTypeCol.Width = 100;
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// gridView1
			// 
			this.gridView1.GridControl = this.gridControl1;
			this.gridView1.Name = "gridView1";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.m_CloseButton);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 320);
			this.panel1.Name = "panel1";
			this.panel1.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
			this.panel1.Size = new System.Drawing.Size(560, 24);
			this.panel1.TabIndex = 2;
			// 
			// m_CloseButton
			// 
			this.m_CloseButton.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_CloseButton.Location = new System.Drawing.Point(479, 0);
			this.m_CloseButton.Name = "m_CloseButton";
			this.m_CloseButton.Size = new System.Drawing.Size(75, 24);
			this.m_CloseButton.TabIndex = 0;
			this.m_CloseButton.UseVisualStyleBackColor = true;
			this.m_CloseButton.Click += new System.EventHandler(this.m_CloseButton_Click);
			// 
			// m_lblDescription
			// 
			this.m_lblDescription.AutoSize = true;
			this.m_lblDescription.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_lblDescription.Location = new System.Drawing.Point(0, 0);
			this.m_lblDescription.Name = "m_lblDescription";
			this.m_lblDescription.Padding = new System.Windows.Forms.Padding(4, 0, 0, 4);
			this.m_lblDescription.Size = new System.Drawing.Size(4, 17);
			this.m_lblDescription.TabIndex = 4;
			// 
			// toolTip1
			// 
			this.toolTip1.AutoPopDelay = 20000;
			this.toolTip1.InitialDelay = 500;
			this.toolTip1.ReshowDelay = 100;
			// 
			// ComparisonKeyCustomEditor
			// 
			this.Controls.Add(this.panelControl2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panelControl1);
			this.Controls.Add(this.m_lblDescription);
			this.Name = "ComparisonKeyCustomEditor";
			this.Size = new System.Drawing.Size(560, 344);
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_backupWarning)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
			this.panelControl2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_ColumnGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
