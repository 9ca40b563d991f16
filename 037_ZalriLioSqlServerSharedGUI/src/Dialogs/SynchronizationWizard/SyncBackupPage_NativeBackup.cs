using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard
{
	/// <summary>
	/// The backup page's native SQL Server backup: only the folder, file and backup kind of the
	/// basic backup control; compression, encryption and threads belong to the other provider.
	/// </summary>
	class SyncBackupPage_NativeBackup : UserControl, INotifyPropertyChanged
	{
		private readonly BasicBackupControl m_BasicBackupControl;

		public SyncBackupPage_NativeBackup()
		{
			m_BasicBackupControl = new BasicBackupControl { Dock = DockStyle.Fill, BackupProvider = BackupProvider.Native };
			m_BasicBackupControl.PropertyChanged += (sender, e) => OnPropertyChanged(nameof(IsValid));
			Controls.Add(m_BasicBackupControl);
		}

		public bool IsValid => m_BasicBackupControl.IsValid;

		public event PropertyChangedEventHandler PropertyChanged;

		public Task<bool> LoadSettings(IRemoteFolderValidator remoteFolderValidator, IRemoteFolderBrowserService remoteFolderBrowserService, ProjectBackupOptions projectBackupOptions, EngineEdition targetEngineEdition)
		{
			return m_BasicBackupControl.LoadSettings(remoteFolderValidator, remoteFolderBrowserService, projectBackupOptions, targetEngineEdition);
		}

		public async Task<bool> SaveSettings(ProjectBackupOptions projectBackupOptions)
		{
			if (!await m_BasicBackupControl.SaveSettings(projectBackupOptions))
				return false;
			projectBackupOptions.ProviderOfBackup = BackupProvider.Native;
			return true;
		}

		/// <summary>Shown again: the paths are checked afresh, and IsValid follows.</summary>
		internal async void Validate(object sender, EventArgs e)
		{
			await m_BasicBackupControl.ValidatePaths();
		}

		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
