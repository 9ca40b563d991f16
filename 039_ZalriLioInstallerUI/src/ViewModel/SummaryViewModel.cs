#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ZalriLio.Honeycomb.Wpf;
using ZalriLio.Installer.Model.Interfaces.Actions;
using ZalriLio.Installer.UI.Properties;
using ZalriLio.Installer.UI.Resources;
using ZalriLio.Installer.UI.Support;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  /// <summary>
  /// The last wizard page. Installs sorts the finished actions into successful, failed and not
  /// attempted; actions that are not displayed (empty summary description) are not listed. Finish
  /// hands on the programs ticked to launch. The page's own wording (installed or extracted) is the
  /// view's; extractMode is taken for it.
  /// </summary>
  public class SummaryViewModel : ISummaryViewModel {
    private string m_Title;
    private IList<SuccessSummaryItem> m_SuccessfulInstalls = new List<SuccessSummaryItem>();
    private IList<FailureSummaryItem> m_FailedInstalls = new List<FailureSummaryItem>();
    private IList<SummaryItem> m_NotAttemptedInstalls = new List<SummaryItem>();

    public SummaryViewModel() : this(false, UserFacingStrings.Summary_Title_InstallationSummary) {
    }

    public SummaryViewModel(bool extractMode, string title) {
      m_Title = title;
      FinishCommand = new RelayCommand(o => FinishClicked?.Invoke(this, new SummaryPageFinishedEventArgs(PostInstallLaunches().ToList())));
    }

    public IEnumerable<IInstallerAction> Installs {
      set {
        var shown = value.Where(x => !string.IsNullOrEmpty(x.SummaryDescription)).ToList();
        m_SuccessfulInstalls = shown.Where(x => x.Result.InstallResult == InstallResult.Success).Select(x => new SuccessSummaryItem(x)).ToList();
        m_FailedInstalls = shown.Where(x => x.Result.InstallResult == InstallResult.Fail).Select(x => new FailureSummaryItem(x)).ToList();
        m_NotAttemptedInstalls = shown.Where(x => x.Result.InstallResult == InstallResult.NotAttempted || x.Result.InstallResult == InstallResult.Aborted).Select(x => new SummaryItem(x)).ToList();
        OnPropertyChanged("SuccessfulInstalls");
        OnPropertyChanged("SuccessCount");
        OnPropertyChanged("FailedInstalls");
        OnPropertyChanged("FailCount");
        OnPropertyChanged("NotAttemptedInstalls");
        OnPropertyChanged("NotAttemptedCount");
        OnPropertyChanged("NeedsToReboot");
      }
    }

    public int SuccessCount => m_SuccessfulInstalls.Count;
    public IEnumerable<SuccessSummaryItem> SuccessfulInstalls => m_SuccessfulInstalls;
    public int FailCount => m_FailedInstalls.Count;
    public IEnumerable<FailureSummaryItem> FailedInstalls => m_FailedInstalls;
    public int NotAttemptedCount => m_NotAttemptedInstalls.Count;
    public IEnumerable<SummaryItem> NotAttemptedInstalls => m_NotAttemptedInstalls;

    public bool NeedsToReboot => m_SuccessfulInstalls.Any(x => x.NeedsToReboot);

    public string Title {
      get => m_Title;
      set {
        m_Title = value;
        OnPropertyChanged("Title");
      }
    }

    public RelayCommand FinishCommand { get; }

    public event EventHandler<SummaryPageFinishedEventArgs> FinishClicked;
    public event PropertyChangedEventHandler PropertyChanged;

    private IEnumerable<PostInstallLaunch> PostInstallLaunches() {
      return m_SuccessfulInstalls.Where(x => x.Launch).Select(x => new PostInstallLaunch {
        ProductName = x.ProductName,
        InstallLocation = x.InstallLocation,
        FileToBeExecuted = x.PostInstallAction.FileToBeExecuted
      });
    }

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
