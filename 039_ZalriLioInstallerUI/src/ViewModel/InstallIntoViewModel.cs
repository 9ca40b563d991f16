/*
 * Presents the locations a product can be installed into and holds the feature list of the chosen
 * one, starting with the first location.
 */
#region

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.UI.Properties;
using ZalriLio.Installer.UI.Support;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  public class InstallIntoViewModel : IInstallIntoViewModel {
    public InstallIntoViewModel(IInstallInto installInto) {
      // The ObservableCollection copies the options, so later changes to CanInstallInto are not
      // reflected here.
      InstallIntoLocations = new ObservableCollection<IInstallIntoOption>(installInto.CanInstallInto);
      // With an empty CanInstallInto the choice starts as null, and assigning InstallIntoChoice
      // later raises no PropertyChanged.
      InstallIntoChoice = InstallIntoLocations.FirstOrDefault()?.Features;
    }

    public ObservableCollection<IInstallIntoOption> InstallIntoLocations { get; }

    public IEnumerable<string> InstallIntoChoice { get; set; }

    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
