using System;
using System.Threading.Tasks;
using System.Windows.Input;
using SmartExceptionsUI;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
	/// <summary>
	/// An async command that runs one at a time: while a run is in progress it can't execute, so a
	/// second click does not open a second window over the first. Failures are reported as
	/// AsyncDelegateCommand reports them.
	/// </summary>
	public class ExclusiveCommand : ICommand
	{
		private readonly Func<object, Task> m_ExecuteAction;
		private readonly Func<object, bool> m_CanExecute;
		private bool m_Running;

		public ExclusiveCommand(Func<object, Task> executeAction, Func<object, bool> canExecute)
		{
			m_ExecuteAction = executeAction;
			m_CanExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter)
		{
			return !m_Running && m_CanExecute(parameter);
		}

		public void RaiseCanExecuteChanged()
		{
			CanExecuteChanged?.Invoke(this, EventArgs.Empty);
		}

		public async void Execute(object parameter)
		{
			if (m_Running)
				return;
			m_Running = true;
			RaiseCanExecuteChanged();
			try
			{
				await m_ExecuteAction(parameter);
			}
			catch (Exception e)
			{
				ExceptionReporting.Report(e);
			}
			finally
			{
				m_Running = false;
				RaiseCanExecuteChanged();
			}
		}
	}
}
