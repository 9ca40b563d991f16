/*
 * Offers install-into locations as an observable collection for binding and holds the chosen
 * entries as a settable string sequence.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ZalriLio.Installer.Model.Interfaces;

namespace ZalriLio.Installer.UI.ViewModel
{
    public interface IInstallIntoViewModel : INotifyPropertyChanged
    {
        ObservableCollection<IInstallIntoOption> InstallIntoLocations { get; }
        IEnumerable<string> InstallIntoChoice { get; set; }
    }
}
