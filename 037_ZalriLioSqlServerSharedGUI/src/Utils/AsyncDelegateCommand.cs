using System;
using System.Threading.Tasks;
using SmartExceptionsUI;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
	/// Define an ICommand implementation to run async code
	/// Created following https://stackoverflow.com/a/2948877
	public class AsyncDelegateCommand: DelegateCommand
	{
		/// <summary>
		/// The wrapped lambda runs as async void, so failures have to be reported inside
		/// DoWithErrorReporting rather than by the caller.
		/// </summary>
		public AsyncDelegateCommand(Func<object, Task> executeAction): base(async _ => {await DoWithErrorReporting(_, executeAction);})
		{
		}

		public AsyncDelegateCommand(Func<object, Task> executeAction, Func<object, bool> canExecute): base(async _ => {await DoWithErrorReporting(_, executeAction);}, canExecute)
		{
		}
		
		
		/// <summary>
		/// Wrap a task in a try catch using SmartExceptions
		/// </summary>
		/// <remarks>
		/// async void methods cannot be caught, they are void. This method wraps an un-awaited task in a way that the async void method can call it and return gracefully
		/// Will look ugly in any deployed apps. This allows us to use SmartExceptions in our Shared code, which is problematic otherwise
		/// Currently copies code snippet: https://stackoverflow.com/questions/6106034/wrapping-a-task-with-exception-handling
		/// </remarks> 
		static async Task DoWithErrorReporting(object param, Func<object, Task> executeAction)
		{
			// The task is kept so that its Exception is reported. That is the AggregateException
			// with every fault, not only the first one that await rethrows.
			Task task = executeAction(param);
			try
			{
				await task;
			}
			catch
			{
				// A cancelled task has no Exception, and a cancel is no failure to report.
				if (!task.IsCanceled)
					ExceptionReporting.Report(task.Exception);
			}
		}
	}
}
