/*
 * Warning dialog view model with settable title and message, continue and cancel commands, and a
 * read-only ShouldContinue flag.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Standard.ViewModels
{
    public interface IWarnDialogViewModel
    {
        string Title { get; set; }

        string Message { get; set; }

        ICommand ContinueCommand { get; }

        ICommand CancelCommand { get; }

        bool ShouldContinue { get; }
    }
}
