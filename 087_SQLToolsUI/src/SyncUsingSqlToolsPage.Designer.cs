internal partial class SyncUsingSqlToolsPage
{
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.CheckBox m_BackupTakeSnapshot;
	private System.Windows.Forms.CheckBox m_LaunchFolderAfterSync;
	private System.Windows.Forms.CheckBox m_SaveCopyOfSyncScript;
	private System.Windows.Forms.CheckBox m_CheckOutFiles;
	private ZalriLio.SQLToolsUI.Common.SpecifyFileLocationControl m_ScriptFileLocation;
	private System.Windows.Forms.Label m_BackupTakeSnapshotDesc;
	private System.Windows.Forms.CheckBox m_CompareAfterSync;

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
        this.m_BackupTakeSnapshot = new System.Windows.Forms.CheckBox();
        this.m_LaunchFolderAfterSync = new System.Windows.Forms.CheckBox();
        this.m_SaveCopyOfSyncScript = new System.Windows.Forms.CheckBox();
        this.m_CheckOutFiles = new System.Windows.Forms.CheckBox();
        this.m_ScriptFileLocation = new ZalriLio.SQLToolsUI.Common.SpecifyFileLocationControl();
        this.m_BackupTakeSnapshotDesc = new System.Windows.Forms.Label();
        this.m_CompareAfterSync = new System.Windows.Forms.CheckBox();
        this.SuspendLayout();
        // 
        // m_BackupTakeSnapshot
        // 
        this.m_BackupTakeSnapshot.Location = new System.Drawing.Point(40, 37);
        this.m_BackupTakeSnapshot.Name = "m_BackupTakeSnapshot";
        this.m_BackupTakeSnapshot.Size = new System.Drawing.Size(358, 29);
        this.m_BackupTakeSnapshot.TabIndex = 4;
        this.m_BackupTakeSnapshot.Text = "&Back up target before synchronization";
        this.m_BackupTakeSnapshot.UseVisualStyleBackColor = true;
        this.m_BackupTakeSnapshot.CheckedChanged += new System.EventHandler(this.m_BackupTakeSnapshot_CheckedChanged);
        // 
        // m_LaunchFolderAfterSync
        // 
        this.m_LaunchFolderAfterSync.Location = new System.Drawing.Point(40, 124);
        this.m_LaunchFolderAfterSync.Name = "m_LaunchFolderAfterSync";
        this.m_LaunchFolderAfterSync.Size = new System.Drawing.Size(358, 29);
        this.m_LaunchFolderAfterSync.TabIndex = 5;
        this.m_LaunchFolderAfterSync.Text = "&Show files in Explorer after synchronization";
        this.m_LaunchFolderAfterSync.UseVisualStyleBackColor = true;
        // 
        // m_SaveCopyOfSyncScript
        // 
        this.m_SaveCopyOfSyncScript.Location = new System.Drawing.Point(40, 167);
        this.m_SaveCopyOfSyncScript.Name = "m_SaveCopyOfSyncScript";
        this.m_SaveCopyOfSyncScript.Size = new System.Drawing.Size(358, 29);
        this.m_SaveCopyOfSyncScript.TabIndex = 6;
        this.m_SaveCopyOfSyncScript.Text = "S&ave a copy of the synchronization script:";
        this.m_SaveCopyOfSyncScript.UseVisualStyleBackColor = true;
        this.m_SaveCopyOfSyncScript.CheckedChanged += new System.EventHandler(this.m_SaveCopyOfSyncScript_CheckedChanged);
        // 
        // m_CheckOutFiles
        // 
        this.m_CheckOutFiles.Location = new System.Drawing.Point(40, 167);
        this.m_CheckOutFiles.Name = "m_CheckOutFiles";
        this.m_CheckOutFiles.Size = new System.Drawing.Size(358, 29);
        this.m_CheckOutFiles.TabIndex = 6;
        this.m_CheckOutFiles.Text = "Chec&k files out from source control before modifying";
        this.m_CheckOutFiles.UseVisualStyleBackColor = true;
        this.m_CheckOutFiles.Visible = false;
        // 
        // m_ScriptFileLocation
        // 
        this.m_ScriptFileLocation.BackColor = System.Drawing.SystemColors.Window;
        this.m_ScriptFileLocation.Enabled = false;
        this.m_ScriptFileLocation.Extension = ".sql";
        this.m_ScriptFileLocation.FileNameLabelMargin = new System.Windows.Forms.Padding(0, 0, 3, 0);
        this.m_ScriptFileLocation.LabelColumnWidth = 0F;
        this.m_ScriptFileLocation.Location = new System.Drawing.Point(55, 207);
        this.m_ScriptFileLocation.Margin = new System.Windows.Forms.Padding(4);
        this.m_ScriptFileLocation.Name = "m_ScriptFileLocation";
        this.m_ScriptFileLocation.PathLabelMargin = new System.Windows.Forms.Padding(0, 0, 3, 0);
        this.m_ScriptFileLocation.Size = new System.Drawing.Size(542, 80);
        this.m_ScriptFileLocation.TabIndex = 7;
        this.m_ScriptFileLocation.FileChanged += new System.EventHandler(this.OnScriptFileChanged);
        // 
        // m_BackupTakeSnapshotDesc
        // 
        this.m_BackupTakeSnapshotDesc.AutoSize = true;
        this.m_BackupTakeSnapshotDesc.ForeColor = System.Drawing.SystemColors.GrayText;
        this.m_BackupTakeSnapshotDesc.Location = new System.Drawing.Point(56, 60);
        this.m_BackupTakeSnapshotDesc.Name = "m_BackupTakeSnapshotDesc";
        this.m_BackupTakeSnapshotDesc.Size = new System.Drawing.Size(141, 13);
        this.m_BackupTakeSnapshotDesc.TabIndex = 8;
        this.m_BackupTakeSnapshotDesc.Text = "Backup Take Snapshot Desc";
        // 
        // m_CompareAfterSync
        // 
        this.m_CompareAfterSync.Location = new System.Drawing.Point(40, 87);
        this.m_CompareAfterSync.Name = "m_CompareAfterSync";
        this.m_CompareAfterSync.Size = new System.Drawing.Size(358, 29);
        this.m_CompareAfterSync.TabIndex = 9;
        this.m_CompareAfterSync.Text = "&Recompare after synchronization";
        this.m_CompareAfterSync.UseVisualStyleBackColor = true;
        // 
        // SyncUsingSqlToolsPage
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.SystemColors.Window;
        this.Controls.Add(this.m_CompareAfterSync);
        this.Controls.Add(this.m_BackupTakeSnapshotDesc);
        this.Controls.Add(this.m_ScriptFileLocation);
        this.Controls.Add(this.m_CheckOutFiles);
        this.Controls.Add(this.m_SaveCopyOfSyncScript);
        this.Controls.Add(this.m_LaunchFolderAfterSync);
        this.Controls.Add(this.m_BackupTakeSnapshot);
        this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.Margin = new System.Windows.Forms.Padding(4);
        this.Name = "SyncMethodPage_SyncUsingSQLTools";
        this.Padding = new System.Windows.Forms.Padding(30, 20, 0, 0);
        this.Size = new System.Drawing.Size(673, 320);
        this.Load += new System.EventHandler(this.SyncMethodPage_SyncUsingSQLTools_Load);
        this.ResumeLayout(false);
        this.PerformLayout();

	}

	#endregion

}
