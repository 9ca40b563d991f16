namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    partial class ConflictDecisionControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox m_ConflictIcon;
        private System.Windows.Forms.Label m_ConflictToResolve;
        private System.Windows.Forms.RadioButton m_KeepMine;
        private System.Windows.Forms.RadioButton m_TakeSourceControl;
        private System.Windows.Forms.Button m_Merge;
        private System.Windows.Forms.Label m_OrLabel;
        private InteractiveHelpAnchor mergeHelpAnchor;
        private System.Windows.Forms.Timer m_FlashTimer;
        private System.Windows.Forms.Label m_BannerHeader;
        private System.Windows.Forms.Label m_BannerText;
        private System.Windows.Forms.Panel m_BannerPanel;
        private InteractiveHelpAnchor conflictResolutionHelpAnchor;
        private System.Windows.Forms.Panel conflictResolutionPanel;
        private System.Windows.Forms.Panel centerPanel;
        private System.Windows.Forms.Label conflictLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConflictDecisionControl));
            this.m_ConflictIcon = new System.Windows.Forms.PictureBox();
            this.m_ConflictToResolve = new System.Windows.Forms.Label();
            this.m_KeepMine = new System.Windows.Forms.RadioButton();
            this.m_OrLabel = new System.Windows.Forms.Label();
            this.m_TakeSourceControl = new System.Windows.Forms.RadioButton();
            this.m_Merge = new System.Windows.Forms.Button();
            this.m_FlashTimer = new System.Windows.Forms.Timer(this.components);
            this.m_BannerHeader = new System.Windows.Forms.Label();
            this.m_BannerText = new System.Windows.Forms.Label();
            this.m_BannerPanel = new System.Windows.Forms.Panel();
            this.conflictResolutionPanel = new System.Windows.Forms.Panel();
            this.conflictLabel = new System.Windows.Forms.Label();
            this.centerPanel = new System.Windows.Forms.Panel();
            this.conflictResolutionHelpAnchor = new InteractiveHelpAnchor();
            this.mergeHelpAnchor = new InteractiveHelpAnchor();
            ((System.ComponentModel.ISupportInitialize)(this.m_ConflictIcon)).BeginInit();
            this.m_BannerPanel.SuspendLayout();
            this.conflictResolutionPanel.SuspendLayout();
            this.centerPanel.SuspendLayout();
            this.SuspendLayout();
            //
            // m_ConflictIcon
            //
            this.m_ConflictIcon.Image = ((System.Drawing.Image)(resources.GetObject("m_ConflictIcon.Image")));
            this.m_ConflictIcon.Location = new System.Drawing.Point(3, 3);
            this.m_ConflictIcon.Name = "m_ConflictIcon";
            this.m_ConflictIcon.Size = new System.Drawing.Size(24, 22);
            this.m_ConflictIcon.TabIndex = 0;
            this.m_ConflictIcon.TabStop = false;
            //
            // m_ConflictToResolve
            //
            this.m_ConflictToResolve.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_ConflictToResolve.AutoSize = true;
            this.m_ConflictToResolve.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ConflictToResolve.Location = new System.Drawing.Point(41, 22);
            this.m_ConflictToResolve.Name = "m_ConflictToResolve";
            this.m_ConflictToResolve.Size = new System.Drawing.Size(112, 13);
            this.m_ConflictToResolve.TabIndex = 0;
            this.m_ConflictToResolve.Text = "Conflict to resolve:";
            //
            // m_KeepMine
            //
            this.m_KeepMine.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_KeepMine.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_KeepMine.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_KeepMine.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_KeepMine.Location = new System.Drawing.Point(28, 0);
            this.m_KeepMine.Margin = new System.Windows.Forms.Padding(3, 3, 5, 0);
            this.m_KeepMine.Name = "m_KeepMine";
            this.m_KeepMine.Size = new System.Drawing.Size(91, 35);
            this.m_KeepMine.TabIndex = 1;
            this.m_KeepMine.TabStop = true;
            this.m_KeepMine.Text = "Keep mine";
            this.m_KeepMine.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_KeepMine.UseVisualStyleBackColor = true;
            this.m_KeepMine.CheckedChanged += new System.EventHandler(this.KeepMineCheckedChanged);
            //
            // m_OrLabel
            //
            this.m_OrLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_OrLabel.ForeColor = System.Drawing.Color.Red;
            this.m_OrLabel.Location = new System.Drawing.Point(123, 0);
            this.m_OrLabel.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.m_OrLabel.Name = "m_OrLabel";
            this.m_OrLabel.Size = new System.Drawing.Size(24, 35);
            this.m_OrLabel.TabIndex = 0;
            this.m_OrLabel.Text = "or";
            this.m_OrLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // m_TakeSourceControl
            //
            this.m_TakeSourceControl.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_TakeSourceControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TakeSourceControl.Location = new System.Drawing.Point(149, 0);
            this.m_TakeSourceControl.Margin = new System.Windows.Forms.Padding(5, 3, 3, 0);
            this.m_TakeSourceControl.Name = "m_TakeSourceControl";
            this.m_TakeSourceControl.Size = new System.Drawing.Size(88, 35);
            this.m_TakeSourceControl.TabIndex = 2;
            this.m_TakeSourceControl.TabStop = true;
            this.m_TakeSourceControl.Text = "Take theirs";
            this.m_TakeSourceControl.UseVisualStyleBackColor = true;
            this.m_TakeSourceControl.CheckedChanged += new System.EventHandler(this.TakeSourceControlCheckedChanged);
            //
            // m_Merge
            //
            this.m_Merge.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.m_Merge.AutoSize = true;
            this.m_Merge.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Merge.Location = new System.Drawing.Point(682, 6);
            this.m_Merge.Name = "m_Merge";
            this.m_Merge.Size = new System.Drawing.Size(64, 25);
            this.m_Merge.TabIndex = 4;
            this.m_Merge.Text = "Merge";
            this.m_Merge.UseVisualStyleBackColor = true;
            this.m_Merge.Click += new System.EventHandler(this.MergeClicked);
            //
            // m_FlashTimer
            //
            this.m_FlashTimer.Tick += new System.EventHandler(this.FlashTimerTick);
            //
            // m_BannerHeader
            //
            this.m_BannerHeader.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_BannerHeader.AutoSize = true;
            this.m_BannerHeader.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_BannerHeader.Location = new System.Drawing.Point(0, 2);
            this.m_BannerHeader.Name = "m_BannerHeader";
            this.m_BannerHeader.Size = new System.Drawing.Size(311, 15);
            this.m_BannerHeader.TabIndex = 0;
            this.m_BannerHeader.Text = "There is a conflicted object associated with this change";
            this.m_BannerHeader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // m_BannerText
            //
            this.m_BannerText.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_BannerText.AutoSize = true;
            this.m_BannerText.Location = new System.Drawing.Point(0, 15);
            this.m_BannerText.Name = "m_BannerText";
            this.m_BannerText.Size = new System.Drawing.Size(509, 13);
            this.m_BannerText.TabIndex = 1;
            this.m_BannerText.Text = "To make the selection, choose a conflict resolution, then perform the commit or get to completely resolve it.";
            this.m_BannerText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // m_BannerPanel
            //
            this.m_BannerPanel.Controls.Add(this.m_BannerHeader);
            this.m_BannerPanel.Controls.Add(this.m_BannerText);
            this.m_BannerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BannerPanel.Location = new System.Drawing.Point(0, 0);
            this.m_BannerPanel.Name = "m_BannerPanel";
            this.m_BannerPanel.Size = new System.Drawing.Size(771, 35);
            this.m_BannerPanel.TabIndex = 1;
            this.m_BannerPanel.Visible = false;
            //
            // conflictResolutionPanel
            //
            this.conflictResolutionPanel.Controls.Add(this.conflictLabel);
            this.conflictResolutionPanel.Controls.Add(this.centerPanel);
            this.conflictResolutionPanel.Controls.Add(this.m_ConflictIcon);
            this.conflictResolutionPanel.Controls.Add(this.m_Merge);
            this.conflictResolutionPanel.Controls.Add(this.mergeHelpAnchor);
            this.conflictResolutionPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.conflictResolutionPanel.Location = new System.Drawing.Point(0, 0);
            this.conflictResolutionPanel.Name = "conflictResolutionPanel";
            this.conflictResolutionPanel.Size = new System.Drawing.Size(771, 35);
            this.conflictResolutionPanel.TabIndex = 6;
            //
            // conflictLabel
            //
            this.conflictLabel.AutoSize = true;
            this.conflictLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.conflictLabel.Location = new System.Drawing.Point(34, 11);
            this.conflictLabel.Name = "conflictLabel";
            this.conflictLabel.Size = new System.Drawing.Size(112, 15);
            this.conflictLabel.TabIndex = 7;
            this.conflictLabel.Text = "Conflict to resolve:";
            this.conflictLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // centerPanel
            //
            this.centerPanel.Controls.Add(this.m_KeepMine);
            this.centerPanel.Controls.Add(this.m_TakeSourceControl);
            this.centerPanel.Controls.Add(this.m_OrLabel);
            this.centerPanel.Controls.Add(this.conflictResolutionHelpAnchor);
            this.centerPanel.Location = new System.Drawing.Point(255, 0);
            this.centerPanel.Name = "centerPanel";
            this.centerPanel.Size = new System.Drawing.Size(268, 35);
            this.centerPanel.TabIndex = 6;
            //
            // conflictResolutionHelpAnchor
            //
            this.conflictResolutionHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.conflictResolutionHelpAnchor.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.conflictResolutionHelpAnchor.Location = new System.Drawing.Point(238, 9);
            this.conflictResolutionHelpAnchor.MaximumSize = new System.Drawing.Size(16, 16);
            this.conflictResolutionHelpAnchor.MinimumSize = new System.Drawing.Size(16, 16);
            this.conflictResolutionHelpAnchor.Name = "conflictResolutionHelpAnchor";
            this.conflictResolutionHelpAnchor.ResourceName = "SOC_IH_ConflictDecisionControl";
            this.conflictResolutionHelpAnchor.Size = new System.Drawing.Size(16, 16);
            this.conflictResolutionHelpAnchor.TabIndex = 3;
            //
            // mergeHelpAnchor
            //
            this.mergeHelpAnchor.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.mergeHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mergeHelpAnchor.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mergeHelpAnchor.Location = new System.Drawing.Point(752, 9);
            this.mergeHelpAnchor.MaximumSize = new System.Drawing.Size(16, 16);
            this.mergeHelpAnchor.MinimumSize = new System.Drawing.Size(16, 16);
            this.mergeHelpAnchor.Name = "mergeHelpAnchor";
            this.mergeHelpAnchor.ResourceName = "SOC_IH_ConflictDecisionControlMerge";
            this.mergeHelpAnchor.Size = new System.Drawing.Size(16, 16);
            this.mergeHelpAnchor.TabIndex = 5;
            //
            // ConflictDecisionControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.conflictResolutionPanel);
            this.Controls.Add(this.m_BannerPanel);
            this.MinimumSize = new System.Drawing.Size(2, 35);
            this.Name = "ConflictDecisionControl";
            this.Size = new System.Drawing.Size(771, 35);
            this.Load += new System.EventHandler(this.ConflictDecisionControlLoad);
            this.Resize += new System.EventHandler(this.ConflictDecisionControlResize);
            ((System.ComponentModel.ISupportInitialize)(this.m_ConflictIcon)).EndInit();
            this.m_BannerPanel.ResumeLayout(false);
            this.m_BannerPanel.PerformLayout();
            this.conflictResolutionPanel.ResumeLayout(false);
            this.conflictResolutionPanel.PerformLayout();
            this.centerPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
