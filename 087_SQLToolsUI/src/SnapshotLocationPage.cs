using System;
using System.IO;
using System.Windows.Forms;
using ZalriLio.SQLToolsUI.Common;

/// <summary>
/// The backup page's snapshot option: where the snapshot of the target is written. Written from
/// SyncBackupPage, its only user (the file was in no file).
/// </summary>
internal class SnapshotLocationPage : ValidationNotifyingControl
{
	private SpecifyFileLocationControl m_SnapshotLocation;

	public SnapshotLocationPage()
	{
		InitializeComponent();
	}

	internal void SetSelectedFile(FileInfo file)
	{
		m_SnapshotLocation.FileInfo = file;
	}

	/// <summary>
	/// The folder, name and extension as one file; a path the system refuses throws
	/// (ArgumentException, PathTooLongException, NotSupportedException), which the page reports.
	/// </summary>
	internal FileInfo GetSelectedFile()
	{
		return new FileInfo(Path.Combine(m_SnapshotLocation.DirectoryName, m_SnapshotLocation.FileName + m_SnapshotLocation.Extension));
	}

	internal void HandleFileChanged(object sender, EventArgs e)
	{
		RaiseValidationChanged(m_SnapshotLocation.IsValid);
	}

	private void InitializeComponent()
	{
		this.m_SnapshotLocation = new SpecifyFileLocationControl();
		this.SuspendLayout();
		this.m_SnapshotLocation.BackColor = System.Drawing.SystemColors.Window;
		this.m_SnapshotLocation.Dock = DockStyle.Top;
		this.m_SnapshotLocation.Extension = ".snp";
		this.m_SnapshotLocation.Name = "m_SnapshotLocation";
		this.m_SnapshotLocation.Size = new System.Drawing.Size(542, 80);
		this.m_SnapshotLocation.FileChanged += new EventHandler(this.HandleFileChanged);
		this.Controls.Add(this.m_SnapshotLocation);
		this.Name = "SnapshotLocationPage";
		this.ResumeLayout(false);
	}
}
