/*
 * Raises Tick periodically on its own background thread, which the constructor starts, instead of
 * on the UI message loop. The thread waits on an event while Period is zero, repeats
 * sleep-then-tick while Period is positive, and exits once Period turns negative, which is how
 * Dispose stops it.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace ZalriLio.Licensing.Client.UI.Controls
{
	public class ReliableTimer : IDisposable
	{
		private bool m_Disposed;

		private int m_Period;

		private readonly Thread m_Thread;

		private readonly AutoResetEvent m_StartEvent = new AutoResetEvent(false);

		public event EventHandler Tick;

		public ReliableTimer()
			: this(App.Resources.StringTable2.bqq())
		{
		}

		public ReliableTimer(string name)
		{
			m_Thread = new Thread(ThreadMain);
			m_Thread.Name = name;
			m_Thread.IsBackground = true;
			m_Thread.Priority = ThreadPriority.Normal;
			m_Thread.Start();
		}

		public int Period
		{
			get
			{
				lock (this)
				{
					return m_Period;
				}
			}
			set
			{
				// Minus one is accepted as another way to say zero, meaning stopped; the event is
				// set only on a change from zero to nonzero, which wakes the idle thread.
				int newPeriod = value == -1 ? 0 : value;
				int oldPeriod;
				lock (this)
				{
					oldPeriod = m_Period;
					if (newPeriod == oldPeriod)
					{
						return;
					}
					m_Period = newPeriod;
				}
				if (oldPeriod == 0 && newPeriod != 0)
				{
					m_StartEvent.Set();
				}
			}
		}

		[DebuggerNonUserCode]
		private void ThreadMain()
		{
			while (true)
			{
				m_StartEvent.WaitOne();
				while (true)
				{
					int period = Period;
					if (period < 0)
					{
						return;
					}
					if (period == 0)
					{
						break;
					}
					Thread.Sleep(period);
					// Period is read again after the sleep, so a stop or dispose during the wait
					// suppresses that tick.
					if (Period > 0)
					{
						OnTick(EventArgs.Empty);
					}
				}
			}
		}

		protected virtual void OnTick(EventArgs e)
		{
			if (Tick != null)
			{
				try
				{
					Tick(this, e);
				}
				catch (ObjectDisposedException)
				{
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (!m_Disposed && disposing)
			{
				// Any negative value ends ThreadMain; coming from zero, the setter also sets the
				// event, so the thread wakes and returns before Join.
				Period = int.MinValue;
				m_Thread.Join();
				m_StartEvent.Close();
				m_Disposed = true;
			}
		}
	}
}
