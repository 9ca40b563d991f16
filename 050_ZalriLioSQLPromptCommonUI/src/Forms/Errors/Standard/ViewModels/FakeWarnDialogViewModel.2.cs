/*
 * Provides fixed sample warning text through settable properties. Both commands are never assigned
 * and stay null, and ShouldContinue is always false.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Standard.ViewModels
{
    public class FakeWarnDialogViewModel : IWarnDialogViewModel
    {
        public FakeWarnDialogViewModel()
        {
            Title = "Warning title";
            Message = "Reason of warning";
        }

        public string Title { get; set; }
        public string Message { get; set; }
        public ICommand ContinueCommand { get; }
        public ICommand CancelCommand { get; }
        public bool ShouldContinue { get; }
    }
}
