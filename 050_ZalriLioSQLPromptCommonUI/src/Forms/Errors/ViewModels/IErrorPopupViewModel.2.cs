/*
 * Error popup view model giving a database name and tooltip, and producing an error dialog view
 * model.
 */
using ZalriLio.SQLPrompt.CommonUI.Resources;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels
{
    public interface IErrorPopupViewModel
    {
        string DatabaseName { get; }

        string ToolTipText { get; }

        IErrorDialogViewModel GetErrorDialogViewModel();
    }
}
