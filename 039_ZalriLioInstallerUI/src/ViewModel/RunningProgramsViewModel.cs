/*
 * Backs the page that checks for running programs, where a null RunningPrograms means the check
 * has not been done yet. After Reset, the first non-null assignment continues on its own when the
 * list is empty. After that, Continue is enabled only when a checked list is empty. Back cancels
 * the automatic continue.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ZalriLio.Honeycomb.Wpf;
using ZalriLio.Installer.Model;
using ZalriLio.Installer.UI.Logic;
using ZalriLio.Installer.UI.Properties;
using ZalriLio.Installer.UI.Support;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  public class RunningProgramsViewModel : IRunningProgramsViewModel {
    private IEnumerable<RunningProgram> m_RunningPrograms;

    private bool ShouldContinueAutomatically;

    public RunningProgramsViewModel() {
      BackCommand = new RelayCommand(
        o => {
          ShouldContinueAutomatically = false;
          BackClicked?.Invoke(this, EventArgs.Empty);
        },
        o => true);

      ContinueCommand = new RelayCommand(
        o => ContinueClicked?.Invoke(this, EventArgs.Empty),
        o => CanContinue);

      Reset();
    }

    public bool CanContinue => RunningProgramsChecked && !RunningPrograms.Any();

    public void Reset() {
      // The setter clears ShouldContinueAutomatically, so the flag must be set after this
      // assignment for it to stay true.
      RunningPrograms = null;
      ShouldContinueAutomatically = true;
    }

    public bool RunningProgramsChecked => RunningPrograms != null;

    public IEnumerable<RunningProgram> RunningPrograms {
      get => m_RunningPrograms;

      set {
        // Automatically continue if specifically requested that we should
        if (ShouldContinueAutomatically && value != null && !value.Any()) {
          ContinueClicked?.Invoke(this, null);
        }

        ShouldContinueAutomatically = false;
        m_RunningPrograms = value;
        // Asks WPF to query CanExecute again so ContinueCommand follows the new CanContinue.
        DispatcherInvoker.InvalidateRequerySuggested();
        OnPropertyChanged("RunningPrograms");
        OnPropertyChanged("RunningProgramsChecked");
        OnPropertyChanged("CanContinue");
      }
    }

    public event EventHandler<EventArgs> BackClicked;
    public event EventHandler<EventArgs> ContinueClicked;

    public RelayCommand BackCommand { get; }

    public RelayCommand ContinueCommand { get; }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
