namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    partial class WarningsAndHighlightingPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._warnForTruncate = new System.Windows.Forms.CheckBox();
            this._showExecutionWarningsCheckbox = new System.Windows.Forms.CheckBox();
            this._treatJoinAsWhereCheckbox = new System.Windows.Forms.CheckBox();
            this._warnForCreateCheckbox = new System.Windows.Forms.CheckBox();
            this.interactiveHelpAnchor1 = new ZalriLio.SQLPrompt.CommonUI.Controls.InteractiveHelp.InteractiveHelpAnchor();
            this._highlightObjectsCheckBox = new System.Windows.Forms.CheckBox();
            this.highlightingLineDivider = new ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider();
            ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider executionWarningsLineDivider = new ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider();
            this._warnForDrop = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.Label HighlightMatchingObjectsTipLabel = new System.Windows.Forms.Label();
            executionWarningsLineDivider.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.highlightingLineDivider.SuspendLayout();
            this.SuspendLayout();
            // 
            // executionWarningsLineDivider
            // 
            executionWarningsLineDivider.AutoSize = true;
            executionWarningsLineDivider.Controls.Add(this.tableLayoutPanel1);
            executionWarningsLineDivider.Dock = System.Windows.Forms.DockStyle.Top;
            executionWarningsLineDivider.HelpFileName = null;
            executionWarningsLineDivider.LineColor = System.Drawing.SystemColors.ControlDark;
            executionWarningsLineDivider.LineText = "Execution warnings";
            executionWarningsLineDivider.Location = new System.Drawing.Point(0, 0);
            executionWarningsLineDivider.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
            executionWarningsLineDivider.Name = "executionWarningsLineDivider";
            executionWarningsLineDivider.Padding = new System.Windows.Forms.Padding(12, 5, 0, 5);
            executionWarningsLineDivider.PostImage = null;
            executionWarningsLineDivider.Size = new System.Drawing.Size(606, 160);
            executionWarningsLineDivider.TabIndex = 33;
            executionWarningsLineDivider.TabStop = false;
            executionWarningsLineDivider.Text = "Execution warnings";
            executionWarningsLineDivider.TextColor = System.Drawing.Color.Black;
            executionWarningsLineDivider.Vertical = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this._warnForTruncate, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._showExecutionWarningsCheckbox, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._treatJoinAsWhereCheckbox, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._warnForCreateCheckbox, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.interactiveHelpAnchor1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._warnForDrop, 0, 4);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(12, 24);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(580, 115);
            this.tableLayoutPanel1.TabIndex = 38;
            // 
            // _warnForTruncate
            // 
            this._warnForTruncate.AutoSize = true;
            this._warnForTruncate.Location = new System.Drawing.Point(25, 72);
            this._warnForTruncate.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            this._warnForTruncate.Name = "_warnForTruncate";
            this._warnForTruncate.Size = new System.Drawing.Size(229, 17);
            this._warnForTruncate.TabIndex = 37;
            this._warnForTruncate.Tag = "UI.ShowExecutionWarningsForTruncateStatements";
            this._warnForTruncate.Text = "Show warnings for TRUNCATE statements";
            this._warnForTruncate.UseVisualStyleBackColor = true;
            // 
            // _showExecutionWarningsCheckbox
            // 
            this._showExecutionWarningsCheckbox.AutoSize = true;
            this._showExecutionWarningsCheckbox.Checked = true;
            this._showExecutionWarningsCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._showExecutionWarningsCheckbox.Location = new System.Drawing.Point(3, 3);
            this._showExecutionWarningsCheckbox.Name = "_showExecutionWarningsCheckbox";
            this._showExecutionWarningsCheckbox.Size = new System.Drawing.Size(147, 17);
            this._showExecutionWarningsCheckbox.TabIndex = 22;
            this._showExecutionWarningsCheckbox.Tag = "UI.ShowExecutionWarnings";
            this._showExecutionWarningsCheckbox.Text = "Show execution warnings";
            this._showExecutionWarningsCheckbox.UseVisualStyleBackColor = true;
            this._showExecutionWarningsCheckbox.CheckedChanged += new System.EventHandler(this.ShowExecutionWarningsCheckboxCheckedChanged);
            // 
            // _treatJoinAsWhereCheckbox
            // 
            this._treatJoinAsWhereCheckbox.AutoSize = true;
            this._treatJoinAsWhereCheckbox.Location = new System.Drawing.Point(25, 26);
            this._treatJoinAsWhereCheckbox.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            this._treatJoinAsWhereCheckbox.Name = "_treatJoinAsWhereCheckbox";
            this._treatJoinAsWhereCheckbox.Size = new System.Drawing.Size(268, 17);
            this._treatJoinAsWhereCheckbox.TabIndex = 35;
            this._treatJoinAsWhereCheckbox.Tag = "UI.ShowExecutionWarningsForInnerJoins";
            this._treatJoinAsWhereCheckbox.Text = "Show warnings for statements with an INNER JOIN";
            this._treatJoinAsWhereCheckbox.UseVisualStyleBackColor = true;
            // 
            // _warnForCreateCheckbox
            // 
            this._warnForCreateCheckbox.AutoSize = true;
            this._warnForCreateCheckbox.Location = new System.Drawing.Point(25, 49);
            this._warnForCreateCheckbox.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            this._warnForCreateCheckbox.Name = "_warnForCreateCheckbox";
            this._warnForCreateCheckbox.Size = new System.Drawing.Size(361, 17);
            this._warnForCreateCheckbox.TabIndex = 36;
            this._warnForCreateCheckbox.Tag = "UI.ShowExecutionWarningsForProcsAndTriggers";
            this._warnForCreateCheckbox.Text = "Show warnings when creating or altering a PROCEDURE or TRIGGER";
            this._warnForCreateCheckbox.UseVisualStyleBackColor = true;
            // 
            // interactiveHelpAnchor1
            // 
            this.interactiveHelpAnchor1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.interactiveHelpAnchor1.FileName = "SPT_IH_ExecutionWarnings";
            this.interactiveHelpAnchor1.HelpFormSize = new System.Drawing.Size(0, 0);
            this.interactiveHelpAnchor1.Location = new System.Drawing.Point(392, 3);
            this.interactiveHelpAnchor1.MaximumSize = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor1.MinimumSize = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor1.Name = "interactiveHelpAnchor1";
            this.interactiveHelpAnchor1.ResourceName = "SPT_IH_ExecutionWarnings";
            this.interactiveHelpAnchor1.Size = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor1.TabIndex = 38;
            // 
            // HighlightMatchingObjectsTipLabel
            // 
            HighlightMatchingObjectsTipLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            HighlightMatchingObjectsTipLabel.ForeColor = System.Drawing.SystemColors.GrayText;
            HighlightMatchingObjectsTipLabel.Location = new System.Drawing.Point(15, 48);
            HighlightMatchingObjectsTipLabel.Margin = new System.Windows.Forms.Padding(42, 3, 0, 3);
            HighlightMatchingObjectsTipLabel.Name = "HighlightMatchingObjectsTipLabel";
            HighlightMatchingObjectsTipLabel.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
            HighlightMatchingObjectsTipLabel.Size = new System.Drawing.Size(448, 29);
            HighlightMatchingObjectsTipLabel.TabIndex = 40;
            HighlightMatchingObjectsTipLabel.Text = "When you place the caret on an object in a script, usages of that object are highl" +
    "ighted.";
            // 
            // _highlightObjectsCheckBox
            // 
            this._highlightObjectsCheckBox.AutoSize = true;
            this._highlightObjectsCheckBox.Location = new System.Drawing.Point(15, 28);
            this._highlightObjectsCheckBox.Name = "_highlightObjectsCheckBox";
            this._highlightObjectsCheckBox.Size = new System.Drawing.Size(150, 17);
            this._highlightObjectsCheckBox.TabIndex = 39;
            this._highlightObjectsCheckBox.Tag = "UI.EnableHighlightMatchingObjects";
            this._highlightObjectsCheckBox.Text = "Highlight matching objects";
            this._highlightObjectsCheckBox.UseVisualStyleBackColor = true;
            // 
            // highlightingLineDivider
            // 
            this.highlightingLineDivider.Controls.Add(this._highlightObjectsCheckBox);
            this.highlightingLineDivider.Controls.Add(HighlightMatchingObjectsTipLabel);
            this.highlightingLineDivider.Dock = System.Windows.Forms.DockStyle.Top;
            this.highlightingLineDivider.HelpFileName = null;
            this.highlightingLineDivider.LineColor = System.Drawing.SystemColors.ControlDark;
            this.highlightingLineDivider.LineText = "Highlighting";
            this.highlightingLineDivider.Location = new System.Drawing.Point(0, 160);
            this.highlightingLineDivider.Name = "highlightingLineDivider";
            this.highlightingLineDivider.Padding = new System.Windows.Forms.Padding(12, 9, 12, 12);
            this.highlightingLineDivider.PostImage = null;
            this.highlightingLineDivider.Size = new System.Drawing.Size(606, 100);
            this.highlightingLineDivider.TabIndex = 41;
            this.highlightingLineDivider.TabStop = false;
            this.highlightingLineDivider.Text = "Highlighting";
            this.highlightingLineDivider.TextColor = System.Drawing.Color.Black;
            this.highlightingLineDivider.Vertical = false;
            // 
            // _warnForDrop
            // 
            this._warnForDrop.AutoSize = true;
            this._warnForDrop.Location = new System.Drawing.Point(25, 95);
            this._warnForDrop.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            this._warnForDrop.Name = "_warnForDrop";
            this._warnForDrop.Size = new System.Drawing.Size(201, 17);
            this._warnForDrop.TabIndex = 39;
            this._warnForDrop.Tag = "UI.ShowExecutionWarningsForDropStatements";
            this._warnForDrop.Text = "Show warnings for DROP statements";
            this._warnForDrop.UseVisualStyleBackColor = true;
            // 
            // WarningsAndHighlightingPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.highlightingLineDivider);
            this.Controls.Add(executionWarningsLineDivider);
            this.Name = "WarningsAndHighlightingPage";
            this.Size = new System.Drawing.Size(606, 584);
            executionWarningsLineDivider.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.highlightingLineDivider.ResumeLayout(false);
            this.highlightingLineDivider.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private System.Windows.Forms.CheckBox _showExecutionWarningsCheckbox;
        private System.Windows.Forms.CheckBox _highlightObjectsCheckBox;
        private ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider highlightingLineDivider;
        private System.Windows.Forms.CheckBox _warnForTruncate;
        private System.Windows.Forms.CheckBox _treatJoinAsWhereCheckbox;
        private System.Windows.Forms.CheckBox _warnForCreateCheckbox;
        private ZalriLio.SQLPrompt.CommonUI.Controls.InteractiveHelp.InteractiveHelpAnchor interactiveHelpAnchor1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.CheckBox _warnForDrop;
    }
}
