/*
 * Supplies fixed sample values for the loading popup's bound properties, with the bar at 60;
 * CancelCommand is never assigned, so it stays null.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.TaskExecuter.ViewModels
{
    public class FakeLoadingProgressPopupViewModel : ILoadingProgressPopupViewModel
    {
        public ICommand CancelCommand { get; private set; }
        public string CandidateName { get; private set; }
        public string Message { get; private set; }

        public int ProgressBarValue { get; private set; }

        public FakeLoadingProgressPopupViewModel()
        {
            CandidateName = "Database with a really long name";
            Message = "Reticulating splines and so forth";
            ProgressBarValue = 60;
        }
    }
}
