/*
 * Adapts a plain Action to WPF's ICommand: it can always execute, ignores the command parameter
 * and never raises CanExecuteChanged.
 */
#region

using System;
using System.Windows.Input;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  public class InstallerActionCommand : ICommand {
    private readonly Action m_Action;

    public InstallerActionCommand(Action action) {
      m_Action = action;
    }

    public bool CanExecute(object parameter) {
      return true;
    }

    public void Execute(object parameter) {
      m_Action.Invoke();
    }

    public event EventHandler CanExecuteChanged;
  }
}
