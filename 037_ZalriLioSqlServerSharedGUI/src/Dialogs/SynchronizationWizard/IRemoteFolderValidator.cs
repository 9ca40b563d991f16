/*
 * Validates a backup file name or a backup folder against a backup provider, returning a string.
 */
using ZalriLio.DalbeBex.Engine.Deployment;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard
{
	public interface IRemoteFolderValidator
	{
		string ValidateFilename(string fileName, BackupProvider backupProvider);

		string ValidateFolder(string folder, BackupProvider backupProvider);
	}
}
