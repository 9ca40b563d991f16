/*
 * Error popup view model that builds its dialog view model on demand.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels {
    public interface IErrorPopupViewModel {
        string DatabaseName { get; }
        string ToolTipText { get; }

        IErrorDialogViewModel GetErrorDialogViewModel();
    }
}
