/*
 * View model contract for a simple error dialog: a title, a message and a close command.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Standard.ViewModels {
    internal interface IErrorDialogViewModel {
        string Title { get; }
        string Message { get; }
        ICommand CloseCommand { get; }
    }
}
