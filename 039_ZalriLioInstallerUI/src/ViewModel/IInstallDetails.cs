/*
 * Bindable product detail text, plus a link and a download link, each with text, a command and a
 * show or validity flag.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace ZalriLio.Installer.UI.ViewModel
{
    public interface IInstallDetails : INotifyPropertyChanged
    {
        string Details { get; }
        bool LinkValid { get; }
        string LinkText { get; }
        ICommand LinkCommand { get; }
        string UpdateDetails { get; }
        ICommand DownloadCommand { get; }
        string DownloadText { get; }
        bool ShowDownloadLink { get; }
    }
}
