using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard
{
	/// <summary>
	/// The backup page's snapshot choice: the file the target's snapshot is saved to. Valid once a
	/// file is named.
	/// </summary>
	class SyncBackupPage_Snapshot : UserControl, INotifyPropertyChanged
	{
		private readonly TextBox m_textFileName = new TextBox { Dock = DockStyle.Top };
		private bool m_IsValid;

		public SyncBackupPage_Snapshot()
		{
			m_textFileName.TextChanged += Validate;
			Controls.Add(m_textFileName);
			Controls.Add(new Label { Text = "Save the snapshot of the target to:", Dock = DockStyle.Top, AutoSize = true });
		}

		public bool IsValid => m_IsValid;

		/// <summary>
		/// Reading it makes a FileInfo of the typed path, so a malformed path throws here
		/// (ArgumentException, PathTooLongException, NotSupportedException), as the page expects.
		/// </summary>
		public FileInfo SnapshotFileName
		{
			get => new FileInfo(m_textFileName.Text);
			set => m_textFileName.Text = value?.FullName ?? "";
		}

		public event PropertyChangedEventHandler PropertyChanged;

		internal void Validate(object sender, EventArgs e)
		{
			m_IsValid = !string.IsNullOrWhiteSpace(m_textFileName.Text);
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsValid)));
		}
	}
}
