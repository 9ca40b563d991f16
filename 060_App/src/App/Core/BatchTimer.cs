/*
 * Coalesces bursts of Trigger calls into one ProdBack event raised on the main form's thread. Each
 * Trigger bumps a counter and restarts a one-shot timer. When the timer fires, the count gathered
 * since the last event is handed over and zeroed.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace App.Core
{
	internal class BatchTimer
	{
		private const int DefaultInterval = 500;

		private int pendingCount;

		private readonly System.Threading.Timer timer;

		private string name = string.Empty;

		private int interval = DefaultInterval;

		public int Interval
		{
			get
			{
				return interval;
			}
			set
			{
				interval = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = ((value == null) ? string.Empty : value);
			}
		}

		public BatchTimer()
		{
			timer = new System.Threading.Timer(OnTimerElapsed, null, -1, -1);
		}

		public event EventHandler ProdBack;

		public void Trigger()
		{
			lock (this)
			{
				pendingCount++;
				// Restarting pushes the due time back: with a 500 ms interval, triggers at 0, 200
				// and 400 ms give one event near 900 ms with count 3.
				timer.Change(Interval, -1);
			}
		}

		public void Stop()
		{
			timer.Change(-1, -1);
		}

		private void OnTimerElapsed(object state)
		{
			PostToUi();
		}

		private void PostToUi()
		{
			try
			{
				AppHost.MainForm.BeginInvoke(new MethodInvoker(RaiseProdBack));
			}
			catch (Exception)
			{
			}
		}

		private void RaiseProdBack()
		{
			int count;
			lock (this)
			{
				count = pendingCount;
				pendingCount = 0;
			}
			if (ProdBack != null)
			{
				ProdBack(this, new CountEventArgs(count));
			}
		}
	}
}
