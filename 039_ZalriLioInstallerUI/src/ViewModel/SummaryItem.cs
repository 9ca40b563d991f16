#region

using System.ComponentModel;
using ZalriLio.Installer.Model.Actions;
using ZalriLio.Installer.Model.Interfaces.Actions;
using ZalriLio.Installer.UI.Properties;
using ZalriLio.Installer.UI.Support;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  /// <summary>
  /// One line of the summary page: the action and the name it is shown under.
  /// </summary>
  public class SummaryItem : INotifyPropertyChanged {
    public SummaryItem(IInstallerAction action) {
      Action = action;
    }

    public IInstallerAction Action { get; }

    public string ProductName => Action.SummaryDescription;

    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }

  /// <summary>
  /// A successful install: whether it asked for a restart, and whether its program is launched
  /// when the summary is finished (ticked by default when the product says so).
  /// </summary>
  public class SuccessSummaryItem : SummaryItem {
    private bool m_Launch;

    public SuccessSummaryItem(IInstallerAction action) : base(action) {
      var installAction = action as InstallAction;
      PostInstallAction = installAction?.Installable.PostInstallAction;
      InstallLocation = installAction?.InstallationPath;
      m_Launch = CanLaunch && PostInstallAction.LaunchByDefault;
    }

    public bool NeedsToReboot => (Action.Result as InstallResultSuccess)?.NeedsToReboot ?? false;

    public global::ZalriLio.Installer.Model.PostInstallAction PostInstallAction { get; }

    public string InstallLocation { get; }

    public bool CanLaunch => PostInstallAction != null && PostInstallAction.RequestLaunch;

    public bool Launch {
      get => m_Launch;
      set {
        m_Launch = value && CanLaunch;
        OnPropertyChanged("Launch");
      }
    }
  }

  /// <summary>
  /// A failed install with the reason and log the result carried.
  /// </summary>
  public class FailureSummaryItem : SummaryItem {
    public FailureSummaryItem(IInstallerAction action) : base(action) {
    }

    public string Information => (Action.Result as InstallResultFailed)?.Information;

    public string LogPath => (Action.Result as InstallResultFailed)?.LogPath;
  }
}
