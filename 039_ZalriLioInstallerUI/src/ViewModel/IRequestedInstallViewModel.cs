/*
 * Bindable entry for one requested install: its name, an editable install path with its validity,
 * and a ResetDefault operation.
 */
using System.ComponentModel;
using ZalriLio.Installer.Model.Interfaces;

namespace ZalriLio.Installer.UI.ViewModel
{
    public interface IRequestedInstallViewModel : INotifyPropertyChanged
    {
        string Name { get; }
        string InstallPath { get; set; }
        PathValidity InstallPathValidity { get; set; }
        IRequestedInstall RequestedInstall { get; }
        void ResetDefault();
    }
}
