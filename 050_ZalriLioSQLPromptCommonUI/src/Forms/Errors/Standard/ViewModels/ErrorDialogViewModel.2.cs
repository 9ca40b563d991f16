/*
 * Holds a fixed title and message for a standard error dialog and exposes a command that closes
 * it.
 */
using System.Windows.Input;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Standard.ViewModels
{
    internal class ErrorDialogViewModel : ViewModelBase, IErrorDialogViewModel
    {
        public ErrorDialogViewModel(string title, string message)
        {
            Title = title;
            Message = message;

            // The lambda defers the Close call until the command runs.
            CloseCommand = new RelayCommand(() => Close());
        }

        public string Title { get; }
        public string Message { get; }

        public ICommand CloseCommand { get; }
    }
}
