/*
 * Edits a script's text in a query window that the query window manager opens, with this control
 * as the window's decoration. The decoration shows the script's file name and a save button.
 * CreateDecoratedQueryWindow opens that window. Saving takes the active query window's text, trims
 * trailing whitespace, closes the window without saving, and passes the text to OnSaved
 * subscribers. The control itself writes no file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
	internal class PrePostScriptEditor : UserControl
	{
		private readonly IQueryWindowManager m_QueryWindowManager;
		private readonly IDatabaseConnection m_DatabaseConnection;
		private readonly string m_ScriptPath;
		/// <summary>
		/// This is the text the query window opens with. The script path supplies only the shown
		/// file name and the window title.
		/// </summary>
		private readonly string m_InitialContents;

		private IContainer components;
		private TableLayoutPanel tableLayoutPanel1;
		private HoneycombButton m_SaveButton;
		private Label label1;
		private TextBox m_NameTextBox;

		public event Action<string> OnSaved;

		internal PrePostScriptEditor(IQueryWindowManager queryWindowManager, IDatabaseConnection databaseConnection, string scriptPath, string initialContents)
		{
			InitializeComponent();

			m_QueryWindowManager = queryWindowManager;
			m_DatabaseConnection = databaseConnection;
			m_ScriptPath = scriptPath;
			m_InitialContents = initialContents;
			// The read-only box shows just the file name, e.g. Post.sql for a path ending in that
			// name.
			m_NameTextBox.Text = Path.GetFileName(m_ScriptPath);
		}

		internal void CreateDecoratedQueryWindow()
		{
			// The window title is the file name without its extension, e.g. Post for Post.sql.
			m_QueryWindowManager.CreateDecoratedQueryWindow(
                this, m_InitialContents, m_DatabaseConnection, Path.GetFileNameWithoutExtension(m_ScriptPath));
		}

		private void OnSaveButton_Click(object sender, EventArgs e)
		{
        	var contents = m_QueryWindowManager.GetActiveQueryWindowText().TrimEnd();	// Trailing whitespace at the end of the script means that subsequent comparisons will fail.
		    // The text is captured before the window is closed, and it reaches callers only
		    // through OnSaved.
		    m_QueryWindowManager.CloseWithoutSaving(this);

            // With no subscribers the captured text is discarded.
            if (OnSaved == null) return;
		    OnSaved(contents);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			tableLayoutPanel1 = new TableLayoutPanel();
			m_SaveButton = new HoneycombButton();
			label1 = new Label();
			m_NameTextBox = new TextBox();
			tableLayoutPanel1.SuspendLayout();
			SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 3;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 105F));
			tableLayoutPanel1.Controls.Add(m_SaveButton, 2, 0);
			tableLayoutPanel1.Controls.Add(label1, 0, 0);
			tableLayoutPanel1.Controls.Add(m_NameTextBox, 1, 0);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new Point(0, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 2;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			tableLayoutPanel1.Size = new Size(728, 60);
			tableLayoutPanel1.TabIndex = 0;
			// 
			// m_SaveButton
			// 
			m_SaveButton.Anchor = AnchorStyles.Right;
			m_SaveButton.ButtonStyle = HoneycombButtonStyle.Primary;
			m_SaveButton.Location = new Point(628, 5);
			m_SaveButton.Margin = new Padding(5);
			m_SaveButton.Name = "m_SaveButton";
			m_SaveButton.Size = new Size(95, 30);
			m_SaveButton.TabIndex = 2;
			m_SaveButton.Text = "Save and close";
			m_SaveButton.UseVisualStyleBackColor = true;
			m_SaveButton.Click += new EventHandler(OnSaveButton_Click);
			// 
			// label1
			// 
			label1.Anchor = AnchorStyles.Left;
			label1.AutoSize = true;
			label1.Location = new Point(5, 13);
			label1.Margin = new Padding(5);
			label1.Name = "label1";
			label1.Size = new Size(35, 13);
			label1.TabIndex = 3;
			label1.Text = "Name";
			label1.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// m_NameTextBox
			// 
			m_NameTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			m_NameTextBox.Location = new Point(85, 10);
			m_NameTextBox.Margin = new Padding(5);
			m_NameTextBox.MaxLength = 200;
			m_NameTextBox.Name = "m_NameTextBox";
			m_NameTextBox.ReadOnly = true;
			m_NameTextBox.Size = new Size(533, 20);
			m_NameTextBox.TabIndex = 4;
			// 
			// PrePostScriptEditor
			// 
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			Controls.Add(tableLayoutPanel1);
			Name = "PrePostScriptEditor";
			Size = new Size(728, 60);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			ResumeLayout(false);
		}
	}
}
