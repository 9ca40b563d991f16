/*
 * Runs delegates on the UI thread through any registered control whose window handle exists, and
 * holds back asynchronous work until such a control is ready. Controls join through AddCandidate;
 * their handle events keep the available set current, and m_ReadyHandle is signalled while the set
 * is non-empty or once shutdown has begun. BeginInvoke with no control ready parks the call on a
 * thread-pool wait on that handle, then tries again. After the shutdown event, queued and new
 * asynchronous calls are logged and dropped, and synchronous calls fail with
 * OperationCanceledException.
 */
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI
{
	public class DelayedInvoker : IListener<BeginShutdownEvent>, IDelayedInvoker, IRequireInitialization
	{
		/// <summary>
		/// Guards m_Shutdown, m_Availables and the ready handle together, so a control cannot be
		/// picked while the set or the shutdown flag is changing.
		/// </summary>
		private readonly object m_Lock = new object();
		private bool m_Shutdown;
		private readonly ILogger m_Logger = LogManager.GetLogger<DelayedInvoker>();
		/// <summary>
		/// Kept set while any control is usable or after shutdown, so parked BeginInvoke calls wake
		/// up in both cases.
		/// </summary>
		private readonly ManualResetEvent m_ReadyHandle = new ManualResetEvent(false);
		private readonly HashSet<Control> m_Availables = new HashSet<Control>();

		public void BeginInvoke(Delegate method, object[] args)
		{
			lock (m_Lock)
			{
				// Nothing is queued once shutdown is flagged; the call is only logged.
				if (m_Shutdown)
					m_Logger.Debug(string.Format("Not running BeginInvoke '{0}' since shutdown has started.", method));
				else
				{
					ISynchronizeInvoke synchronizeInvoke;
					if (TryGetCurrentImplementor(out synchronizeInvoke))
						synchronizeInvoke.BeginInvoke((Action) (() => PerformBeginInvoke(method, args)), new object[0]);
					else
					{
						m_Logger.Debug(string.Format("Scheduling delayed BeginInvoke: '{0}'", method));
						// The wait runs once and never times out; when it fires, BeginInvoke runs
						// again and re-checks shutdown and the available controls.
						RegisterWaitForSingleObject(m_ReadyHandle, DelayedBeginInvoke(method, args));
					}
				}
			}
		}

		private void RegisterWaitForSingleObject(ManualResetEvent waitObject, Action callBack)
		{
			// Timeout -1 means wait forever, and true means the callback runs once only.
			ThreadPool.RegisterWaitForSingleObject(waitObject, delegate { callBack(); }, null, -1, true);
		}

		private void PerformBeginInvoke(Delegate method, object[] args)
		{
			lock (m_Lock)
			{
				// Shutdown is checked again on the UI thread, since it may have begun after the
				// call was queued.
				if (m_Shutdown)
				{
					m_Logger.Debug(string.Format("Not running BeginInvoke '{0}' since shutdown has finished.", method));
					return;
				}
			}

			// The delegate runs outside the lock so it can call back into this invoker without
			// holding m_Lock.
			method.DynamicInvoke(args);
		}

		private Action DelayedBeginInvoke(Delegate method, object[] args)
		{
			return () =>
			{
				m_Logger.Debug(string.Format("Executing delayed BeginInvoke: '{0}'", method));
				BeginInvoke(method, args);
			};
		}

		public void InvokeIfNotShuttingDown(Delegate method, object[] args)
		{
			if (!m_Shutdown)
			{
				try
				{
					// OperationCanceledException from Invoke, which marks shutdown, is swallowed,
					// so callers do not see a late shutdown as an error.
					Invoke(method, args);
				}
				catch (OperationCanceledException)
				{
				}
			}
		}

		public object Invoke(Delegate method, object[] args)
		{
			ISynchronizeInvoke invoker;

			lock (m_Lock)
			{
				// With no control available, the exception type tells a caller whether shutdown
				// caused it or the UI is simply not ready yet.
				if (!TryGetCurrentImplementor(out invoker))
				{
					if (m_Shutdown)
						throw new OperationCanceledException("Can't invoke after shutdown has begun");
					else
						throw new InvalidOperationException("Didn't have an invoker ready for this request");
				}
			}

			try
			{
				// On the UI thread already, the delegate runs directly, since Invoke there is not
				// needed.
				if (invoker.InvokeRequired)
					return invoker.Invoke(method, args);
				else
					return method.DynamicInvoke(args);
			}
			catch (InvalidOperationException e)
			{
				lock (m_Lock)
				{
					// An InvalidOperationException during shutdown, such as from a control losing
					// its handle, is reported as cancellation; other times it is rethrown
					// unchanged.
					if (m_Shutdown)
						throw new OperationCanceledException("Can't invoke after shutdown has begun", e);
					else
						throw;
				}
			}
		}

		/// <summary>
		/// Must be called holding m_Lock; any available control serves, as HashSet order is not
		/// defined.
		/// </summary>
		private bool TryGetCurrentImplementor(out ISynchronizeInvoke invoker)
		{
			invoker = m_Availables.FirstOrDefault();
			return (invoker != null);
		}

		public void AddCandidate(Control invoker)
		{
			lock (m_Lock)
			{
				// Handlers are hooked before the handle check, so a handle created or destroyed
				// later still updates the set.
				invoker.HandleCreated += (sender, e) => HandleCreated(invoker);
				invoker.HandleDestroyed += (sender, e) => HandleDestroyed(invoker);
				if (invoker.IsHandleCreated)
				{
					m_Availables.Add(invoker);
					m_ReadyHandle.Set();
				}
			}
		}

		private void HandleDestroyed(Control control)
		{
			lock (m_Lock)
			{
				if (!control.IsHandleCreated)
					throw new InvalidOperationException("Handle was already destroyed");

				m_Availables.Remove(control);
				// With the last control gone, the handle is reset, so new BeginInvoke calls wait
				// again.
				if (m_Availables.Count == 0)
					m_ReadyHandle.Reset();
			}
		}

		private void HandleCreated(Control control)
		{
			lock (m_Lock)
			{
				if (!control.IsHandleCreated)
					throw new InvalidOperationException("Handle was not actually created");

				m_Availables.Add(control);
				m_ReadyHandle.Set();
			}
		}

		#region IListener<BeginShutdownEvent> Members

		public void OnNext(BeginShutdownEvent message)
		{
			OnBeginShutdown();
		}
		#endregion

		/// <summary>
		/// Setting the handle here wakes every parked BeginInvoke, which then sees the flag and
		/// logs instead of running.
		/// </summary>
		public void OnBeginShutdown()
		{
			lock (m_Lock)
			{
				m_Shutdown = true;
				m_ReadyHandle.Set();
			}
		}

		public void InvokeWithRevertToCurrentThreadOnFail(Action action)
		{
			// Tells apart a failure to reach the UI thread, where started is still false, from an
			// exception thrown by the action itself.
			bool started = false;
			try
			{
				Invoke((Action) (() => { started = true; action(); }), new object[] {});
			}
			catch (Exception e)
			{
				if (started)
					throw;
				m_Logger.Warn(e, "Failed to get invoker => performing action on calling thread");
				// If Invoke fails before the action starts, the action runs on the calling thread.
				// Failures thrown by the action itself are passed on to the caller.
				action();
			}
		}
	}
}
