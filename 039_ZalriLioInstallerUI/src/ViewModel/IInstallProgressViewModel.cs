/*
 * Bindable progress page state: three levels of status text, an integer progress value, a settable
 * install count and a cancel command.
 */
using System.ComponentModel;
using ZalriLio.Honeycomb.Wpf;

namespace ZalriLio.Installer.UI.ViewModel
{
	public interface IInstallProgressViewModel : INotifyPropertyChanged
    {
        int InstallCount { get; set; }
        string StatusMessage { get; }
        string StatusDetail { get; }
        string StatusSubDetail { get; }
        int Progress { get; }
        RelayCommand CancelCommand { get; }
    }
}
