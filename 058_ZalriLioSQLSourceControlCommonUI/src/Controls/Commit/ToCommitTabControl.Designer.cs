namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit
{
    partial class ToCommitTabControl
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
            this.components = new System.ComponentModel.Container();
            this.m_ToolTipController = new System.Windows.Forms.ToolTip(this.components);
            this.m_ToCommitChangeSetViewerControl = new ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.ToCommitChangeSetViewerControl();
            this.m_VersionControlSystemCheckInPanel = new ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.VersionControlSystemCheckInPanel();
            this.m_WorkingFolderCheckInPanel = new ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.WorkingFolderCheckInPanel();
            this.m_DatabaseAndBranchNameControl = new ZalriLio.SQLSourceControl.CommonUI.Controls.DatabaseAndBranchNameControl();
            this.m_RefreshButtonControl = new ZalriLio.SQLSourceControl.CommonUI.Controls.RefreshButtonControl();
            this.m_CommitNotificationsControl = new ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications.CommitNotificationsContainerControl();
            this.SuspendLayout();

            // m_VersionControlSystemCheckInPanel
            this.m_VersionControlSystemCheckInPanel.Visible = false;
            this.m_VersionControlSystemCheckInPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_VersionControlSystemCheckInPanel.Location = new System.Drawing.Point(0, 0);
            this.m_VersionControlSystemCheckInPanel.TabIndex = 0;

            // m_WorkingFolderCheckInPanel
            this.m_WorkingFolderCheckInPanel.Visible = false;
            this.m_WorkingFolderCheckInPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_WorkingFolderCheckInPanel.Location = new System.Drawing.Point(0, 0);
            this.m_WorkingFolderCheckInPanel.TabIndex = 0;

            //
            // m_ToCommitChangeSetViewerControl
            //
            this.m_ToCommitChangeSetViewerControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ToCommitChangeSetViewerControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ToCommitChangeSetViewerControl.Location = new System.Drawing.Point(0, 87);
            this.m_ToCommitChangeSetViewerControl.Name = "m_ToCommitChangeSetViewerControl";
            this.m_ToCommitChangeSetViewerControl.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.m_ToCommitChangeSetViewerControl.Size = new System.Drawing.Size(1000, 413);
            this.m_ToCommitChangeSetViewerControl.TabIndex = 3;
            // 
            // m_DatabaseAndBranchNameControl
            // 
            this.m_DatabaseAndBranchNameControl.BackColor = System.Drawing.Color.White;
            this.m_DatabaseAndBranchNameControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_DatabaseAndBranchNameControl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DatabaseAndBranchNameControl.ForeColor = System.Drawing.Color.Silver;
            this.m_DatabaseAndBranchNameControl.Location = new System.Drawing.Point(0, 0);
            this.m_DatabaseAndBranchNameControl.Name = "m_DatabaseAndBranchNameControl";
            this.m_DatabaseAndBranchNameControl.Size = new System.Drawing.Size(300, 28);
            this.m_DatabaseAndBranchNameControl.TabIndex = 4;

            //
            // m_CommitNotificationsControl
            //
            this.m_CommitNotificationsControl.AutoSize = true;
            this.m_CommitNotificationsControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_CommitNotificationsControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_CommitNotificationsControl.Location = new System.Drawing.Point(0, 0);
            this.m_CommitNotificationsControl.TabIndex = 5;

            //
            // m_RefreshButtonControl
            //
            this.m_RefreshButtonControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_RefreshButtonControl.Location = new System.Drawing.Point(0, 0);

            // 
            // ToolTipController
            // 
            this.m_ToolTipController.AutoPopDelay = 32767;
            this.m_ToolTipController.InitialDelay = 500;
            this.m_ToolTipController.ReshowDelay = 100;
            // 
            // ToCommitTabControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_ToCommitChangeSetViewerControl);
            this.Controls.Add(this.m_RefreshButtonControl);
            this.Controls.Add(this.m_CommitNotificationsControl);
            this.Controls.Add(this.m_VersionControlSystemCheckInPanel);
            this.Controls.Add(this.m_WorkingFolderCheckInPanel);
            this.Controls.Add(this.m_DatabaseAndBranchNameControl);
            this.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.Name = "ToCommitTabControl";
            this.Size = new System.Drawing.Size(1000, 500);
            this.VisibleChanged += new System.EventHandler(this.ToCommitTabControlVisibleChanged);
            this.ResumeLayout(false);
        }

        #endregion

        private ToCommitChangeSetViewerControl m_ToCommitChangeSetViewerControl;
        private System.Windows.Forms.ToolTip m_ToolTipController;
        private DatabaseAndBranchNameControl m_DatabaseAndBranchNameControl;
        private RefreshButtonControl m_RefreshButtonControl;
        private Notifications.CommitNotificationsContainerControl
            m_CommitNotificationsControl;
        private VersionControlSystemCheckInPanel m_VersionControlSystemCheckInPanel;
        private WorkingFolderCheckInPanel m_WorkingFolderCheckInPanel;
    }
}
