/*
 * Binds the "update scripts folder" page of the synchronization wizard to the wizard controller's
 * recompare, snapshot and explorer settings. Each setter writes through to the controller and
 * raises PropertyChanged under its own name. The snapshot name and folder are two halves of one
 * FileInfo, so setting either one rebuilds the path with the other's current value. Browse sets
 * the folder from a folder dialog.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard
{
    internal class UpdateScriptsFolderViewModel : INotifyPropertyChanged
    {
        private readonly IOpenFolderDialogService m_OpenFolderDialogService;
        private readonly ISynchronizationWizardController m_Underlying;

        public UpdateScriptsFolderViewModel(ISynchronizationWizardController underlying, IOpenFolderDialogService openFolderDialogService)
        {
            m_Underlying = underlying;
            m_OpenFolderDialogService = openFolderDialogService;
            Browse = new DelegateCommand(ExecBrowse);
        }

        public bool Recompare
        {
            get { return m_Underlying.RecompareAfterSync; }
            set
            {
                m_Underlying.RecompareAfterSync = value;
                OnPropertyChanged();
            }
        }

        public bool SnapshotTarget
        {
            get { return m_Underlying.SaveSnapshot; }
            set
            {
                m_Underlying.SaveSnapshot = value;
                OnPropertyChanged();
            }
        }

        public string SnapshotName
        {
            // The extension is stripped here because both setters append ".snp" again. For
            // "C:\s\db.snp", the name is "db", and setting the folder to "D:\x" gives
            // "D:\x\db.snp".
            get { return Path.GetFileNameWithoutExtension(m_Underlying.SaveSnapshotFileInfo.Name); }
            set
            {
                m_Underlying.SaveSnapshotFileInfo = GetFileInfo(SnapshotFolder, value, ".snp");
                OnPropertyChanged();
            }
        }

        public string SnapshotFolder
        {
            get { return m_Underlying.SaveSnapshotFileInfo.Directory?.FullName; }
            set
            {
                m_Underlying.SaveSnapshotFileInfo = GetFileInfo(value, SnapshotName, ".snp");
                OnPropertyChanged();
            }
        }

        public bool ShowFilesInExplorer
        {
            get { return m_Underlying.OpenExplorerAfterSync; }
            set
            {
                m_Underlying.OpenExplorerAfterSync = value;
                OnPropertyChanged();
            }
        }

        public ICommand Browse { get; }

        public event PropertyChangedEventHandler PropertyChanged;


        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (propertyName == null) throw new ArgumentNullException("propertyName");
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// ".snp" is appended unconditionally, so a typed name "db.snp" becomes "db.snp.snp".
        /// </summary>
        private FileInfo GetFileInfo(string folder, string filename, string extension)
        {
            return new FileInfo(Path.Combine(folder, filename + extension));
        }

        /// <summary>
        /// A null folder from the dialog leaves the snapshot location unchanged.
        /// </summary>
        private void ExecBrowse(object obj)
        {
            var folder = m_OpenFolderDialogService.AskForFolder(string.Empty, "Open snapshot folder");
            if (folder != null)
                SnapshotFolder = folder;
        }
    }
}
