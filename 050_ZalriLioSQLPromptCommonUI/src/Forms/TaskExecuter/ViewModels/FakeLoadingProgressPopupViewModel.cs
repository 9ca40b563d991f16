/*
 * Supplies fixed sample values for the loading popup's bindings. CancelCommand is never assigned,
 * so it stays null.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.TaskExecuter.ViewModels
{
    public class FakeLoadingProgressPopupViewModel : ILoadingProgressPopupViewModel
    {
        public FakeLoadingProgressPopupViewModel()
        {
            CandidateName = "Database with a really long name";
            Message = "Reticulating splines and so forth";
            // A bar value of 60 out of 100, inside the 0 to 100 range the real view model keeps.
            ProgressBarValue = 60;
        }

        public ICommand CancelCommand { get; private set; }
        public string CandidateName { get; private set; }
        public string Message { get; private set; }
        public int ProgressBarValue { get; private set; }
    }
}
