/*
 * Collects passwords for backup files through a modal dialog. AskForPasswords builds one
 * BackupPasswordEntryViewModel that shares the injected backup reader and cursor animation
 * services. It adds an entry per file with its name and last write time, then shows the dialog
 * through LaunchDialog. Only a true dialog result replaces the input; each entry then becomes
 * HasPassword when a password was typed, or NeedsPassword when it was left empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.SqlServer.ConnectionControl.Utils;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Connection.View;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;

namespace ZalriLio.SqlServer.SharedGUI.Services.DataSources
{
    public class BackupAskForPasswordDialogLauncherService : IBackupAskForPasswordDialogLauncherService
    {
        private readonly IBackupReaderService m_BackupReaderService;
        private readonly ICursorAnimationService m_CursorAnimationService;

        public BackupAskForPasswordDialogLauncherService(IBackupReaderService backupReaderService, ICursorAnimationService cursorAnimationService)
        {
            m_BackupReaderService = backupReaderService;
            m_CursorAnimationService = cursorAnimationService;
        }

        [DoNotCaptureVariables]
        public IEnumerable<FileWithPassword> AskForPasswords(IEnumerable<FileWithPassword> filesThatNeedPasswords, IDialogService dialogService)
        {
            var viewModel = new BackupPasswordEntryViewModel(m_BackupReaderService, m_CursorAnimationService);

            foreach (var file in filesThatNeedPasswords)
            {
                var lastModified = File.GetLastWriteTime(file.FilePath);
                var fileName = Path.GetFileName(file.FilePath);
                viewModel.BackupFileList.Add(new BackupPasswordEntryFileViewModel(file.FilePath, fileName, lastModified));
            }

            if (LaunchDialog(viewModel, dialogService) == true)
            {
                // The Select is deferred, so the view model's list is read again each time the
                // caller enumerates the result.
                return viewModel.BackupFileList.Select(x => string.IsNullOrEmpty(x.Password) ? FileWithPassword.NeedsPassword(x.Filepath) : FileWithPassword.HasPassword(x.Filepath, x.Password));
            }

            // A false or null dialog result hands back the original sequence unchanged.
            return filesThatNeedPasswords;
        }

        private bool? LaunchDialog(BackupPasswordEntryViewModel viewModel, IDialogService dialogService)
        {
            var backupPasswordEntryWindow = new BackupPasswordEntryWindow();
            backupPasswordEntryWindow.DataContext = viewModel;
            // DataContext is set before the dialog is shown, and the nullable result is passed
            // straight back.
            return dialogService.ShowChildDialog(backupPasswordEntryWindow);
        }
    }
}
