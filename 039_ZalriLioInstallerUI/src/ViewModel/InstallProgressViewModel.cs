#region

using System.ComponentModel;
using ZalriLio.Honeycomb.Wpf;
using ZalriLio.Installer.UI.Model;
using ZalriLio.Installer.UI.Properties;
using ZalriLio.Installer.UI.Resources;
using ZalriLio.Installer.UI.Support;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  /// <summary>
  /// The progress page. Each progress report of the run updates the texts and the bar; a report
  /// with no status of its own shows "Installing N tools". Cancel asks the run to stop. The
  /// trial flag is the view's (the Engine passes extract mode in its place).
  /// </summary>
  public class InstallProgressViewModel : IInstallProgressViewModel {
    private int m_InstallCount;
    private string m_StatusMessage;
    private string m_StatusDetail;
    private string m_StatusSubDetail;
    private int m_Progress;

    public InstallProgressViewModel(IInstallProgress installProgress, bool hasTrialProducts) {
      installProgress.InstallProgress += (o, a) => {
        StatusMessage = string.IsNullOrEmpty(a.Status) ? InstallingText() : a.Status;
        StatusDetail = a.StatusDetail;
        StatusSubDetail = a.StatusSubDetail;
        Progress = a.ProgressPercent;
      };
      CancelCommand = new RelayCommand(o => installProgress.Cancel());
    }

    public int InstallCount {
      get => m_InstallCount;
      set {
        m_InstallCount = value;
        OnPropertyChanged("InstallCount");
        StatusMessage = InstallingText();
      }
    }

    public string StatusMessage {
      get => m_StatusMessage;
      protected set {
        m_StatusMessage = value;
        OnPropertyChanged("StatusMessage");
      }
    }

    public string StatusDetail {
      get => m_StatusDetail;
      protected set {
        m_StatusDetail = value;
        OnPropertyChanged("StatusDetail");
      }
    }

    public string StatusSubDetail {
      get => m_StatusSubDetail;
      protected set {
        m_StatusSubDetail = value;
        OnPropertyChanged("StatusSubDetail");
      }
    }

    public int Progress {
      get => m_Progress;
      protected set {
        m_Progress = value;
        OnPropertyChanged("Progress");
      }
    }

    public RelayCommand CancelCommand { get; }

    public event PropertyChangedEventHandler PropertyChanged;

    private string InstallingText() {
      return string.Format(m_InstallCount == 1 ? UserFacingStrings.InstallProgress_Installing1Tool : UserFacingStrings.InstallProgress_InstallingNTools, m_InstallCount);
    }

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
