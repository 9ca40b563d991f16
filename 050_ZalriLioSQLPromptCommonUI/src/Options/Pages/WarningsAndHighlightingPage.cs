/*
 * Options page that shows five execution-warning checkboxes and one highlighting checkbox, and
 * keeps them in step with the UI section of the shared options object. PopulateUi copies option
 * values into the boxes and then wires UpdateOptionsFromUi, so later clicks write all six values
 * back at once. A separate handler, wired once in InitializeComponent, enables the four warning
 * sub-options only while the master box is checked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SQLPrompt.CommonUI.InteractiveHelp;
using ZalriLio.SqlPrompt.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
	public class WarningsAndHighlightingPage : OptionsPageBase
	{
		public override string Title => "Warnings & highlighting";
		public override HelpContextId HelpId => HelpContextId.OptionsWarningsAndHighlights;

		public WarningsAndHighlightingPage(AllOptions options) : base(options)
		{
			InitializeComponent();
		}

		protected override void PopulateUi()
		{
			var uiOptions = _options.UI;

			// Detaching first stops each Checked assignment below from running UpdateOptionsFromUi
			// mid-load, which would copy the other boxes' stale values into the options. The
			// paired -= and += also leave exactly one subscription however often RefreshData
			// reloads.
			_showExecutionWarningsCheckbox.CheckedChanged -= UpdateOptionsFromUi;
			_treatJoinAsWhereCheckbox.CheckedChanged -= UpdateOptionsFromUi;
			_warnForCreateCheckbox.CheckedChanged -= UpdateOptionsFromUi;
			_warnForDrop.CheckedChanged -= UpdateOptionsFromUi;
			_warnForTruncate.CheckedChanged -= UpdateOptionsFromUi;

			// A change here still fires ShowExecutionWarningsCheckboxCheckedChanged, so loading
			// false disables the sub-options. The designer starts this box checked, so loading
			// true raises no event.
			_showExecutionWarningsCheckbox.Checked = uiOptions.ShowExecutionWarnings;
			_treatJoinAsWhereCheckbox.Checked = uiOptions.ShowExecutionWarningsForInnerJoins;
			_warnForCreateCheckbox.Checked = uiOptions.ShowExecutionWarningsForProcsAndTriggers;
			_warnForDrop.Checked = uiOptions.ShowExecutionWarningsForDropStatements;
			_warnForTruncate.Checked = uiOptions.ShowExecutionWarningsForTruncateStatements;

			_showExecutionWarningsCheckbox.CheckedChanged += UpdateOptionsFromUi;
			_treatJoinAsWhereCheckbox.CheckedChanged += UpdateOptionsFromUi;
			_warnForCreateCheckbox.CheckedChanged += UpdateOptionsFromUi;
			_warnForDrop.CheckedChanged += UpdateOptionsFromUi;
			_warnForTruncate.CheckedChanged += UpdateOptionsFromUi;

			_highlightObjectsCheckBox.CheckedChanged -= UpdateOptionsFromUi;
			_highlightObjectsCheckBox.Checked = uiOptions.EnableHighlightMatchingObjects;
			_highlightObjectsCheckBox.CheckedChanged += UpdateOptionsFromUi;
		}

		/// <summary>
		/// Writes all six options whichever box raised the event, so sender and e are not used.
		/// </summary>
		void UpdateOptionsFromUi(object sender, EventArgs e)
		{
			_options.UI.ShowExecutionWarnings = _showExecutionWarningsCheckbox.Checked;
			_options.UI.ShowExecutionWarningsForInnerJoins = _treatJoinAsWhereCheckbox.Checked;
			_options.UI.ShowExecutionWarningsForProcsAndTriggers = _warnForCreateCheckbox.Checked;
			_options.UI.ShowExecutionWarningsForDropStatements = _warnForDrop.Checked;
			_options.UI.ShowExecutionWarningsForTruncateStatements = _warnForTruncate.Checked;
			_options.UI.EnableHighlightMatchingObjects = _highlightObjectsCheckBox.Checked;
		}

		/// <summary>
		/// Disabled sub-options keep their checked state, and UpdateOptionsFromUi still writes it
		/// back.
		/// </summary>
		void ShowExecutionWarningsCheckboxCheckedChanged(object sender, EventArgs e)
		{
			_treatJoinAsWhereCheckbox.Enabled = _showExecutionWarningsCheckbox.Checked;
			_warnForCreateCheckbox.Enabled = _showExecutionWarningsCheckbox.Checked;
			_warnForTruncate.Enabled = _showExecutionWarningsCheckbox.Checked;
			_warnForDrop.Enabled = _showExecutionWarningsCheckbox.Checked;
		}

		public override void RefreshData()
		{
			PopulateUi();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private IContainer components;
		private CheckBox _highlightObjectsCheckBox;
		private CheckBox _showExecutionWarningsCheckbox;
		private CheckBox _treatJoinAsWhereCheckbox;
		private CheckBox _warnForCreateCheckbox;
		private CheckBox _warnForDrop;
		private CheckBox _warnForTruncate;
		private ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider highlightingLineDivider;
		private InteractiveHelpIcon interactiveHelp;
		private TableLayoutPanel tableLayoutPanel1;

		/// <summary>
		/// Designer layout with two top-docked sections, execution warnings in a two-column,
		/// five-row table and highlighting below it.
		/// </summary>
		private void InitializeComponent()
		{
			tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			_warnForTruncate = new System.Windows.Forms.CheckBox();
			_showExecutionWarningsCheckbox = new System.Windows.Forms.CheckBox();
			_treatJoinAsWhereCheckbox = new System.Windows.Forms.CheckBox();
			_warnForCreateCheckbox = new System.Windows.Forms.CheckBox();
			interactiveHelp = new ZalriLio.SQLPrompt.CommonUI.InteractiveHelp.InteractiveHelpIcon();
			_warnForDrop = new System.Windows.Forms.CheckBox();
			_highlightObjectsCheckBox = new System.Windows.Forms.CheckBox();
			highlightingLineDivider = new ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider();
			var lineDivider1 = new ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider();
			var label4 = new System.Windows.Forms.Label();
			lineDivider1.SuspendLayout();
			tableLayoutPanel1.SuspendLayout();
			highlightingLineDivider.SuspendLayout();
			SuspendLayout();
			// 
			// executionWarningsLineDivider
			// 
			lineDivider1.AutoSize = true;
			lineDivider1.Controls.Add(tableLayoutPanel1);
			lineDivider1.Dock = System.Windows.Forms.DockStyle.Top;
			lineDivider1.HelpFileName = null;
			lineDivider1.LineColor = System.Drawing.SystemColors.ControlDark;
			lineDivider1.LineText = "Execution warnings";
			lineDivider1.Location = new System.Drawing.Point(0, 0);
			lineDivider1.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
			lineDivider1.Name = "executionWarningsLineDivider";
			lineDivider1.Padding = new System.Windows.Forms.Padding(12, 5, 0, 5);
			lineDivider1.PostImage = null;
			lineDivider1.Size = new System.Drawing.Size(606, 160);
			lineDivider1.TabIndex = 33;
			lineDivider1.TabStop = false;
			lineDivider1.Text = "Execution warnings";
			lineDivider1.TextColor = System.Drawing.Color.Black;
			lineDivider1.Vertical = false;
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 2;
			tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tableLayoutPanel1.Controls.Add(_warnForTruncate, 0, 3);
			tableLayoutPanel1.Controls.Add(_showExecutionWarningsCheckbox, 0, 0);
			tableLayoutPanel1.Controls.Add(_treatJoinAsWhereCheckbox, 0, 1);
			tableLayoutPanel1.Controls.Add(_warnForCreateCheckbox, 0, 2);
			tableLayoutPanel1.Controls.Add(interactiveHelp, 1, 0);
			tableLayoutPanel1.Controls.Add(_warnForDrop, 0, 4);
			tableLayoutPanel1.Location = new System.Drawing.Point(12, 24);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 5;
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel1.Size = new System.Drawing.Size(580, 115);
			tableLayoutPanel1.TabIndex = 38;
			// 
			// _warnForTruncate
			// 
			_warnForTruncate.AutoSize = true;
			_warnForTruncate.Location = new System.Drawing.Point(25, 72);
			_warnForTruncate.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
			_warnForTruncate.Name = "_warnForTruncate";
			_warnForTruncate.Size = new System.Drawing.Size(229, 17);
			_warnForTruncate.TabIndex = 37;
			_warnForTruncate.Tag = "UI.ShowExecutionWarningsForTruncateStatements";
			_warnForTruncate.Text = "Show warnings for TRUNCATE statements";
			_warnForTruncate.UseVisualStyleBackColor = true;
			// 
			// _showExecutionWarningsCheckbox
			// 
			_showExecutionWarningsCheckbox.AutoSize = true;
			_showExecutionWarningsCheckbox.Checked = true;
			_showExecutionWarningsCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
			_showExecutionWarningsCheckbox.Location = new System.Drawing.Point(3, 3);
			_showExecutionWarningsCheckbox.Name = "_showExecutionWarningsCheckbox";
			_showExecutionWarningsCheckbox.Size = new System.Drawing.Size(147, 17);
			_showExecutionWarningsCheckbox.TabIndex = 22;
			_showExecutionWarningsCheckbox.Tag = "UI.ShowExecutionWarnings";
			_showExecutionWarningsCheckbox.Text = "Show execution warnings";
			_showExecutionWarningsCheckbox.UseVisualStyleBackColor = true;
			_showExecutionWarningsCheckbox.CheckedChanged += ShowExecutionWarningsCheckboxCheckedChanged;
			// 
			// _treatJoinAsWhereCheckbox
			// 
			_treatJoinAsWhereCheckbox.AutoSize = true;
			_treatJoinAsWhereCheckbox.Location = new System.Drawing.Point(25, 26);
			_treatJoinAsWhereCheckbox.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
			_treatJoinAsWhereCheckbox.Name = "_treatJoinAsWhereCheckbox";
			_treatJoinAsWhereCheckbox.Size = new System.Drawing.Size(268, 17);
			_treatJoinAsWhereCheckbox.TabIndex = 35;
			_treatJoinAsWhereCheckbox.Tag = "UI.ShowExecutionWarningsForInnerJoins";
			_treatJoinAsWhereCheckbox.Text = "Show warnings for statements with an INNER JOIN";
			_treatJoinAsWhereCheckbox.UseVisualStyleBackColor = true;
			// 
			// _warnForCreateCheckbox
			// 
			_warnForCreateCheckbox.AutoSize = true;
			_warnForCreateCheckbox.Location = new System.Drawing.Point(25, 49);
			_warnForCreateCheckbox.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
			_warnForCreateCheckbox.Name = "_warnForCreateCheckbox";
			_warnForCreateCheckbox.Size = new System.Drawing.Size(361, 17);
			_warnForCreateCheckbox.TabIndex = 36;
			_warnForCreateCheckbox.Tag = "UI.ShowExecutionWarningsForProcsAndTriggers";
			_warnForCreateCheckbox.Text = "Show warnings when creating or altering a PROCEDURE or TRIGGER";
			_warnForCreateCheckbox.UseVisualStyleBackColor = true;
			// 
			// interactiveHelp
			// 
			interactiveHelp.Cursor = System.Windows.Forms.Cursors.Hand;
			interactiveHelp.Location = new System.Drawing.Point(392, 3);
			interactiveHelp.Margin = new System.Windows.Forms.Padding(1);
			interactiveHelp.MaximumSize = new System.Drawing.Size(16, 16);
			interactiveHelp.MinimumSize = new System.Drawing.Size(16, 16);
			interactiveHelp.Name = "interactiveHelp";
			interactiveHelp.ResourceName = "ExecutionWarnings";
			interactiveHelp.Size = new System.Drawing.Size(14, 14);
			interactiveHelp.TabIndex = 38;
			// 
			// _warnForDrop
			// 
			_warnForDrop.AutoSize = true;
			_warnForDrop.Location = new System.Drawing.Point(25, 95);
			_warnForDrop.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
			_warnForDrop.Name = "_warnForDrop";
			_warnForDrop.Size = new System.Drawing.Size(201, 17);
			_warnForDrop.TabIndex = 39;
			_warnForDrop.Tag = "UI.ShowExecutionWarningsForDropStatements";
			_warnForDrop.Text = "Show warnings for DROP statements";
			_warnForDrop.UseVisualStyleBackColor = true;
			// 
			// label4
			// 
			label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			label4.ForeColor = System.Drawing.SystemColors.GrayText;
			label4.Location = new System.Drawing.Point(15, 48);
			label4.Margin = new System.Windows.Forms.Padding(42, 3, 0, 3);
			label4.Name = "HighlightMatchingObjectsTipLabel";
			label4.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
			label4.Size = new System.Drawing.Size(448, 29);
			label4.TabIndex = 40;
			label4.Text = "When you place the caret on an object in a script, usages of that object are high" +
    "lighted.";
			// 
			// _highlightObjectsCheckBox
			// 
			_highlightObjectsCheckBox.AutoSize = true;
			_highlightObjectsCheckBox.Location = new System.Drawing.Point(15, 28);
			_highlightObjectsCheckBox.Name = "_highlightObjectsCheckBox";
			_highlightObjectsCheckBox.Size = new System.Drawing.Size(150, 17);
			_highlightObjectsCheckBox.TabIndex = 39;
			_highlightObjectsCheckBox.Tag = "UI.EnableHighlightMatchingObjects";
			_highlightObjectsCheckBox.Text = "Highlight matching objects";
			_highlightObjectsCheckBox.UseVisualStyleBackColor = true;
			// 
			// highlightingLineDivider
			// 
			highlightingLineDivider.Controls.Add(_highlightObjectsCheckBox);
			highlightingLineDivider.Controls.Add(label4);
			highlightingLineDivider.Dock = System.Windows.Forms.DockStyle.Top;
			highlightingLineDivider.HelpFileName = null;
			highlightingLineDivider.LineColor = System.Drawing.SystemColors.ControlDark;
			highlightingLineDivider.LineText = "Highlighting";
			highlightingLineDivider.Location = new System.Drawing.Point(0, 160);
			highlightingLineDivider.Name = "highlightingLineDivider";
			highlightingLineDivider.Padding = new System.Windows.Forms.Padding(12, 9, 12, 12);
			highlightingLineDivider.PostImage = null;
			highlightingLineDivider.Size = new System.Drawing.Size(606, 100);
			highlightingLineDivider.TabIndex = 41;
			highlightingLineDivider.TabStop = false;
			highlightingLineDivider.Text = "Highlighting";
			highlightingLineDivider.TextColor = System.Drawing.Color.Black;
			highlightingLineDivider.Vertical = false;
			// 
			// WarningsAndHighlightingPage
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(highlightingLineDivider);
			Controls.Add(lineDivider1);
			Name = "WarningsAndHighlightingPage";
			Size = new System.Drawing.Size(606, 584);
			lineDivider1.ResumeLayout(false);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			highlightingLineDivider.ResumeLayout(false);
			highlightingLineDivider.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
