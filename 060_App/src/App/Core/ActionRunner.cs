/*
 * Runs a handler's RunConnect on a thread-pool thread while the calling UI thread keeps pumping
 * messages, then returns what the worker stored in the shared result field. RunWithOptions queues
 * RunWorker and polls completedEvent, which RunWorker sets when done. The other Run methods only
 * pass a null argument or no flags. Primary disables the host and shows a wait cursor for the
 * whole wait.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace App.Core
{
	internal class ActionRunner : IDisposable
	{
		private readonly AutoResetEvent completedEvent = new AutoResetEvent(initialState: false);

		private object result;

		public void Dispose()
		{
			completedEvent.Close();
		}

		public object RunWithOptions(IResultHandler handler, object argument, OperationFlags flags)
		{
			result = null;
			// If the work item can't be queued, RunConnect runs synchronously on this thread and
			// no control is shown.
			if (!ThreadPool.QueueUserWorkItem(RunWorker, new object[2] { handler, argument }))
			{
				return handler.RunConnect(argument);
			}
			if ((flags & OperationFlags.Primary) != 0)
			{
				AppHost.Enabled = false;
				AppHost.WaitCursor = true;
			}
			handler.PositionControl(argument);
			bool flag = false;
			DateTime dateTime = DateTime.Now;
			if ((flags & OperationFlags.Secondary) == 0)
			{
				// Without Secondary the control appears only after 250 ms; with it, the control
				// appears at the first 50 ms poll that times out.
				dateTime = dateTime.AddMilliseconds(250.0);
			}
			while (!NativeMethods.WaitForHandle(completedEvent, 50))
			{
				Application.DoEvents();
				if (!flag && DateTime.Now.CompareTo(dateTime) > 0)
				{
					handler.ShowControl(argument);
					flag = true;
				}
				if (flag)
				{
					handler.RefreshControl(argument);
				}
			}
			if (flag)
			{
				handler.HideControl(argument);
			}
			if ((flags & OperationFlags.Primary) != 0)
			{
				AppHost.WaitCursor = false;
				AppHost.Enabled = true;
			}
			return result;
		}

		private void RunWorker(object state)
		{
			object[] array = (object[])state;
			IResultHandler handler = (IResultHandler)array[0];
			object arg = array[1];
			try
			{
				result = handler.RunConnect(arg);
			}
			catch (Exception exception)
			{
				AppHost.ShowUnhandledError(exception, null);
			}
			finally
			{
				// Set in finally so the wait loop ends even when RunConnect throws, which leaves
				// result null.
				completedEvent.Set();
			}
		}

		public object RunWithArgument(IResultHandler handler, object argument)
		{
			return RunWithOptions(handler, argument, OperationFlags.None);
		}

		public object RunWithFlags(IResultHandler handler, OperationFlags flags)
		{
			return RunWithOptions(handler, null, flags);
		}

		public object RunDefault(IResultHandler handler)
		{
			return RunWithOptions(handler, null, OperationFlags.None);
		}
	}
}
