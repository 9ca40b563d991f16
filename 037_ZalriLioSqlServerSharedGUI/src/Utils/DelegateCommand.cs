/*
 * Adapts delegates to ICommand. Execute passes the parameter to the stored action, and CanExecute
 * asks the optional predicate. CanExecuteChanged fires only when a caller invokes
 * RaiseCanExecuteChanged.
 */
using System;
using System.Windows.Input;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
	public class DelegateCommand : ICommand
	{
		private readonly Func<object, bool> m_CanExecute;
		private readonly Action<object> m_ExecuteAction;

		public DelegateCommand(Action<object> executeAction)
		{
			m_ExecuteAction = executeAction;
		}

		public DelegateCommand(Action<object> executeAction, Func<object, bool> canExecute)
		{
			m_ExecuteAction = executeAction;
			m_CanExecute = canExecute;
		}

		public bool CanExecute(object parameter)
		{
			// With no predicate, the command is always enabled.
			return m_CanExecute == null || m_CanExecute(parameter);
		}

		public event EventHandler CanExecuteChanged;

		public void RaiseCanExecuteChanged()
		{
			if (CanExecuteChanged != null)
				CanExecuteChanged(this, EventArgs.Empty);
		}

		public void Execute(object parameter)
		{
			m_ExecuteAction(parameter);
		}
	}
}
