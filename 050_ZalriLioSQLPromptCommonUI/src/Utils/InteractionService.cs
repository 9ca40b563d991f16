/*
 * Shows modal WPF dialogs on behalf of callers, and each call blocks until its dialog closes.
 * Confirmations and errors use dialog windows created fresh per call by the injected factories and
 * bound to new view models. File selection uses Ookii Vista open and save dialogs restricted to
 * one extension.
 */
using ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Standard.Views;
using ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Standard.ViewModels;
using System;
using System.IO;
using Ookii.Dialogs.Wpf;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    internal class InteractionService : IInteractionService
    {
        private readonly Func<ErrorDialog> _getErrorDialog;
        private readonly Func<WarnDialog> _getWarnDialog;

        public InteractionService(Func<ErrorDialog> getErrorDialog, Func<WarnDialog> getWarnDialog)
        {
            _getErrorDialog = getErrorDialog;
            _getWarnDialog = getWarnDialog;
        }

        public bool Confirm(string title, string message)
        {
            var warnDialog = _getWarnDialog();
            // The view model receives the dialog's Close method so it can close the window itself;
            // ShouldContinue is read only after ShowDialog returns.
            var viewModel = new WarnDialogViewModel(title, message, warnDialog.Close);
            warnDialog.DataContext = viewModel;
            warnDialog.ShowDialog();
            return viewModel.ShouldContinue;
        }

        public void ShowError(string title, string message)
        {
            var errorDialog = _getErrorDialog();
            errorDialog.DataContext = new ErrorDialogViewModel(title, message);
            errorDialog.ShowDialog();
        }

        public string SelectFileToLoad(string initialDirectory, string extension, string extensionDescription)
        {
            var dialog = new VistaOpenFileDialog
            {
                DefaultExt = extension,
                Filter = GetFilter(extensionDescription, extension),
                InitialDirectory = Path.GetDirectoryName(initialDirectory),
                CheckFileExists = true,
                Multiselect = false
            };

            // Choosing a file with another extension cancels the close and shows an error, keeping
            // the dialog open for another choice.
            dialog.FileOk += (s, e) =>
            {
                if (!IsValidExtension(((VistaOpenFileDialog)s).FileName, extension))
                {
                    e.Cancel = true;
                    ShowError(InteractionDialogsResource.WrongExtensionTitle, string.Format(InteractionDialogsResource.WrongExtensionMessage, extension));
                }
            };

            
            bool? result = dialog.ShowDialog();
            // A false or null dialog result, such as from Cancel, gives null.
            if ((result.HasValue && result.Value) == false)
                return null;

            return dialog.FileName;
        }

        public string SelectFileToSave(string initialDirectory, string extension, string extensionDescription)
        {
            var dialog = new VistaSaveFileDialog
            {
                DefaultExt = extension,
                AddExtension = true,
                Filter = GetFilter(extensionDescription, extension),
                InitialDirectory = Path.GetDirectoryName(initialDirectory),
                OverwritePrompt = true
            };

            dialog.FileOk += (s, e) =>
            {
                if (!IsValidExtension(((VistaSaveFileDialog)s).FileName, extension))
                {
                    e.Cancel = true;
                    ShowError(InteractionDialogsResource.WrongExtensionTitle, string.Format(InteractionDialogsResource.WrongExtensionMessage, extension));
                }
            };

            bool? result = dialog.ShowDialog();
            if ((result.HasValue && result.Value) == false)
                return null;

            return dialog.FileName;
        }

        private static bool IsValidExtension(string filename, string expectedExtension)
        {
            string ext = Path.GetExtension(filename);
            // Path.GetExtension includes the dot, so expectedExtension must include it too: for
            // .sql, report.SQL passes and report.txt fails. An empty extension is accepted, while
            // a null file name gives null and fails.
            return ext != null && (ext == string.Empty || ext.Equals(expectedExtension, StringComparison.OrdinalIgnoreCase));
        }

        private static string GetFilter(string extensionDescription, string extension)
        {
            // Builds a one-entry filter: description SQL files with extension .sql gives SQL
            // files(*.sql)|*.sql.
            return extensionDescription + "(*" + extension + ")|*" + extension;
        }
    }
}
