/*
 * Drives a dialog shown before handing the project to a partner program. The user can save the
 * project under a chosen folder and name, continue without saving, or cancel. Each command records
 * the choice in Result and closes the dialog through IDialogService: true for either continue
 * option and false for cancel. After the dialog closes, callers read Result and, for a save,
 * ProjectFile. The save command is enabled only while both DestinationFolder and FileName hold
 * non-whitespace text. Browse fills the folder from a picker, and a path-building error goes to
 * IErrorService while the dialog stays open.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Microsoft.Win32;
using ZalriLio.Compare.CommonUI.Interfaces.ErrorService;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Utils;
using System.IO;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Partner
{
    public class LaunchPartnerProgramViewModel : INotifyPropertyChanged
    {
        private readonly IDialogService m_DialogService;
        private readonly DelegateCommand m_DoNotSaveAndContinueCommand;
        private readonly IErrorService m_ErrorService;
        private readonly IOpenFolderDialogService m_OpenFolderDialogService;
        private readonly DelegateCommand m_SaveAndContinueCommand;
        private string m_DestinationFolder;
        private string m_FileName;
        private string m_PartnerProgram;
        private string m_ProjectFileExtension;
        private string m_WindowTitle;

        public LaunchPartnerProgramViewModel(string fileName, IOpenFolderDialogService openFolderDialogService, IDialogService dialogService, IErrorService errorService, string dalbeBex)
        {
            m_OpenFolderDialogService = openFolderDialogService;
            m_DialogService = dialogService;
            WindowTitle = "Launch project in " + dalbeBex;
            PartnerProgram = dalbeBex;
            m_ErrorService = errorService;

            // The extension is appended directly to FileName when the save path is built, so the
            // user types only the bare name.
            ProjectFileExtension = SQLApplication.ProjectFileExtension;
            // Only the save command gets a can-execute predicate, because only saving needs a
            // folder and a name.
            m_SaveAndContinueCommand = new DelegateCommand(ExecSaveAndContinue, CanExecOk);
            m_DoNotSaveAndContinueCommand = new DelegateCommand(ExecDoNotSaveAndContinue);
            CancelCommand = new DelegateCommand(ExecCancel);
            BrowseCommand = new DelegateCommand(ExecBrowse);
        }

        public string WindowTitle
        {
            get => m_WindowTitle;
            set
            {
                if (value == m_WindowTitle) return;
                m_WindowTitle = value;
                OnPropertyChanged();
            }
        }

        public string PartnerProgram
        {
            get => m_PartnerProgram;
            set
            {
                if (value == m_PartnerProgram) return;
                m_PartnerProgram = value;
                OnPropertyChanged();
            }
        }

        public string ProjectFileExtension
        {
            get => m_ProjectFileExtension;
            set
            {
                if (value == m_ProjectFileExtension)
                    return;
                m_ProjectFileExtension = value;
                OnPropertyChanged();
            }
        }

        public string FileName
        {
            get => m_FileName;
            set
            {
                if (value == m_FileName) return;
                m_FileName = value;
                OnPropertyChanged();
                // The save command's enablement depends on FileName, so it must be re-evaluated
                // here; without this the button would not follow what the user types.
                m_SaveAndContinueCommand.RaiseCanExecuteChanged();
                m_DoNotSaveAndContinueCommand.RaiseCanExecuteChanged();
            }
        }

        public string DestinationFolder
        {
            get => m_DestinationFolder;
            set
            {
                if (value == m_DestinationFolder) return;
                m_DestinationFolder = value;
                OnPropertyChanged();
                // DestinationFolder is the other input to CanExecOk, so changing it, including
                // through Browse, re-evaluates the commands in the same way.
                m_SaveAndContinueCommand.RaiseCanExecuteChanged();
                m_DoNotSaveAndContinueCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Written only by the three dialog commands just before the dialog closes, so it is
        /// meaningful only after one of them has run.
        /// </summary>
        public SaveResult Result { get; private set; }
        /// <summary>
        /// Assigned only by a successful save; after a cancel or a no-save continue it keeps
        /// whatever it held before.
        /// </summary>
        public FileInfo ProjectFile { get; private set; }

        public ICommand SaveAndContinueCommand => m_SaveAndContinueCommand;
        public ICommand DoNotSaveAndContinueCommand => m_DoNotSaveAndContinueCommand;
        public ICommand CancelCommand { get; }
        public ICommand BrowseCommand { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void ExecCancel(object arg)
        {
            Result = SaveResult.Cancel;
            m_DialogService.Close(false);
        }

        private void ExecDoNotSaveAndContinue(object arg)
        {
            Result = SaveResult.DoNotSaveAndContinue;
            m_DialogService.Close(true);
        }

        private void ExecSaveAndContinue(object arg)
        {
            try
            {
                // Example: folder C:\Projects and name Db1 give C:\Projects\Db1 followed by
                // ProjectFileExtension. If Path.Combine or FileInfo throws on bad characters,
                // Result is not changed and the dialog does not close.
                ProjectFile = new FileInfo(Path.Combine(DestinationFolder, FileName + ProjectFileExtension));
                Result = SaveResult.SaveAndContinue;
                m_DialogService.Close(true);
            }
            catch (Exception e)
            {
                // The error is shown and the dialog stays open, so the user can correct the name
                // and try again.
                m_ErrorService.DisplayError(e, "Invalid filename for project");
            }
        }
        
        private bool CanExecOk(object arg)
        {
            // Whitespace-only text counts as empty, so a name of three spaces keeps the save
            // command disabled.
            return !string.IsNullOrWhiteSpace(DestinationFolder) && !string.IsNullOrWhiteSpace(FileName);
        }

        private void ExecBrowse(object obj)
        {
            // A null answer leaves DestinationFolder unchanged; any other answer goes through the
            // setter and so refreshes the command states.
            var result = m_OpenFolderDialogService.AskForFolder(string.Empty, "Project Location");
            if (result != null)
                DestinationFolder = result;
        }
    }
}
