/*
 * Backs the license-agreement page with a FlowDocument to display and three commands. Each command
 * only raises AcceptClicked, BackClicked or PrintClicked and leaves the actual handling to
 * whatever subscribes to those events.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Documents;
using ZalriLio.Honeycomb.Wpf;
using ZalriLio.Installer.UI.Properties;
using ZalriLio.Installer.UI.Support;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  public class EulaViewModel : IEulaViewModel {
    public EulaViewModel() {
      // Each command reads its event when it runs, so handlers attached after construction still
      // receive clicks, and with none attached a click does nothing.
      AcceptCommand = new RelayCommand(o => AcceptClicked?.Invoke(this, EventArgs.Empty));
      BackCommand = new RelayCommand(o => BackClicked?.Invoke(this, EventArgs.Empty));
      PrintCommand = new RelayCommand(o => PrintClicked?.Invoke(this, EventArgs.Empty));
    }

    public FlowDocument EulaDocument { get; set; }
    public event EventHandler<EventArgs> BackClicked;
    public event EventHandler<EventArgs> AcceptClicked;
    public event EventHandler<EventArgs> PrintClicked;
    public event PropertyChangedEventHandler PropertyChanged;

    public RelayCommand AcceptCommand { get; }

    public RelayCommand BackCommand { get; }

    public RelayCommand PrintCommand { get; }

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
