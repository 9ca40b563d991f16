/*
 * Internal, minimal error dialog view model: read-only title and message plus a close command.
 */
using System.Windows.Input;
using ZalriLio.SQLPrompt.CommonUI.Resources;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Standard.ViewModels
{
    interface IErrorDialogViewModel
    {
        string Title { get; }

        string Message { get; }

        ICommand CloseCommand { get; }
    }
}
