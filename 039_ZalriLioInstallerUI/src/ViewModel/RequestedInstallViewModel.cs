/*
 * Wraps one requested install with an editable install path and its validity. The path starts at
 * the product's default location, and bindings are notified when either value changes.
 */
#region

using System.ComponentModel;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.UI.Properties;
using ZalriLio.Installer.UI.Support;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  public partial class RequestedInstallViewModel : IRequestedInstallViewModel {
    private readonly string m_DefaultInstallPath;
    private string m_InstallPath;
    private PathValidity m_InstallPathValidity;

    public RequestedInstallViewModel(IRequestedInstall requestedInstall) {
      RequestedInstall = requestedInstall;
      // The default is kept so ResetDefault can restore it, and no handler is attached yet, so
      // this assignment through the setter notifies nobody.
      m_DefaultInstallPath = InstallPath = requestedInstall.Product.DefaultInstallationPath;
    }

    public string Name => RequestedInstall.Product.Name;

    public void ResetDefault() {
      InstallPath = m_DefaultInstallPath;
    }

    public string InstallPath {
      get => m_InstallPath;
      set {
        // Only a different value raises PropertyChanged, so assigning the current path, including
        // a reset while the default is already set, stays silent.
        var fire = value != m_InstallPath;
        m_InstallPath = value;
        if (fire) {
          OnPropertyChanged("InstallPath");
        }
      }
    }

    public PathValidity InstallPathValidity {
      get => m_InstallPathValidity;
      set {
        // Unlike InstallPath, this raises PropertyChanged on every assignment, even when the value
        // is the same.
        m_InstallPathValidity = value;
        OnPropertyChanged("InstallPathValidity");
      }
    }

    public IRequestedInstall RequestedInstall { get; }
    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
