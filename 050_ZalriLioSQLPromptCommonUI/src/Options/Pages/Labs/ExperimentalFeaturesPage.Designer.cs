using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.Help;
using EngineOptions = ZalriLio.SqlPrompt.Engine.EngineOptions;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Labs
{
    // 087 declares a LineDivider in the global namespace, which would hide this one.
    using LineDivider = ZalriLio.SQLPrompt.CommonUI.Controls.LineDivider;

    public class ExperimentalFeaturesPage : OptionsPageBase
    {
        private IContainer components = null;

        private Label lblInfo;
        private TableLayoutPanel tableLayoutPanel1;
        private CheckBox _automaticRefreshEnabled;
        private LineDivider lineDivider1;
        private Label ManualSuggestionsTipLabel;
        private CheckBox _refreshIntellisenseEnabled;

        public override string Title => "Experimental features";

        public override HelpContextId HelpId => HelpContextId.OptionsExperimentalFeatures;

        public ExperimentalFeaturesPage(AllOptions options) : base(options)
        {
            InitializeComponent();
        }

        protected override void PopulateUi()
        {
            EngineOptions engineOptions = _options.Engine;

            _refreshIntellisenseEnabled.Checked = engineOptions.RefreshSsmsIntellisense;

            _automaticRefreshEnabled.Checked = engineOptions.IsAutoRefreshEnabled;

            _refreshIntellisenseEnabled.CheckedChanged += UpdateOptionsFromUi;
            _automaticRefreshEnabled.CheckedChanged += UpdateOptionsFromUi;
        }

        private void UpdateOptionsFromUi(object sender, EventArgs e)
        {
            _options.Engine.RefreshSsmsIntellisense = _refreshIntellisenseEnabled.Checked;
            _options.Engine.IsAutoRefreshEnabled = _automaticRefreshEnabled.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Label _labelRefreshIntellisenseHint;

            lblInfo = new Label();
            tableLayoutPanel1 = new TableLayoutPanel();
            lineDivider1 = new LineDivider();
            _refreshIntellisenseEnabled = new CheckBox();
            _automaticRefreshEnabled = new CheckBox();
            ManualSuggestionsTipLabel = new Label();
            _labelRefreshIntellisenseHint = new Label();
            tableLayoutPanel1.SuspendLayout();
            lineDivider1.SuspendLayout();
            this.SuspendLayout();
            // 
            // RefreshIntellisenseTipLabel
            // 
            _labelRefreshIntellisenseHint.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _labelRefreshIntellisenseHint.ForeColor = SystemColors.GrayText;
            _labelRefreshIntellisenseHint.Location = new Point(15, 96);
            _labelRefreshIntellisenseHint.Margin = new Padding(42, 3, 0, 3);
            _labelRefreshIntellisenseHint.Name = "RefreshIntellisenseTipLabel";
            _labelRefreshIntellisenseHint.Padding = new Padding(16, 0, 0, 0);
            _labelRefreshIntellisenseHint.Size = new Size(619, 29);
            _labelRefreshIntellisenseHint.TabIndex = 29;
            _labelRefreshIntellisenseHint.Text = "Use this to keep underlined errors in a script up to date (eg invalid object names)";
            // 
            // lblInfo
            // 
            lblInfo.AutoSize = true;
            lblInfo.Location = new Point(6, 6);
            lblInfo.Name = "lblInfo";
            lblInfo.Size = new Size(417, 13);
            lblInfo.TabIndex = 3;
            lblInfo.Text = "SQL Prompt Labs features are still in development so they may run slowly or have bugs.";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(lineDivider1, 0, 0);
            tableLayoutPanel1.Location = new Point(3, 22);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(640, 344);
            tableLayoutPanel1.TabIndex = 5;
            // 
            // lineDivider1
            // 
            lineDivider1.Controls.Add(_labelRefreshIntellisenseHint);
            lineDivider1.Controls.Add(_refreshIntellisenseEnabled);
            lineDivider1.Controls.Add(_automaticRefreshEnabled);
            lineDivider1.Controls.Add(ManualSuggestionsTipLabel);
            lineDivider1.Dock = DockStyle.Top;
            lineDivider1.HelpFileName = null;
            lineDivider1.LineColor = SystemColors.ControlDark;
            lineDivider1.LineText = "Features";
            lineDivider1.Location = new Point(3, 3);
            lineDivider1.Name = "lineDivider1";
            lineDivider1.Padding = new Padding(12, 9, 12, 12);
            lineDivider1.PostImage = null;
            lineDivider1.Size = new Size(634, 341);
            lineDivider1.TabIndex = 1;
            lineDivider1.TabStop = false;
            lineDivider1.Text = "Features";
            lineDivider1.TextColor = Color.Black;
            lineDivider1.Vertical = false;
            // 
            // _refreshIntellisenseEnabled
            // 
            _refreshIntellisenseEnabled.AutoSize = true;
            _refreshIntellisenseEnabled.Location = new Point(15, 76);
            _refreshIntellisenseEnabled.Name = "_refreshIntellisenseEnabled";
            _refreshIntellisenseEnabled.Size = new Size(336, 17);
            _refreshIntellisenseEnabled.TabIndex = 27;
            _refreshIntellisenseEnabled.Tag = "Engine.RefreshSsmsIntellisense";
            _refreshIntellisenseEnabled.Text = "Refresh Microsoft IntelliSense cache when refreshing suggestions";
            _refreshIntellisenseEnabled.UseVisualStyleBackColor = true;
            // 
            // _automaticRefreshEnabled
            // 
            _automaticRefreshEnabled.AutoSize = true;
            _automaticRefreshEnabled.Location = new Point(15, 21);
            _automaticRefreshEnabled.Name = "_automaticRefreshEnabled";
            _automaticRefreshEnabled.Size = new Size(182, 17);
            _automaticRefreshEnabled.TabIndex = 10;
            _automaticRefreshEnabled.Tag = "Engine.IsAutoRefreshEnabled";
            _automaticRefreshEnabled.Text = "Automatically refresh suggestions";
            _automaticRefreshEnabled.UseVisualStyleBackColor = true;
            // 
            // ManualSuggestionsTipLabel
            // 
            ManualSuggestionsTipLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ManualSuggestionsTipLabel.ForeColor = SystemColors.GrayText;
            ManualSuggestionsTipLabel.Location = new Point(15, 41);
            ManualSuggestionsTipLabel.Margin = new Padding(42, 3, 0, 3);
            ManualSuggestionsTipLabel.Name = "ManualSuggestionsTipLabel";
            ManualSuggestionsTipLabel.Padding = new Padding(16, 0, 0, 0);
            ManualSuggestionsTipLabel.Size = new Size(619, 29);
            ManualSuggestionsTipLabel.TabIndex = 13;
            ManualSuggestionsTipLabel.Text = "Refreshes suggestions when SQL Prompt detects a change to a connected database";
            // 
            // ExperimentalFeaturesPage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(lblInfo);
            this.Controls.Add(tableLayoutPanel1);
            this.Name = "ExperimentalFeaturesPage";
            this.Size = new Size(646, 369);
            tableLayoutPanel1.ResumeLayout(false);
            lineDivider1.ResumeLayout(false);
            lineDivider1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
