/*
 * Shows a set of options in a grid with a check-box column bound to Selected and a Title column.
 * Rows are grouped on two levels, MainType then SubType, and groups can't be collapsed. LoadItems
 * wraps and sorts the options and binds them. Focusing a data row copies that option's title and
 * description into the bottom help panel. The group rows are drawn by hand so that only their bold
 * text shows.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DependencyTracker.Core
{
	internal class ProjectOptionsPage : UserOptionsPage
	{
		public ProjectOptionsPage()
		{
			this.InitializeComponent();
			// Handlers are attached after InitializeComponent because gridView1 exists only from
			// then on.
			this.gridView1.CustomDrawGroupRow += this.gridView1_CustomDrawGroupRow;
			this.gridView1.FocusedRowChanged += this.gridView1_FocusedRowChanged;
            this.gridView1.GroupRowCollapsing += this.gridView1_GroupRowCollapsing;
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
            }
            base.Dispose(disposing);
        }

		internal void LoadItems(IOptionCollection options)
		{
			// Each option is wrapped and the list sorted before binding. FocusedRowChanged indexes
			// back into this same list, so DataSource has to stay this ArrayList.
			ArrayList arrayList = new ArrayList();
			foreach (IOption option in options)
			{
				arrayList.Add(new OptionDescriptor(option));
			}
			arrayList.Sort(new OptionDescriptorComparer());
			this.gridControl1.DataSource = arrayList;
			// AutoExpandAllGroups is also set, but expanding here opens the groups of the newly
			// bound data at once.
			this.gridView1.ExpandAllGroups();
		}

		private void gridView1_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
		{
			GridView gridView = sender as GridView;
			GridGroupRowInfo gridGroupRowInfo = e.Info as GridGroupRowInfo;
			string groupRowDisplayText = gridView.GetGroupRowDisplayText(e.RowHandle);
			Rectangle bounds = e.Bounds;
			// Text starts at the expand button's X position, taking the button's place since
			// collapsing is blocked, and Handled stops the grid's default drawing.
			bounds.X = gridGroupRowInfo.ButtonBounds.X;
			Brush brush = Brushes.Black;
			e.Appearance.DrawString(e.Cache, groupRowDisplayText, bounds, brush);
			e.Handled = true;
		}

		private void gridView1_GroupRowCollapsing(object sender, RowAllowEventArgs e)
		{
			// Refusing every collapse keeps all groups permanently open, which matches the hidden
			// expand buttons.
			e.Allow = false;
		}

		private void gridView1_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			int dataSourceRowIndex = this.gridView1.GetDataSourceRowIndex(e.FocusedRowHandle);
			// Group rows have no data source row and come back negative, so focusing a group
			// header leaves the help text as it was.
			if (dataSourceRowIndex < 0)
			{
				return;
			}
			OptionDescriptor @class = (OptionDescriptor)((IList)this.gridView1.DataSource)[dataSourceRowIndex];
			this.m_descLabel.Text = @class.Description;
			this.m_lblHelpTitle.Text = @class.Title;
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ResourceManager resources = new ResourceManager(typeof(ProjectOptionsPage));
			GridColumn gridColumn = this.Title = new GridColumn();
			GridColumn gridColumn2 = this.groupingCol2 = new GridColumn();
			RepositoryItemCheckEdit repositoryItemCheckEdit = this.repositoryItemCheckEdit1 = new RepositoryItemCheckEdit();
			ImageList imageList = this.imageList1 = new ImageList(this.components);
			GridColumn gridColumn3 = this.Checked = new GridColumn();
			GridControl gridControl = this.gridControl1 = new GridControl();
			GridView gridView = this.gridView1 = new GridView();
			GridColumn gridColumn4 = this.groupingCol1 = new GridColumn();
			this.panelControl4 = new DevExpress.XtraEditors.PanelControl();
			this.m_lblHelpTitle = new System.Windows.Forms.Label();
			this.m_descLabel = new System.Windows.Forms.Label();
			this.repositoryItemCheckEdit1.BeginInit();
			this.gridControl1.BeginInit();
			this.gridView1.BeginInit();
			this.panelControl4.BeginInit();
			this.panelControl4.SuspendLayout();
			base.SuspendLayout();
			gridColumn.Caption = "Title";
			gridColumn.FieldName = "Title";
			gridColumn.Name = "Title";
			gridColumn.OptionsColumn.AllowEdit = false;
			gridColumn.OptionsColumn.AllowFocus = false;
			gridColumn.UnboundType = DevExpress.Data.UnboundColumnType.String;
			gridColumn.Visible = true;
			gridColumn.VisibleIndex = 1;
			gridColumn.Width = 350;
			gridColumn2.Caption = "groupingCol2";
			gridColumn2.FieldName = "SubType";
			gridColumn2.Name = "groupingCol2";
			gridColumn2.UnboundType = DevExpress.Data.UnboundColumnType.String;
			repositoryItemCheckEdit.AutoHeight = false;
			repositoryItemCheckEdit.DisplayFormat.FormatString = "{0}";
			repositoryItemCheckEdit.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
			repositoryItemCheckEdit.Name = "repositoryItemCheckEdit1";
			imageList.ColorDepth = ColorDepth.Depth32Bit;
			imageList.ImageSize = new Size(32, 32);
			imageList.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
			imageList.TransparentColor = Color.Transparent;
			gridColumn3.Caption = "Check Edit Col";
			gridColumn3.ColumnEdit = this.repositoryItemCheckEdit1;
			gridColumn3.FieldName = "Selected";
			gridColumn3.Name = "Checked";
			gridColumn3.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
			gridColumn3.Visible = true;
			gridColumn3.VisibleIndex = 0;
			gridColumn3.Width = 54;
			gridControl.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			gridControl.EmbeddedNavigator.Name = "";
			gridControl.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			gridControl.Location = new Point(0, 32);
			gridControl.MainView = gridView;
			gridControl.Name = "gridControl1";
			gridControl.RepositoryItems.AddRange(new RepositoryItem[]
			{
				repositoryItemCheckEdit
			});
			gridControl.Size = new Size(504, 366);
			gridControl.TabIndex = 3;
			gridControl.ViewCollection.AddRange(new BaseView[]
			{
				gridView
			});
			gridView.Appearance.GroupPanel.BackColor = Color.Transparent;
			gridView.Appearance.GroupPanel.Options.UseBackColor = true;
			gridView.Appearance.GroupRow.BackColor = Color.Transparent;
			gridView.Appearance.GroupRow.Font = new Font("Tahoma", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
			gridView.Appearance.GroupRow.Options.UseBackColor = true;
			gridView.Appearance.GroupRow.Options.UseFont = true;
			gridView.Columns.AddRange(new GridColumn[]
			{
				gridColumn4,
				this.groupingCol2,
				gridColumn3,
				gridColumn
			});
			gridView.GridControl = this.gridControl1;
			gridView.GroupCount = 2;
			gridView.GroupFormat = "{1}";
			gridView.Name = "gridView1";
			gridView.OptionsBehavior.AutoExpandAllGroups = true;
			gridView.OptionsCustomization.AllowGroup = false;
			gridView.OptionsCustomization.AllowSort = false;
			gridView.OptionsMenu.EnableColumnMenu = false;
			gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
			gridView.OptionsSelection.EnableAppearanceFocusedRow = false;
			gridView.OptionsView.ColumnAutoWidth = false;
			gridView.OptionsView.ShowColumnHeaders = false;
			gridView.OptionsView.ShowGroupPanel = false;
			gridView.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
			gridView.OptionsView.ShowIndicator = false;
			gridView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
			gridView.RowHeight = 20;
			gridView.SortInfo.AddRange(new GridColumnSortInfo[]
			{
				new GridColumnSortInfo(this.groupingCol1, DevExpress.Data.ColumnSortOrder.Ascending),
				new GridColumnSortInfo(this.groupingCol2, DevExpress.Data.ColumnSortOrder.Ascending)
			});
			gridColumn4.Caption = "gridColumn1";
			gridColumn4.FieldName = "MainType";
			gridColumn4.Name = "groupingCol1";
			gridColumn4.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
			gridColumn4.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			gridColumn4.UnboundType = DevExpress.Data.UnboundColumnType.String;
			this.panelControl4.Controls.Add(this.m_lblHelpTitle);
			this.panelControl4.Controls.Add(this.m_descLabel);
			this.panelControl4.Dock = DockStyle.Bottom;
			this.panelControl4.DockPadding.All = 2;
			this.panelControl4.Location = new Point(0, 400);
			this.panelControl4.Name = "panelControl4";
			this.panelControl4.Size = new Size(504, 72);
			this.panelControl4.TabIndex = 2;
			this.panelControl4.Text = "panelControl4";
			this.m_lblHelpTitle.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.m_lblHelpTitle.Font = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.m_lblHelpTitle.Location = new Point(6, 6);
			this.m_lblHelpTitle.Name = "m_lblHelpTitle";
			this.m_lblHelpTitle.Size = new Size(492, 18);
			this.m_lblHelpTitle.TabIndex = 1;
			this.m_descLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.m_descLabel.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.m_descLabel.Location = new Point(6, 32);
			this.m_descLabel.Name = "m_descLabel";
			this.m_descLabel.Size = new Size(490, 32);
			this.m_descLabel.TabIndex = 0;
			this.BackColor = SystemColors.Control;
			base.Controls.Add(this.gridControl1);
			base.Controls.Add(this.panelControl4);
			this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Name = "ProjectOptionsPage";
			base.Size = new Size(504, 472);
			base.Controls.SetChildIndex(this.panelControl4, 0);
			base.Controls.SetChildIndex(this.gridControl1, 0);
			this.repositoryItemCheckEdit1.EndInit();
			this.gridControl1.EndInit();
			this.gridView1.EndInit();
			this.panelControl4.EndInit();
			this.panelControl4.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		private IContainer components;

		private GridControl gridControl1;

		private GridView gridView1;

		/// <summary>
		/// Grouping and ascending sort key for MainType, the outer level; groupingCol2 does the
		/// same for SubType.
		/// </summary>
		private GridColumn groupingCol1;

		private GridColumn groupingCol2;

		private ImageList imageList1;

		private Label m_descLabel;

		private Label m_lblHelpTitle;

		private DevExpress.XtraEditors.PanelControl panelControl4;

		private RepositoryItemCheckEdit repositoryItemCheckEdit1;

		private GridColumn Checked;

		private GridColumn Title;
	}
}
