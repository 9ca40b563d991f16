/*
 * Drives a restart prompt: it holds the list of items to show and exposes two commands that raise
 * RestartNowClicked or RestartLaterClicked.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using ZalriLio.Honeycomb.Wpf;
using ZalriLio.Installer.UI.Support;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  internal class RestartDialogViewModel : INotifyPropertyChanged {
    public List<string> Items { get; set; }

    /// <summary>
    /// Each read of the property builds a new RelayCommand. The event is read only when the command
    /// runs, and OnClicked does nothing if no handler is attached.
    /// </summary>
    public ICommand RestartNowCommand =>
      new RelayCommand(x => OnClicked(RestartNowClicked), null);

    public ICommand RestartLaterCommand =>
      new RelayCommand(x => OnClicked(RestartLaterClicked), null);

    public event PropertyChangedEventHandler PropertyChanged;
    public event Action RestartNowClicked;
    public event Action RestartLaterClicked;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected virtual void OnClicked(Action action) {
      if (action != null) {
        action();
      }
    }
  }
}
