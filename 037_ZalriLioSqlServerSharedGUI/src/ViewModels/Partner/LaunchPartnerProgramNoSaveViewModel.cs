/*
 * Backs a confirmation dialog for launching the project in a partner program without offering to
 * save it. It exposes a window title and program name for binding. Its OK and Cancel commands
 * close the dialog through IDialogService with true or false. Property setters raise
 * PropertyChanged only when the value actually changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Partner
{
    public class LaunchPartnerProgramNoSaveViewModel : INotifyPropertyChanged
    {
        private string m_PartnerProgram;
        private string m_WindowTitle;

        /// <summary>
        /// dalbeBex is the partner program's display name, used both in the window title and as
        /// PartnerProgram.
        /// </summary>
        public LaunchPartnerProgramNoSaveViewModel(IDialogService dialogService, string dalbeBex)
        {
            WindowTitle = "Launch project in " + dalbeBex;
            PartnerProgram = dalbeBex;

            // Both commands capture dialogService in their lambdas, so the view model keeps no
            // field for it; the dialog result is the only outcome they report.
            OkCommand = new DelegateCommand(obj => dialogService.Close(true));
            CancelCommand = new DelegateCommand(obj => dialogService.Close(false));
        }

        public string WindowTitle
        {
            get => m_WindowTitle;
            set
            {
                // Skipping equal values avoids change notifications, and possible refresh loops in
                // the bound view, when a binding writes back the same string.
                if (value == m_WindowTitle) return;
                m_WindowTitle = value;
                OnPropertyChanged();
            }
        }

        public string PartnerProgram
        {
            get => m_PartnerProgram;
            set
            {
                if (value == m_PartnerProgram) return;
                m_PartnerProgram = value;
                OnPropertyChanged();
            }
        }

        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the calling property's name, so setters can
        /// call this with no argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
