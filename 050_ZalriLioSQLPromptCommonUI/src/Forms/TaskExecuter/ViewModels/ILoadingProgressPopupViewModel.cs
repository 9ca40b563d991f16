/*
 * Read-only view model for a loading popup: candidate name, message, progress value and cancel
 * command.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.TaskExecuter.ViewModels {
    public interface ILoadingProgressPopupViewModel {
        ICommand CancelCommand { get; }
        string CandidateName { get; }
        string Message { get; }
        int ProgressBarValue { get; }
    }
}
