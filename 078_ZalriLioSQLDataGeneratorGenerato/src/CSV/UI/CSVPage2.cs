/*
 * Previews a CSV file in a DevExpress grid and lets the user pick one column, which both
 * custom-draw handlers paint with a highlight color. Initialize stores the file name and, when an
 * existing column generator is given, restores its column index, column type and date format.
 * ReInitialize then supplies the parsing settings and rebuilds the preview. Clicking a header or
 * cell makes that column active and records its index in ColumnId. The date-format box is shown
 * only for the column type "DateTime", and its text is copied into DateDefaultFormat.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DataStreams.Csv;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using ZalriLio.SQLDataGenerator.Engine.TableSources;
using ZalriLio.SQLDataGenerator.Engine.TableSources.CSV;
using ZalriLio.Shared.SQL;

namespace ZalriLio.SQLDataGenerator.Generators.CSV.UI
{
	internal class CSVPage2 : UserControl
	{
		/// <summary>
		/// Background fill used for the active column's cells and its header.
		/// </summary>
		private readonly Color SELECTED_COLOR = Color.FromArgb(0xff, 0xff, 0xc0);

		/// <summary>
		/// Compared by reference in OnCustomDrawCell and OnCustomDrawHeader to decide which column
		/// gets the highlight.
		/// </summary>
		private GridColumn m_ActiveColumn = null;
		private CSVSettings m_currentSettings;
		private string m_FileName;
		/// <summary>
		/// Set only when Initialize receives existing settings; while it is false,
		/// UpdatePreviewGrid runs InitializeCurrentSettings on each freshly read table.
		/// </summary>
		private bool m_HasBeenInitialized = false;

		private IContainer components = null;
		private GridControl m_TextPreviewGrid;
		private GridView m_MainGridView;
		private ComboBox m_DateFormat;
		private Label label1;
		private Label m_formatTitle;
		private TextBox m_ColumnType;

		public CSVPage2()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Absolute index of the selected column; ChangeColumn keeps it in step with
		/// m_ActiveColumn, and UpdatePreviewGrid resets it to 0 when it is out of range.
		/// </summary>
		public int ColumnId { get; set; }

		public string DateDefaultFormat { get; set; }

		/// <summary>
		/// Needs Initialize to have run first, because UpdatePreviewGrid opens the file named there
		/// using the settings stored here.
		/// </summary>
		public void ReInitialize(CSVSettings settings)
		{
			m_currentSettings = settings;
			UpdatePreviewGrid();
		}

		/// <summary>
		/// With null settings only the file name is kept, and the labels and boxes keep their
		/// designer defaults.
		/// </summary>
		internal void Initialize(string fileName, CSVColumnGenerator settings)
		{
			m_FileName = fileName;

			if (settings != null)
			{
				m_currentSettings = settings.CSVSettings;
				ColumnId = settings.ColumnId;
				// The chained assignment shows the stored default type in the combo box and also
				// keeps it as DateDefaultFormat.
				m_DateFormat.Text = DateDefaultFormat = settings.DefaultType;
				m_HasBeenInitialized = true;
				m_DateFormat.Enabled = false;
				m_ColumnType.Text = settings.ColumnType;

				switch (settings.ColumnType)
				{
					case "DateTime":
						m_formatTitle.Visible = m_DateFormat.Visible = true;
						break;
					default:
						m_formatTitle.Visible = m_DateFormat.Visible = false;
						break;
				}
			}

		}

		private void UpdatePreviewGrid()
		{
			using (CsvReader reader = new CsvReader(m_FileName))
			{
				// Runs before ReadToEnd so the preview is parsed with the current delimiter,
				// qualifier and escape options.
				UpdateOptions(reader.Settings);
				DataTable table = reader.ReadToEnd(false, 100);

				// if headers are specified, and there are headers, the first row must be discounted
				if (m_currentSettings.RowsToSkip == 1 && table.Rows.Count > 0)
				{
					table.Rows.RemoveAt(0);
				}

				if (!m_HasBeenInitialized)
				{
					InitializeCurrentSettings(table);
				}

				m_TextPreviewGrid.DataSource = table;
				m_TextPreviewGrid.DefaultView.PopulateColumns();
			}

			// If the currently selected column is larger than the number of columns in the table
			if (ColumnId >= m_MainGridView.Columns.Count)
				ColumnId = 0;
			
			// Guards a file with no columns, where indexing Columns[0] would throw; for example,
			// ColumnId 5 after a delimiter change that yields 3 columns becomes 0, and column 0
			// turns active.
			if (m_MainGridView.Columns.Count > 0)
				ChangeColumn(m_MainGridView.Columns[ColumnId]);
		}

		/// <summary>
		/// Builds one Fixed definition per column, using the column's default value as text (empty
		/// when DefaultValue is null) and an empty regex.
		/// </summary>
		private void InitializeCurrentSettings(DataTable dataTable)
		{
			List<CSVColumnDefinition> defs = new List<CSVColumnDefinition>();
			foreach (DataColumn column in dataTable.Columns)
			{
				string value, regex;
				CSVColumnType columnType = CSVColumnType.Fixed;

				value = regex = string.Empty;
				if (column.DefaultValue != null)
					value = column.DefaultValue.ToString();

				defs.Add(new CSVColumnDefinition(column.ColumnName, columnType, value, regex));
			}
		}

		private void UpdateOptions(CsvReader.UserSettings settings)
		{
			settings.Delimiter = m_currentSettings.Delimiter;
			settings.TrimWhitespace = m_currentSettings.TrimWhitespace;
			settings.UseTextQualifier = m_currentSettings.UseTextQualifier;

			// Any escape mode other than Backslash maps to Doubled.
			settings.EscapeMode = m_currentSettings.EscapeMode == CSVEscapeMode.Backslash ? EscapeMode.Backslash : EscapeMode.Doubled;
			settings.TextQualifier = m_currentSettings.TextQualifier;
		}

		private void ChangeColumn(GridColumn column)
		{
			m_ActiveColumn = column;
			m_TextPreviewGrid.Invalidate(false);

			// Storing AbsoluteIndex lets UpdatePreviewGrid select the same position again after
			// the grid is rebuilt.
			ColumnId = column.AbsoluteIndex;
		}

		private void m_TextPreviewGrid_MouseDown(object sender, MouseEventArgs e)
		{
			// Only hits on a column header or a row cell change the column; other areas of the
			// grid are ignored.
			GridHitInfo info = m_TextPreviewGrid.DefaultView.CalcHitInfo(e.Location) as GridHitInfo;

			if (info != null)
			{
				// if the location is in the column header or the row cell
				if (info.InColumn || info.InRowCell)
				{
					ChangeColumn(info.Column);
				}
			}
		}

		private void OnCustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
		{
			//draw BG highlighting
			if (e.Column == m_ActiveColumn)
			{
				using (Brush brush = new SolidBrush(SELECTED_COLOR))
					e.Graphics.FillRectangle(brush, e.Bounds);

				e.Appearance.ForeColor = Color.Black;
			}
		}

		/// <summary>
		/// Rectangle is a struct, so shrinking r by 3 pixels on each side leaves the caller's
		/// rectangle unchanged.
		/// </summary>
		private void DrawColumnText(ColumnHeaderCustomDrawEventArgs e, Rectangle r)
		{
			//figure out some row text positioning...
			r.Inflate(-3, 0);
			e.Appearance.DrawString
					   (
					e.Cache,
					e.Column.Caption,
					r
					);

		}

		/// <summary>
		/// Paints the whole header itself and then sets Handled: pressed headers use ControlDark,
		/// the active column uses the highlight, and others use Control.
		/// </summary>
		private void OnCustomDrawHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
		{
			//if the event doesn't end up being used...
			if (e.Column == null)
			{
				e.Handled = false;
				return;
			}

			// ReSharper disable once UnusedVariable
			int columnId = e.Column.AbsoluteIndex;

			Rectangle cellRect = e.Bounds;

			//Setup back color...
			Brush hoverBrush = SystemBrushes.ControlDark;
			Brush brush = SystemBrushes.Control;

			Brush selectedBrush = null;
			if (e.Column == m_ActiveColumn)
				brush = selectedBrush = new SolidBrush(SELECTED_COLOR);

			// Draw the button         
			e.Graphics.FillRectangle(e.Info.State == ObjectState.Pressed ? hoverBrush : brush, cellRect);
			// Only the brush created here is disposed; the system brushes are shared and must stay
			// alive.
			if (selectedBrush != null)
				selectedBrush.Dispose();

			// Draw some text...
			cellRect.Inflate(-2, -4);
			DrawColumnText(e, cellRect);

			//draw bottom border
			cellRect = e.Bounds;

			ControlPaint.DrawBorder3D(e.Graphics, cellRect, Border3DStyle.Bump, Border3DSide.Bottom);
			// The bottom bump border spans the full bounds, while the right border is inset by 2
			// pixels at the top and bottom.
			cellRect.Inflate(0, -2);
			ControlPaint.DrawBorder3D(e.Graphics, cellRect, Border3DStyle.SunkenOuter, Border3DSide.Right);
			e.Handled = true;
		}

		/// <summary>
		/// Handles both SelectedIndexChanged and Leave, so a typed format is captured as well as a
		/// chosen one.
		/// </summary>
		private void OnSelectedDateAndTimeFormat(object sender, EventArgs e)
		{
			m_DateFormat.Enabled = true;
			DateDefaultFormat = m_DateFormat.Text;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Hooks the view's header-draw, cell-draw and mouse-down handlers, plus the date box's
		/// Leave and SelectedIndexChanged handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_TextPreviewGrid = new GridControl();
			this.m_MainGridView = new GridView();
			this.m_DateFormat = new ComboBox();
			this.label1 = new Label();
			this.m_formatTitle = new Label();
			this.m_ColumnType = new TextBox();
			((ISupportInitialize)(this.m_TextPreviewGrid)).BeginInit();
			((ISupportInitialize)(this.m_MainGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// m_TextPreviewGrid
			// 
			this.m_TextPreviewGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.m_TextPreviewGrid.EmbeddedNavigator.Name = "";
			this.m_TextPreviewGrid.Location = new Point(3, 3);
			this.m_TextPreviewGrid.MainView = this.m_MainGridView;
			this.m_TextPreviewGrid.Name = "m_TextPreviewGrid";
			this.m_TextPreviewGrid.Size = new Size(608, 286);
			this.m_TextPreviewGrid.TabIndex = 5;
			this.m_TextPreviewGrid.ViewCollection.AddRange(new BaseView[] { this.m_MainGridView });
			// 
			// m_MainGridView
			// 
			this.m_MainGridView.Appearance.HorzLine.BackColor = SystemColors.ControlLight;
			this.m_MainGridView.Appearance.HorzLine.Options.UseBackColor = true;
			this.m_MainGridView.Appearance.VertLine.BackColor = SystemColors.ControlLight;
			this.m_MainGridView.Appearance.VertLine.Options.UseBackColor = true;
			this.m_MainGridView.ColumnPanelRowHeight = 25;
			this.m_MainGridView.FocusRectStyle = DrawFocusRectStyle.None;
			this.m_MainGridView.GridControl = this.m_TextPreviewGrid;
			this.m_MainGridView.HorzScrollVisibility = ScrollVisibility.Always;
			this.m_MainGridView.Name = "m_MainGridView";
			this.m_MainGridView.OptionsBehavior.AutoSelectAllInEditor = false;
			this.m_MainGridView.OptionsBehavior.Editable = false;
			this.m_MainGridView.OptionsCustomization.AllowColumnMoving = false;
			this.m_MainGridView.OptionsCustomization.AllowFilter = false;
			this.m_MainGridView.OptionsCustomization.AllowGroup = false;
			this.m_MainGridView.OptionsCustomization.AllowSort = false;
			this.m_MainGridView.OptionsMenu.EnableColumnMenu = false;
			this.m_MainGridView.OptionsMenu.EnableFooterMenu = false;
			this.m_MainGridView.OptionsMenu.EnableGroupPanelMenu = false;
			this.m_MainGridView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.m_MainGridView.OptionsSelection.EnableAppearanceFocusedRow = false;
			this.m_MainGridView.OptionsSelection.UseIndicatorForSelection = false;
			this.m_MainGridView.OptionsView.ColumnAutoWidth = false;
			this.m_MainGridView.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
			this.m_MainGridView.OptionsView.ShowGroupPanel = false;
			this.m_MainGridView.OptionsView.ShowIndicator = false;
			this.m_MainGridView.VertScrollVisibility = ScrollVisibility.Always;
			this.m_MainGridView.CustomDrawColumnHeader += new ColumnHeaderCustomDrawEventHandler(this.OnCustomDrawHeader);
			this.m_MainGridView.MouseDown += new MouseEventHandler(this.m_TextPreviewGrid_MouseDown);
			this.m_MainGridView.CustomDrawCell += new RowCellCustomDrawEventHandler(this.OnCustomDrawCell);
			// 
			// m_DateFormat
			// 
			this.m_DateFormat.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.m_DateFormat.FormattingEnabled = true;
			this.m_DateFormat.Items.AddRange(new object[] {
				"MM/dd/yy",
				"MM/dd/yyyy",
				"dd/MM/yy",
				"dd/MM/yyyy",
				"yyyy/MM/dd hh:mm:ss",
				"hh:mm:ss"});
			this.m_DateFormat.Location = new Point(261, 295);
			this.m_DateFormat.Name = "m_DateFormat";
			this.m_DateFormat.Size = new Size(121, 21);
			this.m_DateFormat.TabIndex = 22;
			this.m_DateFormat.Leave += new EventHandler(this.OnSelectedDateAndTimeFormat);
			this.m_DateFormat.SelectedIndexChanged += new EventHandler(this.OnSelectedDateAndTimeFormat);
			// 
			// label1
			// 
			this.label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.label1.AutoSize = true;
			this.label1.Location = new Point(0, 300);
			this.label1.Name = "label1";
			this.label1.Size = new Size(71, 13);
			this.label1.TabIndex = 23;
			this.label1.Text = "Column type:";
			// 
			// m_formatTitle
			// 
			this.m_formatTitle.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.m_formatTitle.AutoSize = true;
			this.m_formatTitle.Location = new Point(210, 300);
			this.m_formatTitle.Name = "m_formatTitle";
			this.m_formatTitle.Size = new Size(45, 13);
			this.m_formatTitle.TabIndex = 25;
			this.m_formatTitle.Text = "Format:";
			// 
			// m_ColumnType
			// 
			this.m_ColumnType.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.m_ColumnType.Enabled = false;
			this.m_ColumnType.Location = new Point(75, 295);
			this.m_ColumnType.Name = "m_ColumnType";
			this.m_ColumnType.Size = new Size(118, 21);
			this.m_ColumnType.TabIndex = 26;
			// 
			// CSVPage2
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.m_ColumnType);
			this.Controls.Add(this.m_formatTitle);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_DateFormat);
			this.Controls.Add(this.m_TextPreviewGrid);
			this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.MinimumSize = new Size(614, 323);
			this.Name = "CSVPage2";
			this.Size = new Size(614, 323);
			((ISupportInitialize)(this.m_TextPreviewGrid)).EndInit();
			((ISupportInitialize)(this.m_MainGridView)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
