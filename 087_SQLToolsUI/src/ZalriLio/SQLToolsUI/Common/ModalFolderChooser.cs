using System;
using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.Common
{
	/// <summary>
	/// A wrapper for the OpenOrSaveFolderDialog that behaves like the common dialogs.
	/// </summary>
	public sealed class ModalFolderChooser : System.Windows.Forms.CommonDialog
	{
		/// <summary>
		/// Replaced by Reset and set to null by Dispose, which is why Reset checks for null.
		/// </summary>
		private OpenOrSaveFolderDialog _openOrSaveFolderDialog = new OpenOrSaveFolderDialog();
        private bool _isOpenDialog = true;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				// Dispose the open/save dialog
				if (_openOrSaveFolderDialog != null)
					_openOrSaveFolderDialog.Dispose();
				_openOrSaveFolderDialog = null;
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Replaces the underlying dialog with a fresh one.
		/// </summary>
		public override void Reset()
		{
			if (_openOrSaveFolderDialog == null)
				throw new System.ObjectDisposedException(
					"Can't reset a disposed dialog" );

			// Creating a fresh dialog drops any Title, Folder, InitialDirectory and CreateFolder
			// values set earlier. IsOpenDialog is kept because it is stored here.
			_openOrSaveFolderDialog.Dispose();
			_openOrSaveFolderDialog = new OpenOrSaveFolderDialog();
		}

		/// <summary>
		/// Make the modal dialog work.
		/// </summary>
		protected override bool RunDialog( IntPtr hwndOwner )
		{
            // Only OK counts as success; any other result makes ShowDialog report Cancel.
            if (_isOpenDialog)
                return _openOrSaveFolderDialog.ShowOpenDialog(hwndOwner) == DialogResult.OK;
            else
                return _openOrSaveFolderDialog.ShowSaveDialog(hwndOwner) == DialogResult.OK;
		}

        public bool IsOpenDialog {
            get { return _isOpenDialog; }
            set { _isOpenDialog = value; }
        }

        /// <summary>
        /// These properties delegate to the inner dialog, so using them after Dispose throws a
        /// NullReferenceException rather than an ObjectDisposedException.
        /// </summary>
        public bool CreateFolder {
            get { return _openOrSaveFolderDialog.CreateFolder; }
            set { _openOrSaveFolderDialog.CreateFolder = value; }
        }

        public string Title {
            get { return _openOrSaveFolderDialog.Title; }
            set { _openOrSaveFolderDialog.Title = value; }
        }
        
        public string Folder {
            get { return _openOrSaveFolderDialog.Folder; }
            set { _openOrSaveFolderDialog.Folder = value; }
        }
        
        public string InitialDirectory {
            get { return _openOrSaveFolderDialog.InitialDirectory; }
            set { _openOrSaveFolderDialog.InitialDirectory = value; }
        }
	}
}
