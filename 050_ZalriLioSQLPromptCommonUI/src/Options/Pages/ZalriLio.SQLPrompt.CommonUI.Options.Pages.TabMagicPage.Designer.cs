using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.InteractiveHelp;
using ZalriLio.SQLPrompt.CommonUI.Options.Controls;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    public partial class TabMagicPage
    {
        IContainer components = null;
        CheckBox _restoreTabsCheckBox;
        Label label1;
        Label _tabsToRestoreLabel;
        CheckBox _reconnectTabsCheckBox;
        CheckBox _enableTabHistoryCheckBox;
        LineDivider _tabSizeDivider;
        LineDivider _restoreTabsDivider;
        InteractiveHelpIcon interactiveHelp;
        MaximumTabsToOpenComboBox _tabsToRestoreComboBox;
        TabSizeComboBox _maximumSizeComboBox;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this._tabSizeDivider = new LineDivider();
            this.label1 = new Label();
            this._maximumSizeComboBox = new TabSizeComboBox();
            this._restoreTabsDivider = new LineDivider();
            this._restoreTabsCheckBox = new CheckBox();
            this._tabsToRestoreComboBox = new MaximumTabsToOpenComboBox();
            this._tabsToRestoreLabel = new Label();
            this._reconnectTabsCheckBox = new CheckBox();
            this.interactiveHelp = new InteractiveHelpIcon();
            this._enableTabHistoryCheckBox = new CheckBox();
            var pageLayoutPanel = new TableLayoutPanel();
            var maximumTabSizeLabel = new Label();
            pageLayoutPanel.SuspendLayout();
            this._tabSizeDivider.SuspendLayout();
            this._restoreTabsDivider.SuspendLayout();
            this.SuspendLayout();
            // 
            // pageLayoutPanel
            // 
            pageLayoutPanel.ColumnCount = 1;
            pageLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            pageLayoutPanel.Controls.Add(this._tabSizeDivider, 0, 1);
            pageLayoutPanel.Controls.Add(this._restoreTabsDivider, 0, 2);
            pageLayoutPanel.Controls.Add(this._enableTabHistoryCheckBox, 0, 0);
            pageLayoutPanel.Dock = DockStyle.Fill;
            pageLayoutPanel.Location = new Point(0, 0);
            pageLayoutPanel.Margin = new Padding(6, 6, 6, 6);
            pageLayoutPanel.Name = "pageLayoutPanel";
            pageLayoutPanel.RowCount = 5;
            pageLayoutPanel.RowStyles.Add(new RowStyle());
            pageLayoutPanel.RowStyles.Add(new RowStyle());
            pageLayoutPanel.RowStyles.Add(new RowStyle());
            pageLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            pageLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            pageLayoutPanel.Size = new Size(1102, 544);
            pageLayoutPanel.TabIndex = 1;
            // 
            // _tabSizeDivider
            // 
            this._tabSizeDivider.Controls.Add(this.label1);
            this._tabSizeDivider.Controls.Add(this._maximumSizeComboBox);
            this._tabSizeDivider.Controls.Add(maximumTabSizeLabel);
            this._tabSizeDivider.Dock = DockStyle.Top;
            this._tabSizeDivider.HelpFileName = null;
            this._tabSizeDivider.LineColor = SystemColors.ControlDark;
            this._tabSizeDivider.LineText = "Tab size";
            this._tabSizeDivider.Location = new Point(6, 45);
            this._tabSizeDivider.Margin = new Padding(6, 6, 6, 6);
            this._tabSizeDivider.Name = "_tabSizeDivider";
            this._tabSizeDivider.Padding = new Padding(22, 10, 0, 10);
            this._tabSizeDivider.PostImage = null;
            this._tabSizeDivider.Size = new Size(1090, 128);
            this._tabSizeDivider.TabIndex = 0;
            this._tabSizeDivider.TabStop = false;
            this._tabSizeDivider.Text = "Tab size";
            this._tabSizeDivider.TextColor = Color.Black;
            this._tabSizeDivider.Vertical = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = SystemColors.Control;
            this.label1.ForeColor = SystemColors.ControlDarkDark;
            this.label1.Location = new Point(28, 80);
            this.label1.Margin = new Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(357, 15);
            this.label1.TabIndex = 2;
            this.label1.Text = "Tabs larger than the maximum size won\'t be stored in the history";
            // 
            // _maximumSizeComboBox
            // 
            this._maximumSizeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._maximumSizeComboBox.FormattingEnabled = true;
            this._maximumSizeComboBox.Location = new Point(209, 36);
            this._maximumSizeComboBox.Margin = new Padding(6, 6, 6, 6);
            this._maximumSizeComboBox.Name = "_maximumSizeComboBox";
            this._maximumSizeComboBox.Size = new Size(117, 32);
            this._maximumSizeComboBox.TabIndex = 1;
            this._maximumSizeComboBox.SizeInBytes = 1024L * 1024L;   // 1 MB is default
            this._maximumSizeComboBox.Tag = "TabMagicOptions.MaximumQuerySize";
            // 
            // maximumTabSizeLabel
            // 
            maximumTabSizeLabel.AutoSize = true;
            maximumTabSizeLabel.Location = new Point(28, 40);
            maximumTabSizeLabel.Margin = new Padding(6, 0, 6, 0);
            maximumTabSizeLabel.Name = "maximumTabSizeLabel";
            maximumTabSizeLabel.Size = new Size(111, 15);
            maximumTabSizeLabel.TabIndex = 0;
            maximumTabSizeLabel.Text = "Maximum tab size:";
            // 
            // _restoreTabsDivider
            // 
            this._restoreTabsDivider.Controls.Add(this._restoreTabsCheckBox);
            this._restoreTabsDivider.Controls.Add(this._tabsToRestoreComboBox);
            this._restoreTabsDivider.Controls.Add(this._tabsToRestoreLabel);
            this._restoreTabsDivider.Controls.Add(this._reconnectTabsCheckBox);
            this._restoreTabsDivider.Controls.Add(this.interactiveHelp);
            this._restoreTabsDivider.Dock = DockStyle.Top;
            this._restoreTabsDivider.HelpFileName = null;
            this._restoreTabsDivider.LineColor = SystemColors.ControlDark;
            this._restoreTabsDivider.LineText = "Open tabs";
            this._restoreTabsDivider.Location = new Point(6, 185);
            this._restoreTabsDivider.Margin = new Padding(6, 6, 6, 6);
            this._restoreTabsDivider.Name = "_restoreTabsDivider";
            this._restoreTabsDivider.Padding = new Padding(22, 10, 0, 10);
            this._restoreTabsDivider.PostImage = null;
            this._restoreTabsDivider.Size = new Size(1090, 266);
            this._restoreTabsDivider.TabIndex = 1;
            this._restoreTabsDivider.TabStop = false;
            this._restoreTabsDivider.Text = "Open tabs";
            this._restoreTabsDivider.TextColor = Color.Black;
            this._restoreTabsDivider.Vertical = false;
            // 
            // _restoreTabsCheckBox
            // 
            this._restoreTabsCheckBox.AutoSize = true;
            this._restoreTabsCheckBox.Location = new Point(28, 38);
            this._restoreTabsCheckBox.Margin = new Padding(6, 6, 6, 6);
            this._restoreTabsCheckBox.Name = "_restoreTabsCheckBox";
            this._restoreTabsCheckBox.Size = new Size(378, 21);
            this._restoreTabsCheckBox.TabIndex = 0;
            this._restoreTabsCheckBox.Tag = "TabMagicOptions.OpenTabsOnStartup";
            this._restoreTabsCheckBox.Text = "Restore open tabs when SQL Server Management Studio starts";
            this._restoreTabsCheckBox.UseVisualStyleBackColor = true;
            this._restoreTabsCheckBox.CheckedChanged += this._restoreTabsCheckBox_CheckedChanged;
            // 
            // _tabsToRestoreComboBox
            // 
            this._tabsToRestoreComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._tabsToRestoreComboBox.FormattingEnabled = true;
            this._tabsToRestoreComboBox.Location = new Point(404, 80);
            this._tabsToRestoreComboBox.Margin = new Padding(6, 6, 6, 6);
            this._tabsToRestoreComboBox.MaximumTabsToOpen = 20;
            this._tabsToRestoreComboBox.Name = "_tabsToRestoreComboBox";
            this._tabsToRestoreComboBox.Size = new Size(117, 32);
            this._tabsToRestoreComboBox.TabIndex = 1;
            this._tabsToRestoreComboBox.Tag = "TabMagicOptions.MaximumNumberOfTabsToRestore";
            // 
            // _tabsToRestoreLabel
            // 
            this._tabsToRestoreLabel.AutoSize = true;
            this._tabsToRestoreLabel.Location = new Point(57, 84);
            this._tabsToRestoreLabel.Margin = new Padding(6, 0, 6, 0);
            this._tabsToRestoreLabel.Name = "_tabsToRestoreLabel";
            this._tabsToRestoreLabel.Size = new Size(205, 15);
            this._tabsToRestoreLabel.TabIndex = 2;
            this._tabsToRestoreLabel.Text = "Maximum number of tabs to restore:";
            // 
            // _reconnectTabsCheckBox
            // 
            this._reconnectTabsCheckBox.AutoSize = true;
            this._reconnectTabsCheckBox.Checked = true;
            this._reconnectTabsCheckBox.CheckState = CheckState.Checked;
            this._reconnectTabsCheckBox.Location = new Point(28, 132);
            this._reconnectTabsCheckBox.Margin = new Padding(6, 6, 6, 6);
            this._reconnectTabsCheckBox.Name = "_reconnectTabsCheckBox";
            this._reconnectTabsCheckBox.Size = new Size(236, 21);
            this._reconnectTabsCheckBox.TabIndex = 2;
            this._reconnectTabsCheckBox.Tag = "TabMagicOptions.ReconnectTabs";
            this._reconnectTabsCheckBox.Text = "Automatically reconnect restored tabs";
            this._reconnectTabsCheckBox.UseVisualStyleBackColor = true;
            // 
            // interactiveHelp
            // 
            this.interactiveHelp.Anchor = AnchorStyles.Left;
            this.interactiveHelp.Cursor = Cursors.Hand;
            this.interactiveHelp.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.interactiveHelp.FormSize = new Size(300, 350);
            this.interactiveHelp.Location = new Point(491, 132);
            this.interactiveHelp.Margin = new Padding(8, 8, 8, 12);
            this.interactiveHelp.MaximumSize = new Size(30, 30);
            this.interactiveHelp.MinimumSize = new Size(30, 30);
            this.interactiveHelp.Name = "interactiveHelp";
            this.interactiveHelp.Padding = new Padding(13, 6, 6, 6);
            this.interactiveHelp.ResourceName = "ReconnectTabs";
            this.interactiveHelp.Size = new Size(30, 30);
            this.interactiveHelp.TabIndex = 3;
            // 
            // _enableTabHistoryCheckBox
            // 
            this._enableTabHistoryCheckBox.AutoSize = true;
            this._enableTabHistoryCheckBox.Location = new Point(6, 6);
            this._enableTabHistoryCheckBox.Margin = new Padding(6, 6, 6, 12);
            this._enableTabHistoryCheckBox.Name = "_enableTabHistoryCheckBox";
            this._enableTabHistoryCheckBox.Size = new Size(130, 21);
            this._enableTabHistoryCheckBox.TabIndex = 2;
            this._enableTabHistoryCheckBox.Tag = "TabMagicOptions.Enabled";
            this._enableTabHistoryCheckBox.Text = "Enable tab history";
            this._enableTabHistoryCheckBox.UseVisualStyleBackColor = true;
            this._enableTabHistoryCheckBox.CheckedChanged += this._enableTabHistoryCheckBox_CheckedChanged;
            // 
            // TabMagicPage
            // 
            this.AutoScaleDimensions = new SizeF(11F, 24F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(pageLayoutPanel);
            this.Margin = new Padding(6, 6, 6, 6);
            this.Name = "TabMagicPage";
            this.Size = new Size(1102, 544);
            pageLayoutPanel.ResumeLayout(false);
            pageLayoutPanel.PerformLayout();
            this._tabSizeDivider.ResumeLayout(false);
            this._tabSizeDivider.PerformLayout();
            this._restoreTabsDivider.ResumeLayout(false);
            this._restoreTabsDivider.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
