/*
 * Lists the subfolders of a path and the fixed drive letters, when CanBrowseRemoteFolders allows
 * it.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard
{
	public interface IRemoteFolderBrowserService
	{
		bool CanBrowseRemoteFolders { get; }

		IList<string> GetSubfolders(string path);

		IList<string> GetFixedDriveLetters();
	}
}
