using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Standard.ViewModels {

    /// <summary>
    /// View model for the warning dialog, used to alert the user users of issues in SQL Prompt.
    /// This deosn't extend it from <see cref="IErrorDialogViewModel"/> only to support a different shape of a dialog with more buttons.
    /// </summary>
    public interface IWarnDialogViewModel {
        /// <summary>
        /// This is used for the title of the dialog and hte the main message of the dialog. 
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// This is used for the informational techincal message of the dialog often to be copied by a user. 
        /// </summary>
        string Message { get; set; }

        /// <summary>
        /// Two commands instead of one close command; ShouldContinue is read-only and reports which
        /// path the user took, for the caller to read after the dialog closes.
        /// </summary>
        ICommand ContinueCommand { get; }
        ICommand CancelCommand { get; }
        bool ShouldContinue { get; }
    }
}
