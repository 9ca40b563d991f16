namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    partial class TabMagicPage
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
            if(disposing && (components != null))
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
            this._tabSizeDivider = new ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider();
            this.label1 = new System.Windows.Forms.Label();
            this._maximumSizeComboBox = new ZalriLio.SQLPrompt.CommonUI.Options.Controls.TabSizeComboBox();
            this._restoreTabsDivider = new ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider();
            this._restoreTabsCheckBox = new System.Windows.Forms.CheckBox();
            this._tabsToRestoreComboBox = new ZalriLio.SQLPrompt.CommonUI.Options.Controls.MaximumTabsToOpenComboBox();
            this._tabsToRestoreLabel = new System.Windows.Forms.Label();
            this._reconnectTabsCheckBox = new System.Windows.Forms.CheckBox();
            this.interactiveHelpAnchor1 = new ZalriLio.SQLPrompt.CommonUI.Controls.InteractiveHelp.InteractiveHelpAnchor();
            this._enableTabHistoryCheckBox = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.TableLayoutPanel pageLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.Label maximumTabSizeLabel = new System.Windows.Forms.Label();
            pageLayoutPanel.SuspendLayout();
            this._tabSizeDivider.SuspendLayout();
            this._restoreTabsDivider.SuspendLayout();
            this.SuspendLayout();
            // 
            // pageLayoutPanel
            // 
            pageLayoutPanel.ColumnCount = 1;
            pageLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            pageLayoutPanel.Controls.Add(this._tabSizeDivider, 0, 1);
            pageLayoutPanel.Controls.Add(this._restoreTabsDivider, 0, 2);
            pageLayoutPanel.Controls.Add(this._enableTabHistoryCheckBox, 0, 0);
            pageLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            pageLayoutPanel.Location = new System.Drawing.Point(0, 0);
            pageLayoutPanel.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            pageLayoutPanel.Name = "pageLayoutPanel";
            pageLayoutPanel.RowCount = 5;
            pageLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            pageLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            pageLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            pageLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            pageLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            pageLayoutPanel.Size = new System.Drawing.Size(1002, 567);
            pageLayoutPanel.TabIndex = 1;
            // 
            // _tabSizeDivider
            // 
            this._tabSizeDivider.Controls.Add(this.label1);
            this._tabSizeDivider.Controls.Add(this._maximumSizeComboBox);
            this._tabSizeDivider.Controls.Add(maximumTabSizeLabel);
            this._tabSizeDivider.Dock = System.Windows.Forms.DockStyle.Top;
            this._tabSizeDivider.HelpFileName = null;
            this._tabSizeDivider.LineColor = System.Drawing.SystemColors.ControlDark;
            this._tabSizeDivider.LineText = "Tab size";
            this._tabSizeDivider.Location = new System.Drawing.Point(5, 54);
            this._tabSizeDivider.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this._tabSizeDivider.Name = "_tabSizeDivider";
            this._tabSizeDivider.Padding = new System.Windows.Forms.Padding(20, 10, 0, 10);
            this._tabSizeDivider.PostImage = null;
            this._tabSizeDivider.Size = new System.Drawing.Size(992, 133);
            this._tabSizeDivider.TabIndex = 0;
            this._tabSizeDivider.TabStop = false;
            this._tabSizeDivider.Text = "Tab size";
            this._tabSizeDivider.TextColor = System.Drawing.Color.Black;
            this._tabSizeDivider.Vertical = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            this.label1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label1.Location = new System.Drawing.Point(25, 83);
            this.label1.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(523, 25);
            this.label1.TabIndex = 2;
            this.label1.Text = "Tabs larger than the maximum size won\'t be stored in the history";
            // 
            // _maximumSizeComboBox
            // 
            this._maximumSizeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._maximumSizeComboBox.FormattingEnabled = true;
            this._maximumSizeComboBox.Location = new System.Drawing.Point(190, 37);
            this._maximumSizeComboBox.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this._maximumSizeComboBox.Name = "_maximumSizeComboBox";
            this._maximumSizeComboBox.Size = new System.Drawing.Size(107, 33);
            this._maximumSizeComboBox.SizeInBytes = 1048576;
            this._maximumSizeComboBox.TabIndex = 1;
            this._maximumSizeComboBox.Tag = "TabMagicOptions.MaximumQuerySize";
            // 
            // maximumTabSizeLabel
            // 
            maximumTabSizeLabel.AutoSize = true;
            maximumTabSizeLabel.Location = new System.Drawing.Point(25, 42);
            maximumTabSizeLabel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            maximumTabSizeLabel.Name = "maximumTabSizeLabel";
            maximumTabSizeLabel.Size = new System.Drawing.Size(160, 25);
            maximumTabSizeLabel.TabIndex = 0;
            maximumTabSizeLabel.Text = "Maximum tab size:";
            // 
            // _restoreTabsDivider
            // 
            this._restoreTabsDivider.Controls.Add(this._restoreTabsCheckBox);
            this._restoreTabsDivider.Controls.Add(this._tabsToRestoreComboBox);
            this._restoreTabsDivider.Controls.Add(this._tabsToRestoreLabel);
            this._restoreTabsDivider.Controls.Add(this._reconnectTabsCheckBox);
            this._restoreTabsDivider.Controls.Add(this.interactiveHelpAnchor1);
            this._restoreTabsDivider.Dock = System.Windows.Forms.DockStyle.Top;
            this._restoreTabsDivider.HelpFileName = null;
            this._restoreTabsDivider.LineColor = System.Drawing.SystemColors.ControlDark;
            this._restoreTabsDivider.LineText = "Open tabs";
            this._restoreTabsDivider.Location = new System.Drawing.Point(5, 199);
            this._restoreTabsDivider.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this._restoreTabsDivider.Name = "_restoreTabsDivider";
            this._restoreTabsDivider.Padding = new System.Windows.Forms.Padding(20, 10, 0, 10);
            this._restoreTabsDivider.PostImage = null;
            this._restoreTabsDivider.Size = new System.Drawing.Size(992, 277);
            this._restoreTabsDivider.TabIndex = 1;
            this._restoreTabsDivider.TabStop = false;
            this._restoreTabsDivider.Text = "Open tabs";
            this._restoreTabsDivider.TextColor = System.Drawing.Color.Black;
            this._restoreTabsDivider.Vertical = false;
            // 
            // _restoreTabsCheckBox
            // 
            this._restoreTabsCheckBox.AutoSize = true;
            this._restoreTabsCheckBox.Location = new System.Drawing.Point(25, 40);
            this._restoreTabsCheckBox.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this._restoreTabsCheckBox.Name = "_restoreTabsCheckBox";
            this._restoreTabsCheckBox.Size = new System.Drawing.Size(534, 29);
            this._restoreTabsCheckBox.TabIndex = 0;
            this._restoreTabsCheckBox.Tag = "TabMagicOptions.OpenTabsOnStartup";
            this._restoreTabsCheckBox.Text = "Restore open tabs when SQL Server Management Studio starts";
            this._restoreTabsCheckBox.UseVisualStyleBackColor = true;
            this._restoreTabsCheckBox.CheckedChanged += new System.EventHandler(this._restoreTabsCheckBox_CheckedChanged);
            // 
            // _tabsToRestoreComboBox
            // 
            this._tabsToRestoreComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._tabsToRestoreComboBox.FormattingEnabled = true;
            this._tabsToRestoreComboBox.Location = new System.Drawing.Point(367, 83);
            this._tabsToRestoreComboBox.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this._tabsToRestoreComboBox.MaximumTabsToOpen = 20;
            this._tabsToRestoreComboBox.Name = "_tabsToRestoreComboBox";
            this._tabsToRestoreComboBox.Size = new System.Drawing.Size(107, 33);
            this._tabsToRestoreComboBox.TabIndex = 1;
            this._tabsToRestoreComboBox.Tag = "TabMagicOptions.MaximumNumberOfTabsToRestore";
            // 
            // _tabsToRestoreLabel
            // 
            this._tabsToRestoreLabel.AutoSize = true;
            this._tabsToRestoreLabel.Location = new System.Drawing.Point(52, 88);
            this._tabsToRestoreLabel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this._tabsToRestoreLabel.Name = "_tabsToRestoreLabel";
            this._tabsToRestoreLabel.Size = new System.Drawing.Size(305, 25);
            this._tabsToRestoreLabel.TabIndex = 2;
            this._tabsToRestoreLabel.Text = "Maximum number of tabs to restore:";
            // 
            // _reconnectTabsCheckBox
            // 
            this._reconnectTabsCheckBox.AutoSize = true;
            this._reconnectTabsCheckBox.Checked = true;
            this._reconnectTabsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._reconnectTabsCheckBox.Location = new System.Drawing.Point(25, 138);
            this._reconnectTabsCheckBox.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this._reconnectTabsCheckBox.Name = "_reconnectTabsCheckBox";
            this._reconnectTabsCheckBox.Size = new System.Drawing.Size(338, 29);
            this._reconnectTabsCheckBox.TabIndex = 2;
            this._reconnectTabsCheckBox.Tag = "TabMagicOptions.ReconnectTabs";
            this._reconnectTabsCheckBox.Text = "Automatically reconnect restored tabs";
            this._reconnectTabsCheckBox.UseVisualStyleBackColor = true;
            // 
            // interactiveHelpAnchor1
            // 
            this.interactiveHelpAnchor1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.interactiveHelpAnchor1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.interactiveHelpAnchor1.FileName = "SPT_IH_TabHistoryReconnectTabs";
            this.interactiveHelpAnchor1.FormSize = new System.Drawing.Size(300, 350);
            this.interactiveHelpAnchor1.HelpFormSize = new System.Drawing.Size(0, 0);
            this.interactiveHelpAnchor1.Location = new System.Drawing.Point(373, 138);
            this.interactiveHelpAnchor1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.interactiveHelpAnchor1.MaximumSize = new System.Drawing.Size(27, 31);
            this.interactiveHelpAnchor1.MinimumSize = new System.Drawing.Size(27, 31);
            this.interactiveHelpAnchor1.Name = "interactiveHelpAnchor1";
            this.interactiveHelpAnchor1.Padding = new System.Windows.Forms.Padding(12, 6, 5, 6);
            this.interactiveHelpAnchor1.ResourceName = "SPT_IH_TabHistoryReconnectTabs";
            this.interactiveHelpAnchor1.Size = new System.Drawing.Size(27, 31);
            this.interactiveHelpAnchor1.TabIndex = 3;
            // 
            // _enableTabHistoryCheckBox
            // 
            this._enableTabHistoryCheckBox.AutoSize = true;
            this._enableTabHistoryCheckBox.Location = new System.Drawing.Point(5, 6);
            this._enableTabHistoryCheckBox.Margin = new System.Windows.Forms.Padding(5, 6, 5, 13);
            this._enableTabHistoryCheckBox.Name = "_enableTabHistoryCheckBox";
            this._enableTabHistoryCheckBox.Size = new System.Drawing.Size(180, 29);
            this._enableTabHistoryCheckBox.TabIndex = 2;
            this._enableTabHistoryCheckBox.Tag = "TabMagicOptions.Enabled";
            this._enableTabHistoryCheckBox.Text = "Enable tab history";
            this._enableTabHistoryCheckBox.UseVisualStyleBackColor = true;
            this._enableTabHistoryCheckBox.CheckedChanged += new System.EventHandler(this._enableTabHistoryCheckBox_CheckedChanged);
            // 
            // TabMagicPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(pageLayoutPanel);
            this.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.Name = "TabMagicPage";
            this.Size = new System.Drawing.Size(1002, 567);
            pageLayoutPanel.ResumeLayout(false);
            pageLayoutPanel.PerformLayout();
            this._tabSizeDivider.ResumeLayout(false);
            this._tabSizeDivider.PerformLayout();
            this._restoreTabsDivider.ResumeLayout(false);
            this._restoreTabsDivider.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox _restoreTabsCheckBox;
        private ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider _tabSizeDivider;
        private ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider _restoreTabsDivider;
        private ZalriLio.SQLPrompt.CommonUI.Controls.InteractiveHelp.InteractiveHelpAnchor interactiveHelpAnchor1;
        private ZalriLio.SQLPrompt.CommonUI.Options.Controls.MaximumTabsToOpenComboBox _tabsToRestoreComboBox;
        private System.Windows.Forms.Label _tabsToRestoreLabel;
        private System.Windows.Forms.CheckBox _reconnectTabsCheckBox;
        private System.Windows.Forms.CheckBox _enableTabHistoryCheckBox;
        private Options.Controls.TabSizeComboBox _maximumSizeComboBox;
        private System.Windows.Forms.Label label1;
    }
}
