/*
 * Binds the "sync using SQL tools" page of the synchronization wizard to the wizard controller.
 * Each property reads and writes controller state directly and raises PropertyChanged under its
 * own name. The script name and folder are two views of one FileInfo, so setting either one
 * rebuilds the whole path from the new part and the current value of the other. The Browse command
 * fills the folder from a folder dialog.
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
    internal class SyncUsingSqlToolsViewModel : INotifyPropertyChanged
    {
        private readonly IOpenFolderDialogService m_OpenFolderDialogService;
        private readonly ISynchronizationWizardController m_Underlying;

        public SyncUsingSqlToolsViewModel(ISynchronizationWizardController underlying, IOpenFolderDialogService openFolderDialogService, BackUpTargetViewModel backUpTargetViewModel)
        {
            BackUpTargetViewModel = backUpTargetViewModel;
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

        public bool SaveCopyOfDeploymentScript
        {
            get { return m_Underlying.SaveSyncScript; }
            set
            {
                m_Underlying.SaveSyncScript = value;
                OnPropertyChanged();
            }
        }

        public string DeploymentScriptName
        {
            // Name includes the extension, so the folder setter passes "x.sql" back in, and the
            // extension check keeps it from becoming "x.sql.sql".
            get { return m_Underlying.SaveSyncScriptFileInfo.Name; }
            set
            {
                m_Underlying.SaveSyncScriptFileInfo = GetFileInfo(DeploymentScriptFolder, value, ".sql");
                OnPropertyChanged();
            }
        }


        public string DeploymentScriptFolder
        {
            // Directory can be null, and then the folder reads as null.
            get { return m_Underlying.SaveSyncScriptFileInfo.Directory?.FullName; }
            set
            {
                m_Underlying.SaveSyncScriptFileInfo = GetFileInfo(value, DeploymentScriptName, ".sql");
                OnPropertyChanged();
            }
        }

        public ICommand Browse { get; }
        public BackUpTargetViewModel BackUpTargetViewModel { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so the explicit null check only
        /// trips when a caller passes null on purpose.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (propertyName == null) throw new ArgumentNullException("propertyName");
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private static FileInfo GetFileInfo(string folder, string filename, string extension)
        {
            filename = AppendExtensionIfFilenameDoesNotAlreadyHaveIt(filename, extension);
            return new FileInfo(Path.Combine(folder, filename));
        }

        /// <summary>
        /// The comparison is case-sensitive: "deploy" becomes "deploy.sql" and "deploy.sql" stays
        /// the same, but "deploy.SQL" becomes "deploy.SQL.sql".
        /// </summary>
        private static string AppendExtensionIfFilenameDoesNotAlreadyHaveIt(string filename, string extension)
        {
            var existingExtension = new FileInfo(filename).Extension;
            return existingExtension == extension
                ? filename
                : filename + extension;
        }

        /// <summary>
        /// A null result from the dialog leaves the current folder unchanged.
        /// </summary>
        private void ExecBrowse(object obj)
        {
            var folder = m_OpenFolderDialogService.AskForFolder(string.Empty, "Open deployment script folder");
            if (folder != null)
                DeploymentScriptFolder = folder;
        }
    }
}
