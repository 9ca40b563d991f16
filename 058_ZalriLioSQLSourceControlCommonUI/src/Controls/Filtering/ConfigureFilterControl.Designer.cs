namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Filtering
{
    partial class ConfigureFilterControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer m_SplitContainer;
        private System.Windows.Forms.Label m_HelpLabel;
        private ZalriLio.SQLSourceControl.CommonUI.Controls.InteractiveHelpAnchor m_InteractiveHelp;
        private RuleBuilderControl m_RuleBuilderControl;
        private FilterChooserControl m_FilterChooserControl;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_HelpLabel = new System.Windows.Forms.Label();
            this.m_InteractiveHelp = new ZalriLio.SQLSourceControl.CommonUI.Controls.InteractiveHelpAnchor();
            this.m_SplitContainer = new System.Windows.Forms.SplitContainer();
            this.m_FilterChooserControl = new ZalriLio.SQLSourceControl.CommonUI.Controls.Filtering.FilterChooserControl();
            this.m_RuleBuilderControl = new ZalriLio.SQLSourceControl.CommonUI.Controls.Filtering.RuleBuilderControl();
            var instructionsPanel = new System.Windows.Forms.Panel();
            instructionsPanel.SuspendLayout();
            this.m_SplitContainer.Panel1.SuspendLayout();
            this.m_SplitContainer.Panel2.SuspendLayout();
            this.m_SplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // instructionsPanel
            // 
            instructionsPanel.Controls.Add(this.m_HelpLabel);
            instructionsPanel.Controls.Add(this.m_InteractiveHelp);
            instructionsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            instructionsPanel.Location = new System.Drawing.Point(0, 0);
            instructionsPanel.Name = "instructionsPanel";
            instructionsPanel.Size = new System.Drawing.Size(905, 39);
            instructionsPanel.TabIndex = 4;
            // 
            // m_HelpLabel
            // 
            this.m_HelpLabel.AutoSize = true;
            this.m_HelpLabel.Location = new System.Drawing.Point(6, 9);
            this.m_HelpLabel.Name = "m_HelpLabel";
            this.m_HelpLabel.Size = new System.Drawing.Size(429, 13);
            this.m_HelpLabel.TabIndex = 1;
            this.m_HelpLabel.Text = "Only included objects are shown on the Commit tab, the Get latest tab, or when you undo.";
            // 
            // m_InteractiveHelp
            // 
            this.m_InteractiveHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_InteractiveHelp.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_InteractiveHelp.Location = new System.Drawing.Point(441, 8);
            this.m_InteractiveHelp.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_InteractiveHelp.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_InteractiveHelp.Name = "m_InteractiveHelp";
            this.m_InteractiveHelp.ResourceName = "SOC_IH_ConfigureFiltering";
            this.m_InteractiveHelp.Size = new System.Drawing.Size(16, 16);
            this.m_InteractiveHelp.TabIndex = 3;
            // 
            // m_SplitContainer
            // 
            this.m_SplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_SplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SplitContainer.Location = new System.Drawing.Point(0, 39);
            this.m_SplitContainer.Name = "m_SplitContainer";
            this.m_SplitContainer.Panel1.Controls.Add(this.m_FilterChooserControl);
            this.m_SplitContainer.Panel2.Controls.Add(this.m_RuleBuilderControl);
            this.m_SplitContainer.Size = new System.Drawing.Size(905, 515);
            this.m_SplitContainer.SplitterDistance = 158;
            this.m_SplitContainer.TabIndex = 0;
            this.m_SplitContainer.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
            this.m_SplitContainer.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            // 
            // m_FilterChooserControl
            // 
            this.m_FilterChooserControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_FilterChooserControl.Location = new System.Drawing.Point(0, 0);
            this.m_FilterChooserControl.Name = "m_FilterChooserControl";
            this.m_FilterChooserControl.TabIndex = 0;
            // 
            // m_RuleBuilderControl
            // 
            this.m_RuleBuilderControl.BackColor = System.Drawing.SystemColors.Window;
            this.m_RuleBuilderControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_RuleBuilderControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_RuleBuilderControl.Location = new System.Drawing.Point(0, 0);
            this.m_RuleBuilderControl.Margin = new System.Windows.Forms.Padding(0);
            this.m_RuleBuilderControl.Name = "m_RuleBuilderControl";
            this.m_RuleBuilderControl.TabIndex = 0;
            // 
            // ConfigureFilterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.m_SplitContainer);
            this.Controls.Add(instructionsPanel);
            this.MinimumSize = new System.Drawing.Size(650, 300);
            this.Name = "ConfigureFilterControl";
            this.Size = new System.Drawing.Size(905, 554);
            instructionsPanel.ResumeLayout(false);
            instructionsPanel.PerformLayout();
            this.m_SplitContainer.Panel1.ResumeLayout(false);
            this.m_SplitContainer.Panel2.ResumeLayout(false);
            this.m_SplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
