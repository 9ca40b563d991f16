/*
 * Loading popup view model: read-only candidate name, message and integer progress value, plus a
 * cancel command.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.TaskExecuter.ViewModels
{
    public interface ILoadingProgressPopupViewModel
    {
        ICommand CancelCommand { get; }

        string CandidateName { get; }

        string Message { get; }

        int ProgressBarValue { get; }
    }
}
