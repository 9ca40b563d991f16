/*
 * Shows a performance profiling result as a WinForms panel with four parts: a label/value summary
 * grid, the ten methods with the most own time, the ten with the most time including children, and
 * the ten most expensive source lines. LoadResults fills all four parts from a result that must be
 * a PerformanceResults. It also stores the top line, or failing that the top method, in nextPath
 * for ShowFirstEntry to raise later through MethodSelected. Clicks on the highlighted cells raise
 * the same event, and mouse moves over those cells switch to a hand cursor. The constructor binds
 * columns by field name, and ProfilerUtilities.ShowTicks picks either tick or second fields.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Columns;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Performance;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;


namespace ZalriLio.Profiler.UI
{
	public sealed class PerfSummaryControl : System.Windows.Forms.UserControl, ISummaryControl, IPanelControl
	{

		private System.Windows.Forms.Label m_ResultsSummaryTitle;
		private System.Windows.Forms.Panel panel1;
		private DevExpress.XtraGrid.GridControl m_SummaryGridControl;
		private DevExpress.XtraGrid.Views.Grid.GridView m_SummaryGridView;
		private System.Windows.Forms.Label OneLineSummary;
		private System.Windows.Forms.Label slowestLinesTitle;

		private DevExpress.XtraGrid.GridControl slowestLinesGrid;
		private DevExpress.XtraGrid.Views.Grid.GridView slowestLinesGridView;


		private System.Windows.Forms.Label m_SlowestMethodsTitle;
		private DevExpress.XtraGrid.GridControl m_SlowestMethodsGrid;
		private DevExpress.XtraGrid.Views.Grid.GridView m_SlowestMethodsGridView;
		private System.Windows.Forms.Label m_SlowestMethodsWithChildrenTitle;
		private DevExpress.XtraGrid.GridControl m_SlowestMethodsWithChildrenGrid;
		private DevExpress.XtraGrid.Views.Grid.GridView m_SlowestMethodsWithChildrenGridView;
		private System.Windows.Forms.Panel warningPanel;
		private System.Windows.Forms.PictureBox slowestLinesImage;
		private System.Windows.Forms.Label warningLabel;
		private System.Windows.Forms.Label slowestLinesNotPresentLabel;
		/// <summary>
		/// Entry raised by ShowFirstEntry; it stays null until a LoadResults call gets past the "no
		/// methods" early return.
		/// </summary>
		private KeyedLineEventArgs nextPath;
		/// <summary>
		/// Owned by this control and disposed in Dispose; every header painted by
		/// OnCustomDrawColumnHeader uses it.
		/// </summary>
		private readonly Font m_UnderlineHeaderFont = new Font(AppearanceObject.DefaultFont, FontStyle.Underline);



		
		/// <summary>
		/// Raised with this control as sender and a KeyedLineEventArgs carrying a method key and,
		/// for line clicks, a line number.
		/// </summary>
		public event EventHandler MethodSelected;


		/// <summary>
		/// Row counts for the method and line grids, each capped at 10 by LoadResults; they also
		/// size the grid heights.
		/// </summary>
		int m_NumToShow = 10;
		int m_NumToShowLines = 10;

		
		/// <summary>
		/// InitializeComponent must run first, because SetUpDataAwareControls adds columns to the
		/// views it creates.
		/// </summary>
		public PerfSummaryControl()
		{
			InitializeComponent();
			SetUpDataAwareControls();
		}

		/// <summary>
		/// Only unbinds the four grids; shown or hidden grids, labels, the warning panel and
		/// nextPath are left as they are.
		/// </summary>
		public void Reset()
		{
			m_SummaryGridControl.DataSource = null;
			slowestLinesGrid.DataSource = null;
			m_SlowestMethodsGrid.DataSource = null;
			m_SlowestMethodsWithChildrenGrid.DataSource = null;
		}

		/// <summary>
		/// Each grid is guarded by a null check, has the handlers from InitializeComponent removed,
		/// is taken out of Controls, and has its main view disposed before the grid itself. The
		/// field is then nulled.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (slowestLinesGrid != null)
				{
					slowestLinesGrid.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.OnLineGridMouseMove);
					slowestLinesGrid.MouseLeave -= new System.EventHandler(this.LeaveGridArea);
					slowestLinesGridView.CustomDrawColumnHeader -= new DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventHandler(this.OnCustomDrawColumnHeader);
					slowestLinesGridView.RowCellStyle -= new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.OnSlowestLinesRowCellStyle);
					slowestLinesGridView.DragObjectStart -= new DevExpress.XtraGrid.Views.Base.DragObjectStartEventHandler(this.OnDragObjectStart);
					slowestLinesGridView.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.OnSlowestLineMouseDown);
					this.Controls.Remove(slowestLinesGrid);
					slowestLinesGrid.MainView.Dispose();
					slowestLinesGrid.Dispose();
					slowestLinesGrid = null;
					slowestLinesGridView = null;
				}
				if (m_SlowestMethodsGrid != null)
				{
					m_SlowestMethodsGrid.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.OnMethodsGridMouseMove);
					m_SlowestMethodsGrid.MouseLeave -= new System.EventHandler(this.LeaveGridArea);
					m_SlowestMethodsGridView.CustomDrawColumnHeader -= new DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventHandler(this.OnCustomDrawColumnHeader);
					m_SlowestMethodsGridView.RowCellStyle -= new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.OnMethodsRowCellStyle);
					m_SlowestMethodsGridView.DragObjectStart -= new DevExpress.XtraGrid.Views.Base.DragObjectStartEventHandler(this.OnDragObjectStart);
					m_SlowestMethodsGridView.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.OnMethodMouseDown);
					this.Controls.Remove(m_SlowestMethodsGrid);
					m_SlowestMethodsGrid.MainView.Dispose();
					m_SlowestMethodsGrid.Dispose();
					m_SlowestMethodsGrid = null;
					m_SlowestMethodsGridView = null;
				}
				if (m_SlowestMethodsWithChildrenGrid != null)
				{
					m_SlowestMethodsWithChildrenGrid.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.OnMethodsGridMouseMove);
					m_SlowestMethodsWithChildrenGrid.MouseLeave -= new System.EventHandler(this.LeaveGridArea);
					m_SlowestMethodsWithChildrenGridView.CustomDrawColumnHeader -= new DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventHandler(this.OnCustomDrawColumnHeader);
					m_SlowestMethodsWithChildrenGridView.RowCellStyle -= new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.OnMethodsRowCellStyle);
					m_SlowestMethodsWithChildrenGridView.DragObjectStart -= new DevExpress.XtraGrid.Views.Base.DragObjectStartEventHandler(this.OnDragObjectStart);
					m_SlowestMethodsWithChildrenGridView.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.OnMethodMouseDown);
					this.Controls.Remove(m_SlowestMethodsWithChildrenGrid);
					m_SlowestMethodsWithChildrenGrid.MainView.Dispose();
					m_SlowestMethodsWithChildrenGrid.Dispose();
					m_SlowestMethodsWithChildrenGrid = null;
					m_SlowestMethodsWithChildrenGridView = null;
				}
				this.HelpRequested -= new System.Windows.Forms.HelpEventHandler(this.PerfSummaryControl_HelpRequested);
				m_UnderlineHeaderFont.Dispose();
				if (m_SummaryGridControl != null)
				{
					this.Controls.Remove(m_SummaryGridControl);
					m_SummaryGridControl.MainView.Dispose();
					m_SummaryGridControl.Dispose();
					m_SummaryGridControl = null;
					m_SummaryGridView = null;
				}
			}
			base.Dispose(disposing);
		}


		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PerfSummaryControl));
            this.m_ResultsSummaryTitle = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_SummaryGridControl = new DevExpress.XtraGrid.GridControl();
            this.m_SummaryGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.OneLineSummary = new System.Windows.Forms.Label();
            this.slowestLinesTitle = new System.Windows.Forms.Label();
            this.slowestLinesGrid = new DevExpress.XtraGrid.GridControl();
            this.slowestLinesGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.m_SlowestMethodsTitle = new System.Windows.Forms.Label();
            this.m_SlowestMethodsGrid = new DevExpress.XtraGrid.GridControl();
            this.m_SlowestMethodsGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.m_SlowestMethodsWithChildrenTitle = new System.Windows.Forms.Label();
            this.m_SlowestMethodsWithChildrenGrid = new DevExpress.XtraGrid.GridControl();
            this.m_SlowestMethodsWithChildrenGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.warningPanel = new System.Windows.Forms.Panel();
            this.warningLabel = new System.Windows.Forms.Label();
            this.slowestLinesImage = new System.Windows.Forms.PictureBox();
            this.slowestLinesNotPresentLabel = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_SummaryGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SummaryGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.slowestLinesGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.slowestLinesGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SlowestMethodsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SlowestMethodsGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SlowestMethodsWithChildrenGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SlowestMethodsWithChildrenGridView)).BeginInit();
            this.warningPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.slowestLinesImage)).BeginInit();
            this.SuspendLayout();
            // 
            // m_ResultsSummaryTitle
            // 
            this.m_ResultsSummaryTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ResultsSummaryTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.m_ResultsSummaryTitle.Location = new System.Drawing.Point(0, 0);
            this.m_ResultsSummaryTitle.Name = "m_ResultsSummaryTitle";
            this.m_ResultsSummaryTitle.Size = new System.Drawing.Size(212, 23);
            this.m_ResultsSummaryTitle.TabIndex = 0;
            this.m_ResultsSummaryTitle.Text = "Performance Profiler Results Summary";
            this.m_ResultsSummaryTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.m_SummaryGridControl);
            this.panel1.Controls.Add(this.OneLineSummary);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 23);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(212, 237);
            this.panel1.TabIndex = 7;
            // 
            // m_SummaryGridControl
            // 
            this.m_SummaryGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // 
            // 
            this.m_SummaryGridControl.EmbeddedNavigator.Name = "";
            this.m_SummaryGridControl.Location = new System.Drawing.Point(0, 23);
            this.m_SummaryGridControl.MainView = this.m_SummaryGridView;
            this.m_SummaryGridControl.Name = "m_SummaryGridControl";
            this.m_SummaryGridControl.Size = new System.Drawing.Size(212, 214);
            this.m_SummaryGridControl.Styles.AddReplace("LinkCell", new DevExpress.Utils.ViewStyleEx("LinkCell", "", new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular), System.Drawing.SystemColors.Window, System.Drawing.SystemColors.Highlight, System.Drawing.Color.Empty, System.Drawing.Drawing2D.LinearGradientMode.Horizontal));
            this.m_SummaryGridControl.TabIndex = 1;
            this.m_SummaryGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.m_SummaryGridView});
            // 
            // m_SummaryGridView
            // 
            this.m_SummaryGridView.Appearance.ColumnFilterButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.ColumnFilterButton.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.ColumnFilterButtonActive.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.ColumnFilterButtonActive.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.DetailTip.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.DetailTip.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.Empty.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.Empty.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.EvenRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.EvenRow.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.FilterCloseButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.FilterCloseButton.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.FilterPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.FilterPanel.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.FixedLine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.FixedLine.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.FocusedCell.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.FocusedCell.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.FocusedRow.BackColor = System.Drawing.SystemColors.Window;
            this.m_SummaryGridView.Appearance.FocusedRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.FocusedRow.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_SummaryGridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.m_SummaryGridView.Appearance.FocusedRow.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.m_SummaryGridView.Appearance.FooterPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.FooterPanel.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.GroupButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.GroupButton.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.GroupFooter.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.GroupFooter.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.GroupPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.GroupPanel.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.GroupRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.GroupRow.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.HeaderPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.HeaderPanel.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.HideSelectionRow.BackColor = System.Drawing.SystemColors.Window;
            this.m_SummaryGridView.Appearance.HideSelectionRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.HideSelectionRow.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_SummaryGridView.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.m_SummaryGridView.Appearance.HideSelectionRow.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.HideSelectionRow.Options.UseForeColor = true;
            this.m_SummaryGridView.Appearance.HorzLine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.HorzLine.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.OddRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.OddRow.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.Preview.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.Preview.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.Row.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.Row.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.RowSeparator.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.RowSeparator.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.SelectedRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.SelectedRow.Options.UseFont = true;
            this.m_SummaryGridView.Appearance.VertLine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SummaryGridView.Appearance.VertLine.Options.UseFont = true;
            this.m_SummaryGridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.m_SummaryGridView.GridControl = this.m_SummaryGridControl;
            this.m_SummaryGridView.Name = "m_SummaryGridView";
            this.m_SummaryGridView.OptionsBehavior.Editable = false;
            this.m_SummaryGridView.OptionsMenu.EnableColumnMenu = false;
            this.m_SummaryGridView.OptionsView.ShowColumnHeaders = false;
            this.m_SummaryGridView.OptionsView.ShowGroupPanel = false;
            this.m_SummaryGridView.OptionsView.ShowHorzLines = false;
            this.m_SummaryGridView.OptionsView.ShowIndicator = false;
            this.m_SummaryGridView.OptionsView.ShowVertLines = false;
            this.m_SummaryGridView.RowHeight = 18;
            this.m_SummaryGridView.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
            this.m_SummaryGridView.ViewStyles.AddReplace("FocusedRow", "Row");
            this.m_SummaryGridView.ViewStyles.AddReplace("HideSelectionRow", "Row");
            // 
            // OneLineSummary
            // 
            this.OneLineSummary.Dock = System.Windows.Forms.DockStyle.Top;
            this.OneLineSummary.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.OneLineSummary.Location = new System.Drawing.Point(0, 0);
            this.OneLineSummary.Name = "OneLineSummary";
            this.OneLineSummary.Size = new System.Drawing.Size(212, 23);
            this.OneLineSummary.TabIndex = 0;
            this.OneLineSummary.Text = "Summary";
            this.OneLineSummary.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // slowestLinesTitle
            // 
            this.slowestLinesTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.slowestLinesTitle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.slowestLinesTitle.Location = new System.Drawing.Point(0, 296);
            this.slowestLinesTitle.Name = "slowestLinesTitle";
            this.slowestLinesTitle.Size = new System.Drawing.Size(212, 23);
            this.slowestLinesTitle.TabIndex = 8;
            this.slowestLinesTitle.Text = "Slowest lines of code";
            this.slowestLinesTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // slowestLinesGrid
            // 
            this.slowestLinesGrid.Dock = System.Windows.Forms.DockStyle.Top;
            // 
            // 
            // 
            this.slowestLinesGrid.EmbeddedNavigator.Name = "";
            this.slowestLinesGrid.Location = new System.Drawing.Point(0, 342);
            this.slowestLinesGrid.MainView = this.slowestLinesGridView;
            this.slowestLinesGrid.Name = "slowestLinesGrid";
            this.slowestLinesGrid.Size = new System.Drawing.Size(212, 200);
            this.slowestLinesGrid.Styles.AddReplace("ColumnHeader", new DevExpress.Utils.ViewStyleEx("ColumnHeader", "", new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline), System.Drawing.SystemColors.Window, System.Drawing.SystemColors.WindowText, System.Drawing.Color.Empty, System.Drawing.Drawing2D.LinearGradientMode.Horizontal));
            this.slowestLinesGrid.Styles.AddReplace("LinkCell", new DevExpress.Utils.ViewStyleEx("LinkCell", "", new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular), System.Drawing.SystemColors.Window, System.Drawing.SystemColors.ActiveCaption, System.Drawing.Color.Empty, System.Drawing.Drawing2D.LinearGradientMode.Horizontal));
            this.slowestLinesGrid.TabIndex = 9;
            this.slowestLinesGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.slowestLinesGridView});
            this.slowestLinesGrid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnLineGridMouseMove);
            this.slowestLinesGrid.MouseLeave += new System.EventHandler(this.LeaveGridArea);
            // 
            // slowestLinesGridView
            // 
            this.slowestLinesGridView.Appearance.ColumnFilterButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.ColumnFilterButton.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.ColumnFilterButtonActive.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.ColumnFilterButtonActive.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.DetailTip.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.DetailTip.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.Empty.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.Empty.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.EvenRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.EvenRow.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.FilterCloseButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.FilterCloseButton.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.FilterPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.FilterPanel.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.FixedLine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.FixedLine.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.FocusedCell.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.FocusedCell.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.FocusedRow.BackColor = System.Drawing.SystemColors.Window;
            this.slowestLinesGridView.Appearance.FocusedRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.FocusedRow.ForeColor = System.Drawing.SystemColors.WindowText;
            this.slowestLinesGridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.slowestLinesGridView.Appearance.FocusedRow.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.slowestLinesGridView.Appearance.FooterPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.FooterPanel.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.GroupButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.GroupButton.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.GroupFooter.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.GroupFooter.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.GroupPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.GroupPanel.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.GroupRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.GroupRow.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.HeaderPanel.BackColor = System.Drawing.SystemColors.Window;
            this.slowestLinesGridView.Appearance.HeaderPanel.BorderColor = System.Drawing.SystemColors.Window;
            this.slowestLinesGridView.Appearance.HeaderPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.HeaderPanel.ForeColor = System.Drawing.SystemColors.WindowText;
            this.slowestLinesGridView.Appearance.HeaderPanel.Options.UseBackColor = true;
            this.slowestLinesGridView.Appearance.HeaderPanel.Options.UseBorderColor = true;
            this.slowestLinesGridView.Appearance.HeaderPanel.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.HeaderPanel.Options.UseForeColor = true;
            this.slowestLinesGridView.Appearance.HideSelectionRow.BackColor = System.Drawing.SystemColors.Window;
            this.slowestLinesGridView.Appearance.HideSelectionRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.HideSelectionRow.ForeColor = System.Drawing.SystemColors.WindowText;
            this.slowestLinesGridView.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.slowestLinesGridView.Appearance.HideSelectionRow.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.HideSelectionRow.Options.UseForeColor = true;
            this.slowestLinesGridView.Appearance.HorzLine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.HorzLine.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.OddRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.OddRow.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.Preview.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.Preview.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.Row.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.Row.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.RowSeparator.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.RowSeparator.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.SelectedRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.SelectedRow.Options.UseFont = true;
            this.slowestLinesGridView.Appearance.VertLine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.slowestLinesGridView.Appearance.VertLine.Options.UseFont = true;
            this.slowestLinesGridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.slowestLinesGridView.GridControl = this.slowestLinesGrid;
            this.slowestLinesGridView.Name = "slowestLinesGridView";
            this.slowestLinesGridView.OptionsBehavior.Editable = false;
            this.slowestLinesGridView.OptionsCustomization.AllowFilter = false;
            this.slowestLinesGridView.OptionsCustomization.AllowGroup = false;
            this.slowestLinesGridView.OptionsCustomization.AllowSort = false;
            this.slowestLinesGridView.OptionsMenu.EnableColumnMenu = false;
            this.slowestLinesGridView.OptionsView.ShowGroupPanel = false;
            this.slowestLinesGridView.OptionsView.ShowHorzLines = false;
            this.slowestLinesGridView.OptionsView.ShowIndicator = false;
            this.slowestLinesGridView.OptionsView.ShowVertLines = false;
            this.slowestLinesGridView.RowHeight = 18;
            this.slowestLinesGridView.ViewStyles.AddReplace("FocusedRow", "Row");
            this.slowestLinesGridView.ViewStyles.AddReplace("HideSelectionRow", "Row");
            this.slowestLinesGridView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.OnSlowestLinesRowCellStyle);
            this.slowestLinesGridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnSlowestLineMouseDown);
            this.slowestLinesGridView.CustomDrawColumnHeader += new DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventHandler(this.OnCustomDrawColumnHeader);
            this.slowestLinesGridView.DragObjectStart += new DevExpress.XtraGrid.Views.Base.DragObjectStartEventHandler(this.OnDragObjectStart);
            // 
            // m_SlowestMethodsTitle
            // 
            this.m_SlowestMethodsTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_SlowestMethodsTitle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.m_SlowestMethodsTitle.Location = new System.Drawing.Point(0, 542);
            this.m_SlowestMethodsTitle.Name = "m_SlowestMethodsTitle";
            this.m_SlowestMethodsTitle.Size = new System.Drawing.Size(212, 23);
            this.m_SlowestMethodsTitle.TabIndex = 10;
            this.m_SlowestMethodsTitle.Text = "Slowest methods";
            this.m_SlowestMethodsTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_SlowestMethodsGrid
            // 
            this.m_SlowestMethodsGrid.Dock = System.Windows.Forms.DockStyle.Top;
            // 
            // 
            // 
            this.m_SlowestMethodsGrid.EmbeddedNavigator.Name = "";
            this.m_SlowestMethodsGrid.Location = new System.Drawing.Point(0, 565);
            this.m_SlowestMethodsGrid.MainView = this.m_SlowestMethodsGridView;
            this.m_SlowestMethodsGrid.Name = "m_SlowestMethodsGrid";
            this.m_SlowestMethodsGrid.Size = new System.Drawing.Size(212, 200);
            this.m_SlowestMethodsGrid.TabIndex = 11;
            this.m_SlowestMethodsGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.m_SlowestMethodsGridView});
            this.m_SlowestMethodsGrid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMethodsGridMouseMove);
            this.m_SlowestMethodsGrid.MouseLeave += new System.EventHandler(this.LeaveGridArea);
            // 
            // m_SlowestMethodsGridView
            // 
            this.m_SlowestMethodsGridView.Appearance.ColumnFilterButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.ColumnFilterButton.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.ColumnFilterButtonActive.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.ColumnFilterButtonActive.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.DetailTip.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.DetailTip.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.Empty.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.Empty.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.EvenRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.EvenRow.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.FilterCloseButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.FilterCloseButton.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.FilterPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.FilterPanel.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.FixedLine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.FixedLine.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.FocusedCell.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.FocusedCell.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.FocusedRow.BackColor = System.Drawing.SystemColors.Window;
            this.m_SlowestMethodsGridView.Appearance.FocusedRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.FocusedRow.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_SlowestMethodsGridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.m_SlowestMethodsGridView.Appearance.FocusedRow.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.m_SlowestMethodsGridView.Appearance.FooterPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.FooterPanel.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.GroupButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.GroupButton.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.GroupFooter.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.GroupFooter.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.GroupPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.GroupPanel.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.GroupRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.GroupRow.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.HeaderPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.HeaderPanel.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.HideSelectionRow.BackColor = System.Drawing.SystemColors.Window;
            this.m_SlowestMethodsGridView.Appearance.HideSelectionRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.HideSelectionRow.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_SlowestMethodsGridView.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.m_SlowestMethodsGridView.Appearance.HideSelectionRow.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.HideSelectionRow.Options.UseForeColor = true;
            this.m_SlowestMethodsGridView.Appearance.HorzLine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.HorzLine.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.OddRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.OddRow.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.Preview.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.Preview.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.Row.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.Row.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.RowSeparator.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.RowSeparator.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.SelectedRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.SelectedRow.Options.UseFont = true;
            this.m_SlowestMethodsGridView.Appearance.VertLine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsGridView.Appearance.VertLine.Options.UseFont = true;
            this.m_SlowestMethodsGridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.m_SlowestMethodsGridView.GridControl = this.m_SlowestMethodsGrid;
            this.m_SlowestMethodsGridView.Name = "m_SlowestMethodsGridView";
            this.m_SlowestMethodsGridView.OptionsBehavior.Editable = false;
            this.m_SlowestMethodsGridView.OptionsCustomization.AllowSort = false;
            this.m_SlowestMethodsGridView.OptionsMenu.EnableColumnMenu = false;
            this.m_SlowestMethodsGridView.OptionsView.ShowGroupPanel = false;
            this.m_SlowestMethodsGridView.OptionsView.ShowHorzLines = false;
            this.m_SlowestMethodsGridView.OptionsView.ShowIndicator = false;
            this.m_SlowestMethodsGridView.OptionsView.ShowVertLines = false;
            this.m_SlowestMethodsGridView.RowHeight = 18;
            this.m_SlowestMethodsGridView.ViewStyles.AddReplace("FocusedRow", "Row");
            this.m_SlowestMethodsGridView.ViewStyles.AddReplace("HideSelectionRow", "Row");
            this.m_SlowestMethodsGridView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.OnMethodsRowCellStyle);
            this.m_SlowestMethodsGridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMethodMouseDown);
            this.m_SlowestMethodsGridView.CustomDrawColumnHeader += new DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventHandler(this.OnCustomDrawColumnHeader);
            this.m_SlowestMethodsGridView.DragObjectStart += new DevExpress.XtraGrid.Views.Base.DragObjectStartEventHandler(this.OnDragObjectStart);
            // 
            // m_SlowestMethodsWithChildrenTitle
            // 
            this.m_SlowestMethodsWithChildrenTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_SlowestMethodsWithChildrenTitle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.m_SlowestMethodsWithChildrenTitle.Location = new System.Drawing.Point(0, 765);
            this.m_SlowestMethodsWithChildrenTitle.Name = "m_SlowestMethodsWithChildrenTitle";
            this.m_SlowestMethodsWithChildrenTitle.Size = new System.Drawing.Size(212, 23);
            this.m_SlowestMethodsWithChildrenTitle.TabIndex = 12;
            this.m_SlowestMethodsWithChildrenTitle.Text = "Slowest methods with children";
            this.m_SlowestMethodsWithChildrenTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_SlowestMethodsWithChildrenGrid
            // 
            this.m_SlowestMethodsWithChildrenGrid.Dock = System.Windows.Forms.DockStyle.Top;
            // 
            // 
            // 
            this.m_SlowestMethodsWithChildrenGrid.EmbeddedNavigator.Name = "";
            this.m_SlowestMethodsWithChildrenGrid.Location = new System.Drawing.Point(0, 788);
            this.m_SlowestMethodsWithChildrenGrid.MainView = this.m_SlowestMethodsWithChildrenGridView;
            this.m_SlowestMethodsWithChildrenGrid.Name = "m_SlowestMethodsWithChildrenGrid";
            this.m_SlowestMethodsWithChildrenGrid.Size = new System.Drawing.Size(212, 200);
            this.m_SlowestMethodsWithChildrenGrid.TabIndex = 13;
            this.m_SlowestMethodsWithChildrenGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.m_SlowestMethodsWithChildrenGridView});
            this.m_SlowestMethodsWithChildrenGrid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMethodsGridMouseMove);
            this.m_SlowestMethodsWithChildrenGrid.MouseLeave += new System.EventHandler(this.LeaveGridArea);
            // 
            // m_SlowestMethodsWithChildrenGridView
            // 
            this.m_SlowestMethodsWithChildrenGridView.Appearance.ColumnFilterButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.ColumnFilterButton.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.ColumnFilterButtonActive.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.ColumnFilterButtonActive.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.DetailTip.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.DetailTip.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.Empty.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.Empty.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.EvenRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.EvenRow.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.FilterCloseButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.FilterCloseButton.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.FilterPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.FilterPanel.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.FixedLine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.FixedLine.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.FocusedCell.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.FocusedCell.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.FocusedRow.BackColor = System.Drawing.SystemColors.Window;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.FocusedRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.FocusedRow.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.FocusedRow.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.FooterPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.FooterPanel.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.GroupButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.GroupButton.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.GroupFooter.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.GroupFooter.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.GroupPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.GroupPanel.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.GroupRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.GroupRow.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.HeaderPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.HeaderPanel.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.HideSelectionRow.BackColor = System.Drawing.SystemColors.Window;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.HideSelectionRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.HideSelectionRow.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.HideSelectionRow.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.HideSelectionRow.Options.UseForeColor = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.HorzLine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.HorzLine.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.OddRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.OddRow.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.Preview.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.Preview.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.Row.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.Row.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.RowSeparator.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.RowSeparator.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.SelectedRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.SelectedRow.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.Appearance.VertLine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.m_SlowestMethodsWithChildrenGridView.Appearance.VertLine.Options.UseFont = true;
            this.m_SlowestMethodsWithChildrenGridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.m_SlowestMethodsWithChildrenGridView.GridControl = this.m_SlowestMethodsWithChildrenGrid;
            this.m_SlowestMethodsWithChildrenGridView.Name = "m_SlowestMethodsWithChildrenGridView";
            this.m_SlowestMethodsWithChildrenGridView.OptionsBehavior.Editable = false;
            this.m_SlowestMethodsWithChildrenGridView.OptionsCustomization.AllowSort = false;
            this.m_SlowestMethodsWithChildrenGridView.OptionsMenu.EnableColumnMenu = false;
            this.m_SlowestMethodsWithChildrenGridView.OptionsView.ShowGroupPanel = false;
            this.m_SlowestMethodsWithChildrenGridView.OptionsView.ShowHorzLines = false;
            this.m_SlowestMethodsWithChildrenGridView.OptionsView.ShowIndicator = false;
            this.m_SlowestMethodsWithChildrenGridView.OptionsView.ShowVertLines = false;
            this.m_SlowestMethodsWithChildrenGridView.RowHeight = 18;
            this.m_SlowestMethodsWithChildrenGridView.ViewStyles.AddReplace("FocusedRow", "Row");
            this.m_SlowestMethodsWithChildrenGridView.ViewStyles.AddReplace("HideSelectionRow", "Row");
            this.m_SlowestMethodsWithChildrenGridView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.OnMethodsRowCellStyle);
            this.m_SlowestMethodsWithChildrenGridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMethodMouseDown);
            this.m_SlowestMethodsWithChildrenGridView.CustomDrawColumnHeader += new DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventHandler(this.OnCustomDrawColumnHeader);
            this.m_SlowestMethodsWithChildrenGridView.DragObjectStart += new DevExpress.XtraGrid.Views.Base.DragObjectStartEventHandler(this.OnDragObjectStart);
            // 
            // warningPanel
            // 
            this.warningPanel.Controls.Add(this.warningLabel);
            this.warningPanel.Controls.Add(this.slowestLinesImage);
            this.warningPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.warningPanel.Location = new System.Drawing.Point(0, 260);
            this.warningPanel.Name = "warningPanel";
            this.warningPanel.Size = new System.Drawing.Size(212, 36);
            this.warningPanel.TabIndex = 14;
            this.warningPanel.Visible = false;
            // 
            // warningLabel
            // 
            this.warningLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.warningLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.warningLabel.Location = new System.Drawing.Point(32, 0);
            this.warningLabel.Name = "warningLabel";
            this.warningLabel.Size = new System.Drawing.Size(180, 36);
            this.warningLabel.TabIndex = 1;
            this.warningLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // slowestLinesImage
            // 
            this.slowestLinesImage.Dock = System.Windows.Forms.DockStyle.Left;
            this.slowestLinesImage.Image = ((System.Drawing.Image)(resources.GetObject("slowestLinesImage.Image")));
            this.slowestLinesImage.Location = new System.Drawing.Point(0, 0);
            this.slowestLinesImage.Name = "slowestLinesImage";
            this.slowestLinesImage.Size = new System.Drawing.Size(32, 36);
            this.slowestLinesImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.slowestLinesImage.TabIndex = 0;
            this.slowestLinesImage.TabStop = false;
            // 
            // slowestLinesNotPresentLabel
            // 
            this.slowestLinesNotPresentLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.slowestLinesNotPresentLabel.Location = new System.Drawing.Point(0, 319);
            this.slowestLinesNotPresentLabel.Name = "slowestLinesNotPresentLabel";
            this.slowestLinesNotPresentLabel.Size = new System.Drawing.Size(212, 23);
            this.slowestLinesNotPresentLabel.TabIndex = 15;
            this.slowestLinesNotPresentLabel.Text = "There is no line level profiling data available for these results";
            this.slowestLinesNotPresentLabel.Visible = false;
            // 
            // PerfSummaryControl
            // 
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.m_SlowestMethodsWithChildrenGrid);
            this.Controls.Add(this.m_SlowestMethodsWithChildrenTitle);
            this.Controls.Add(this.m_SlowestMethodsGrid);
            this.Controls.Add(this.m_SlowestMethodsTitle);
            this.Controls.Add(this.slowestLinesGrid);
            this.Controls.Add(this.slowestLinesNotPresentLabel);
            this.Controls.Add(this.slowestLinesTitle);
            this.Controls.Add(this.warningPanel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.m_ResultsSummaryTitle);
            this.Name = "PerfSummaryControl";
            this.Size = new System.Drawing.Size(212, 904);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.PerfSummaryControl_HelpRequested);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_SummaryGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SummaryGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.slowestLinesGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.slowestLinesGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SlowestMethodsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SlowestMethodsGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SlowestMethodsWithChildrenGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SlowestMethodsWithChildrenGridView)).EndInit();
            this.warningPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.slowestLinesImage)).EndInit();
            this.ResumeLayout(false);

		}


		/// <summary>
		/// Binds columns by property name, so the names must match the properties of the
		/// SlowCodeLine and SlowMethod rows bound in LoadResults. The creation order fixes
		/// AbsoluteIndex, which the mouse handlers test: indexes 0–2 for the line grid and 0 for
		/// the method grids.
		/// </summary>
		void SetUpDataAwareControls()
		{
			GridColumn colGrid;

			// Setup Line Level profiling grid
			colGrid = slowestLinesGridView.Columns.AddField("LineNumber");
			colGrid.Caption = "Line number";
			colGrid.VisibleIndex = 0;
			colGrid = slowestLinesGridView.Columns.AddField("SourceFile");
			colGrid.Caption = "Source file";
			colGrid.VisibleIndex = 1;
			colGrid = slowestLinesGridView.Columns.AddField("FullyQualifiedName");
			colGrid.Caption = "Method name";
			colGrid.VisibleIndex = 2;
			// The same flag later chooses ticks or seconds as the values LoadResults sorts, so the
			// column and the data agree only if the flag does not change in between.
			if (ProfilerUtilities.ShowTicks)
			{
				colGrid = slowestLinesGridView.Columns.AddField("Ticks");
				colGrid.Caption = "Time (ticks)";
			}
			else
			{
				colGrid = slowestLinesGridView.Columns.AddField("Time");
				colGrid.Caption = "Time (sec.)";
			}
			colGrid.VisibleIndex = 3;
			colGrid.MinWidth = 100;

			// Setup slowest methods grid
			colGrid = m_SlowestMethodsGridView.Columns.AddField("MethodName");
			colGrid.Caption = "Method name";
			colGrid.VisibleIndex = 0;
			colGrid = m_SlowestMethodsGridView.Columns.AddField("SourceFileOrNA");
			colGrid.Caption = "Source file";
			colGrid.VisibleIndex = 1;

			if (ProfilerUtilities.ShowTicks)
			{
				colGrid = m_SlowestMethodsGridView.Columns.AddField("TicksString");
				colGrid.Caption = "Time (ticks)";
			}
			else
			{
				colGrid = m_SlowestMethodsGridView.Columns.AddField("TimeString");
				colGrid.Caption = "Time (sec.)";
			}
			colGrid.VisibleIndex = 2;
			colGrid.MinWidth = 100;

			// Setup slowest methods with children grid
			colGrid = m_SlowestMethodsWithChildrenGridView.Columns.AddField("MethodName");
			colGrid.Caption = "Method name";
			colGrid.VisibleIndex = 0;
			colGrid = m_SlowestMethodsWithChildrenGridView.Columns.AddField("SourceFileOrNA");
			colGrid.Caption = "Source file";
			colGrid.VisibleIndex = 1;

			if (ProfilerUtilities.ShowTicks)
			{
				colGrid = m_SlowestMethodsWithChildrenGridView.Columns.AddField("TicksWithChildrenString");
				colGrid.Caption = "Time with children (ticks)";
			}
			else
			{
				colGrid = m_SlowestMethodsWithChildrenGridView.Columns.AddField("TimeWithChildrenString");
				colGrid.Caption = "Time with children (sec.)";
			}
			colGrid.VisibleIndex = 2;
			// Wider minimum than the other time columns, which use 100, to fit the longer caption.
			colGrid.MinWidth = 170;

		}


		/// <summary>
		/// Builds label/value SummaryEntryRecord rows and binds them. Results must be a
		/// PerformanceResults: the as cast yields null otherwise, and the perfResults accesses
		/// further down then fail.
		/// </summary>
		void SetUpSummaryGrid(IProfilerResults Results)
		{
			// Indicate in summary what results this application is summarising
			OneLineSummary.Text = Results.Project.Description + " on " + Results.CreatedTime;

			PerformanceResults perfResults = Results as PerformanceResults;

			// summary
			ArrayList summaryList = new ArrayList();

			Project p = Results.Project;
			SummaryEntryRecord app = new SummaryEntryRecord("Application type", string.Empty);
			// An AppType outside these four cases leaves the value as the empty string.
			switch (p.ApplicationDefinition.Type)
			{
				case AppType.Desktop:
					app.Value = ".NET Desktop application";
					break;

				case AppType.Web:
					app.Value = "ASP.NET web application";
					break;

				case AppType.COMPlus:
					app.Value = "COM+ server application";
					break;

				case AppType.Service:
					app.Value = "Windows service";
					break;
			}

			SummaryEntryRecord thread = new SummaryEntryRecord("Thread", string.Empty);
			UInt64 threadID = perfResults.FilteredThreadID;
			// UInt64.MaxValue means no thread filter; any other value is used as a key into
			// Threads to get a description.
			if (threadID == UInt64.MaxValue)
			{
				thread.Value = "All threads";
			}
			else
			{
				thread.Value = perfResults.Threads[threadID].Description;
			}

			summaryList.Add(new SummaryEntryRecord("Application", p.Description));
			summaryList.Add(app);
			summaryList.Add(new SummaryEntryRecord("Executable", Results.ProcessName));
			string versionName = ProfilerUtilities.FormatVersion(Results.RuntimeVersion);
			summaryList.Add(new SummaryEntryRecord(".NET Framework version", versionName));
			summaryList.Add(thread);
			summaryList.Add(new SummaryEntryRecord("Architecture", perfResults.Architecture.ToString()));
			summaryList.Add(new SummaryEntryRecord("Methods profiled", ProfilerUtilities.DescribeMethodsToProfile(p)));
			summaryList.Add(new SummaryEntryRecord("Number of methods profiled", perfResults.ProfiledMethods.Count.ToString("n0")));
			summaryList.Add(new SummaryEntryRecord("Profiling started", perfResults.ProfilingStartTime.ToString()));
			summaryList.Add(new SummaryEntryRecord("Results generated", perfResults.CreatedTime.ToString()));
			summaryList.Add(new SummaryEntryRecord("Machine name", perfResults.MachineName));

            // The data source is bound before PopulateColumns, so the columns are generated from
            // the record's properties. Column 0, the label, then gets a 160-pixel minimum before
            // best-fit.
            m_SummaryGridControl.DataSource = summaryList;

			m_SummaryGridView.PopulateColumns();
			m_SummaryGridView.Columns[0].MinWidth = 160;
			m_SummaryGridView.BestFitColumns();
		}
		

		/// <summary>
		/// Hides the three result grids and their titles and shows the warning panel with a
		/// message. slowestLinesNotPresentLabel is not touched.
		/// </summary>
		void ShowNoDataMessage()
		{
			slowestLinesGrid.Hide();
			m_SlowestMethodsGrid.Hide();
			m_SlowestMethodsWithChildrenGrid.Hide();
			slowestLinesTitle.Hide();
			m_SlowestMethodsTitle.Hide();
			m_SlowestMethodsWithChildrenTitle.Hide();
			warningPanel.Show();
			warningLabel.Text = "No .NET methods have been profiled";
		} // ShowNoDataMessage

		/// <summary>
		/// Order: summary grid, then the two method rankings, then the line ranking, and finally
		/// nextPath. Each ranking sorts parallel arrays ascending and reads them from the end, so
		/// the largest value comes first.
		/// </summary>
		public void LoadResults(IProfilerResults results)
		{
			this.Dock = DockStyle.Fill;
			SetUpSummaryGrid(results);

			PerformanceResults perfResults = results as PerformanceResults;


			ProfiledMethods methods = perfResults.ProfiledMethods;

			// This return happens before nextPath is assigned, so nextPath keeps whatever an
			// earlier load left in it.
			if (methods.Count == 0)
			{
				ShowNoDataMessage();
				return;
			}

			// For example, 4 profiled methods give 4 rows, and 25 give 10.
			m_NumToShow = Math.Min(10, methods.Count);
		
			// Each time array is paired with an array of unique keys. Array.Sort(keys, items)
			// sorts the times and applies the same permutation to the keys, so index n still ties
			// a time to its method.
			float[] avtimes = new float[methods.Count];
			string[] times = new string[methods.Count];
			float[] avtimeswithchildren = new float[methods.Count];
			string[] timeswithchildren = new string[methods.Count];
			for (int n = 0; n < methods.Count; n++)
			{
				times[n] = methods[n].UniqueKey;
				timeswithchildren[n] = methods[n].UniqueKey;
				avtimes[n] = methods[n].Time;
				avtimeswithchildren[n] = methods[n].TimeWithChildren;
			}

			Array.Sort(avtimes, times);
			Array.Sort(avtimeswithchildren, timeswithchildren);

			ArrayList list = new ArrayList();
			ArrayList listchildren = new ArrayList();
			int i;
			// Reads from the end of the ascending arrays. With own times 0.2, 0.5 and 0.1, sorting
			// gives 0.1, 0.2, 0.5, and i = 0, 1, 2 picks indexes 2, 1, 0, giving rows 0.5, 0.2,
			// 0.1.
			for (i = 0; i < m_NumToShow; i++)
			{
				int fromThis = methods.Count - i - 1; 
				string currentKey = times[fromThis];
				string currentKeyChildren = timeswithchildren[fromThis];
				// Methods are fetched back by their unique-key string, not by position in the
				// sorted arrays.
				list.Add(new SlowMethod(methods[currentKey]));
				listchildren.Add(new SlowMethod(methods[currentKeyChildren]));
			}

			m_SlowestMethodsGrid.DataSource = list;
			m_SlowestMethodsWithChildrenGrid.DataSource = listchildren;

			// One extra row of height for the header plus a fixed margin. With 10 rows and
			// RowHeight 18, the height is 18 × 11 + 25 = 223.
			m_SlowestMethodsGrid.Height = (m_SlowestMethodsGridView.RowHeight * (m_NumToShow + 1)) + 25;
			m_SlowestMethodsWithChildrenGrid.Height = (m_SlowestMethodsWithChildrenGridView.RowHeight * (m_NumToShow + 1)) + 25;

			m_SlowestMethodsGridView.BestFitColumns();
			m_SlowestMethodsWithChildrenGridView.BestFitColumns();

			string[] files = perfResults.FileNames;

			ArrayList valaray = new ArrayList();
			ArrayList vallinearray = new ArrayList();
			// Both branches collect every LineProfile of every profiled file. The sort value is
			// the tick total cast to float or the time in seconds, and it sits at the same index
			// as its {file, line} pair.
			if (ProfilerUtilities.ShowTicks)
			{
				foreach (string file in files)
				{
					ProfiledSourceFile sourcefile = perfResults.GetSourceCode(file);

					foreach (LineProfile line in sourcefile.LineProfiles)
					{
						valaray.Add((float)line.TotalTicks);
						vallinearray.Add(new object[] {file, line});
					}

				}
			}
			else
			{
				foreach (string file in files)
				{
					ProfiledSourceFile sourcefile = perfResults.GetSourceCode(file);

					foreach (LineProfile line in sourcefile.LineProfiles)
					{
						valaray.Add(line.TotalTimeInSeconds);
						vallinearray.Add(new object[] {file, line});
					}

				}
			}

			float[] vals = new float[valaray.Count];
			valaray.CopyTo(vals);
			
			object[] vallines = new object[vallinearray.Count];
			vallinearray.CopyTo(vallines);

			// Sorts line values ascending and moves the {file, line} pairs with them, just as the
			// method arrays are sorted above.
			Array.Sort(vals, vallines);

			m_NumToShowLines = Math.Min(10, vals.Length);

			// Line data is hidden outright for fast-mode results (the engine has no native desktop
			// kind); the "no line data" label is shown only when line data could exist but none was
			// recorded.
			if (perfResults.FastMode)
			{
				slowestLinesGrid.Hide();
				slowestLinesNotPresentLabel.Hide();
				slowestLinesTitle.Hide();
			}
			else
			{
				// Outside fast mode with no line data, the grid is hidden and the explanatory
				// label shown, but the title stays visible.
				if (m_NumToShowLines == 0)
				{
					slowestLinesGrid.Hide();
					slowestLinesNotPresentLabel.Show();
				}
			}

			ArrayList linkslist = new ArrayList();

			// Walks from the largest value down. Each line's UniqueKey is used to look up its
			// owning method, which supplies the key, name and file stored in the row.
			for (int lineNo = 0; lineNo < m_NumToShowLines; lineNo++)
			{
				int fromThis = vals.Length - lineNo - 1; 
				object[] val = (object[]) vallines[fromThis];
				LineProfile line = (LineProfile) val[1];
				string key = line.UniqueKey;
				ProfiledMethod iMethod = methods[key];
				SlowCodeLine code = new SlowCodeLine(
					iMethod.UniqueKey,
					iMethod.MethodName, 
					line.LineNumber,
					iMethod.FileName,
					vals[fromThis]);
				linkslist.Add(code);
			}

			slowestLinesGrid.DataSource = linkslist;
			// Same sizing rule as the method grids but with a 20-pixel margin. For 10 rows: 18 ×
			// 11 + 20 = 218.
			slowestLinesGrid.Height = (slowestLinesGridView.RowHeight * (m_NumToShowLines + 1)) + 20;
			slowestLinesGridView.BestFitColumns();

			// The loop above does not check FastMode, so in fast mode linkslist can still hold
			// rows while the grid is hidden. nextPath then still points at the top line.
			if (linkslist.Count > 0)
			{
				SlowCodeLine code0 = (SlowCodeLine) linkslist[0];
				nextPath = new KeyedLineEventArgs(code0.UniqueKey, Convert.ToInt32(code0.LineNumber));
			}
			else
			{
				// no lines profiled, so default to first method
				SlowMethod method0 = (SlowMethod) list[0];
				nextPath = new KeyedLineEventArgs(method0.GetUniqueKey());
			}

			// Gives focus to the title label rather than to any of the grids.
			ActiveControl = m_ResultsSummaryTitle;
		}

		/// <summary>
		/// Does nothing until a LoadResults call has set nextPath.
		/// </summary>
		public void ShowFirstEntry()
		{
			if (nextPath != null)
				OnMethodSelected(this, nextPath);
		}

		/// <summary>
		/// Raises the event only when at least one handler is attached.
		/// </summary>
		private void OnMethodSelected(object sender, EventArgs e)
		{
			if (MethodSelected != null)
				MethodSelected(sender, e);
		}

		#region grid events

		/// <summary>
		/// Colours the three columns that OnLineGridMouseMove and OnSlowestLineMouseDown treat as
		/// clickable. The non-short-circuit | gives the same result as || here.
		/// </summary>
		void OnSlowestLinesRowCellStyle(object sender, RowCellStyleEventArgs e)
		{
			if (e.Column.FieldName == "LineNumber" |
				e.Column.FieldName == "FullyQualifiedName" |
				e.Column.FieldName == "SourceFile")
			{
				e.Appearance.ForeColor = SystemColors.Highlight;
			}
		
		}

		/// <summary>
		/// Colours method-grid cells whose field is MethodName or FileName in the highlight colour.
		/// The same handler serves both method grids.
		/// </summary>
		void OnMethodsRowCellStyle(object sender, RowCellStyleEventArgs e)
		{
			if (e.Column.FieldName == "MethodName" | e.Column.FieldName == "FileName")
			{
				e.Appearance.ForeColor = SystemColors.Highlight;
			}
		}

		/// <summary>
		/// Paints only the caption text, in the underlined font. Setting Handled stops the grid's
		/// own header painting, so no header background or border is drawn.
		/// </summary>
		void OnCustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
		{
			e.Appearance.Font = m_UnderlineHeaderFont;
			e.Appearance.DrawString(e.Cache, e.Column.Caption, e.Info.CaptionRect);
			e.Handled = true;
		}


		/// <summary>
		/// Shared by all three result grids; puts the cursor back when the pointer leaves a grid.
		/// </summary>
		void LeaveGridArea(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// A hand cursor is shown over row cells in columns 0–2 (line number, source file, method
		/// name) and the default cursor everywhere else.
		/// </summary>
		void OnLineGridMouseMove(object sender, MouseEventArgs e)
		{
			GridHitInfo hitInfo = slowestLinesGridView.CalcHitInfo(new Point(e.X, e.Y));
			bool Found_HighLight_Cell = false;
			if (hitInfo.InRowCell && hitInfo.Column.AbsoluteIndex < 3)
			{
				this.Cursor = Cursors.Hand;
				Found_HighLight_Cell = true;
			}
			if (!Found_HighLight_Cell)
			{
				this.Cursor = Cursors.Default;
			}
		}


		/// <summary>
		/// Shared by both method grids; sender is the GridControl, so each grid's own default view
		/// does the hit test. Only column 0, the method name, gets the hand cursor.
		/// </summary>
		void OnMethodsGridMouseMove(object sender, MouseEventArgs e)
		{
			GridHitInfo hitInfo = ((GridControl)sender).DefaultView.CalcHitInfo(new Point(e.X, e.Y)) as GridHitInfo;
			bool Found_HighLight_Cell = false;
			if (hitInfo.InRowCell && hitInfo.Column.AbsoluteIndex == 0)
			{
				this.Cursor = Cursors.Hand;
				Found_HighLight_Cell = true;
			}
			if (!Found_HighLight_Cell)
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// A left click in columns 0–2 raises MethodSelected with the row's method key and line
		/// number.
		/// </summary>
		void OnSlowestLineMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left) 
			{
				GridHitInfo info = slowestLinesGridView.CalcHitInfo(new Point(e.X, e.Y));
				if (info.InRowCell && info.Column.AbsoluteIndex < 3)
				{
					// file, method and line link cell clicked
					SlowCodeLine line = slowestLinesGridView.GetRow(info.RowHandle) as SlowCodeLine;
					KeyedLineEventArgs path = new KeyedLineEventArgs(line.UniqueKey, line.m_LineNumber);
					OnMethodSelected(this, path);
				}
			}
		}

		/// <summary>
		/// Shared by both method grids; here sender is the GridView. The selected row's key is sent
		/// with no line number.
		/// </summary>
		void OnMethodMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left) 
			{
				GridView Grid = sender as GridView;
				if (Grid == null) return;

				GridHitInfo info = Grid.CalcHitInfo(new Point(e.X, e.Y));
				if (info.InRowCell && info.Column.AbsoluteIndex == 0 | info.Column.AbsoluteIndex == 1)
				{
					// method or file link cell clicked
					ProfiledMethodRecord method = Grid.GetRow(info.RowHandle) as ProfiledMethodRecord;
					KeyedLineEventArgs path = new KeyedLineEventArgs(method.GetUniqueKey());
					OnMethodSelected(this, path);
				}
			}
		}

		/// <summary>
		/// Stops columns or headers from being dragged in any of the three result grids.
		/// </summary>
		void OnDragObjectStart(object sender, DevExpress.XtraGrid.Views.Base.DragObjectStartEventArgs e)
		{
			e.Allow = false;
		}

		#endregion

		/// <summary>
		/// Opens the help topic with this control as owner; Handled keeps the request from reaching
		/// parent controls.
		/// </summary>
		private void PerfSummaryControl_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			HelpLauncher.ShowHelp(this, 4100);
			hlpevent.Handled = true;
		}
	}
}
