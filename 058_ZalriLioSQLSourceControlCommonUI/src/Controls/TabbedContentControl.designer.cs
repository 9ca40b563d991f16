namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
	partial class TabbedContentControl
	{
		
		private System.ComponentModel.IContainer components = null;
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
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
            this.m_TabControl = new ZalriLio.SQLSourceControl.CommonUI.Tabs.TabControlEx();
            this.m_SetupTab = new System.Windows.Forms.Panel();
            this.m_LockingTab = new System.Windows.Forms.Panel();
            this.m_MigrationsTab = new System.Windows.Forms.Panel();
            this.m_PrePostScriptsTab = new System.Windows.Forms.Panel();
            this.m_GetLatestTab = new System.Windows.Forms.Panel();
            this.m_CommitTab = new System.Windows.Forms.Panel();
            this.m_MessageLabel = new System.Windows.Forms.Label();
            this.m_TabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_TabControl
            // 
            this.m_TabControl.Controls.Add(this.m_SetupTab);
            this.m_TabControl.Controls.Add(this.m_LockingTab);
            this.m_TabControl.Controls.Add(this.m_MigrationsTab);
            this.m_TabControl.Controls.Add(this.m_PrePostScriptsTab);
            this.m_TabControl.Controls.Add(this.m_GetLatestTab);
            this.m_TabControl.Controls.Add(this.m_CommitTab);
            this.m_TabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TabControl.Location = new System.Drawing.Point(0, 0);
            this.m_TabControl.Name = "m_TabControl";
            this.m_TabControl.SelectedIndex = 4;
            this.m_TabControl.Size = new System.Drawing.Size(286, 121);
            this.m_TabControl.TabIndex = 0;
            // 
            // m_SetupTab
            // 
            this.m_SetupTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SetupTab.Location = new System.Drawing.Point(0, 0);
            this.m_SetupTab.Margin = new System.Windows.Forms.Padding(0);
            this.m_SetupTab.Name = "m_SetupTab";
            this.m_SetupTab.Size = new System.Drawing.Size(1000, 465);
            this.m_SetupTab.TabIndex = 4;
            // 
            // m_LockingTab
            // 
            this.m_LockingTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_LockingTab.Location = new System.Drawing.Point(0, 0);
            this.m_LockingTab.Margin = new System.Windows.Forms.Padding(0);
            this.m_LockingTab.Name = "m_LockingTab";
            this.m_LockingTab.Size = new System.Drawing.Size(1000, 465);
            this.m_LockingTab.TabIndex = 3;
            // 
            // m_MigrationsTab
            // 
            this.m_MigrationsTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_MigrationsTab.Location = new System.Drawing.Point(0, 0);
            this.m_MigrationsTab.Margin = new System.Windows.Forms.Padding(0);
            this.m_MigrationsTab.Name = "m_MigrationsTab";
            this.m_MigrationsTab.Size = new System.Drawing.Size(1000, 465);
            this.m_MigrationsTab.TabIndex = 2;
            // 
            // m_PrePostScriptsTab
            // 
            this.m_PrePostScriptsTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_PrePostScriptsTab.Location = new System.Drawing.Point(0, 0);
            this.m_PrePostScriptsTab.Margin = new System.Windows.Forms.Padding(0);
            this.m_PrePostScriptsTab.Name = "m_PrePostScriptsTab";
            this.m_PrePostScriptsTab.Size = new System.Drawing.Size(1000, 465);
            this.m_PrePostScriptsTab.TabIndex = 0;
            // 
            // m_GetLatestTab
            // 
            this.m_GetLatestTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_GetLatestTab.Location = new System.Drawing.Point(0, 0);
            this.m_GetLatestTab.Margin = new System.Windows.Forms.Padding(0);
            this.m_GetLatestTab.Name = "m_GetLatestTab";
            this.m_GetLatestTab.Size = new System.Drawing.Size(286, 121);
            this.m_GetLatestTab.TabIndex = 1;
            // 
            // m_CommitTab
            // 
            this.m_CommitTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_CommitTab.Location = new System.Drawing.Point(0, 0);
            this.m_CommitTab.Margin = new System.Windows.Forms.Padding(0);
            this.m_CommitTab.Name = "m_CommitTab";
            this.m_CommitTab.Size = new System.Drawing.Size(286, 121);
            this.m_CommitTab.TabIndex = 0;
            // 
            // m_MessageLabel
            // 
            this.m_MessageLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_MessageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_MessageLabel.Font = new System.Drawing.Font("Segoe UI", 13F);
            this.m_MessageLabel.ForeColor = System.Drawing.Color.White;
            this.m_MessageLabel.Location = new System.Drawing.Point(0, 0);
            this.m_MessageLabel.Name = "m_MessageLabel";
            this.m_MessageLabel.Size = new System.Drawing.Size(286, 121);
            this.m_MessageLabel.TabIndex = 0;
            this.m_MessageLabel.Text = "Tool is disabled";
            this.m_MessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_MessageLabel.Visible = false;
            // 
            // TabbedContentControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_MessageLabel);
            this.Controls.Add(this.m_TabControl);
            this.Name = "TabbedContentControl";
            this.Size = new System.Drawing.Size(286, 121);
            this.m_TabControl.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		
		#endregion
		
		private ZalriLio.SQLSourceControl.CommonUI.Tabs.TabControlEx m_TabControl;
		private System.Windows.Forms.Label m_MessageLabel;
		private System.Windows.Forms.Panel m_CommitTab;
		private System.Windows.Forms.Panel m_GetLatestTab;
		private System.Windows.Forms.Panel m_MigrationsTab;
		private System.Windows.Forms.Panel m_LockingTab;
		private System.Windows.Forms.Panel m_SetupTab;
		private System.Windows.Forms.Panel m_PrePostScriptsTab;
	}
}
