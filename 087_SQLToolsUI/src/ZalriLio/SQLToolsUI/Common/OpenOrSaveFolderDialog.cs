using System;
using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.Common
{
	/// <summary>
	/// The folder picker ModalFolderChooser wraps: chooses a folder to read from (open) or to write
	/// into (save, where a new folder may always be made). Folder holds the choice after OK.
	/// </summary>
	internal sealed class OpenOrSaveFolderDialog : IDisposable
	{
		private readonly FolderBrowserDialog m_Dialog = new FolderBrowserDialog();

		public bool CreateFolder { get; set; }
		public string Title { get; set; }
		public string Folder { get; set; }
		public string InitialDirectory { get; set; }

		public DialogResult ShowOpenDialog(IntPtr hwndOwner)
		{
			return Show(hwndOwner, CreateFolder);
		}

		public DialogResult ShowSaveDialog(IntPtr hwndOwner)
		{
			return Show(hwndOwner, true);
		}

		private DialogResult Show(IntPtr hwndOwner, bool allowNewFolder)
		{
			m_Dialog.Description = Title;
			m_Dialog.ShowNewFolderButton = allowNewFolder;
			m_Dialog.SelectedPath = string.IsNullOrEmpty(Folder) ? InitialDirectory : Folder;
			DialogResult result = m_Dialog.ShowDialog(Control.FromHandle(hwndOwner));
			if (result == DialogResult.OK)
				Folder = m_Dialog.SelectedPath;
			return result;
		}

		public void Dispose()
		{
			m_Dialog.Dispose();
		}
	}
}
