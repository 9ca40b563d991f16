/*
 * Scales progress reported as 0 to 100 into a lower..upper slice of an outer range and forwards it
 * to a status handler. Once Cancelled is set, it throws OperationCanceledException after
 * reporting.
 */
using System;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.BackupReader
{
	internal sealed class ProgressTracker : IProgressTracker
	{
		private StatusEventHandler m_Status;
		private int m_LowerBound;
		private int m_UpperBound = 100;

		private string m_Message = null;
		private int m_Percentage = 0;
		private bool m_Cancelled = false;

		public ProgressTracker(ICancellable cancellable, int lowerBound, int upperBound)
		{
			Status = cancellable.Status;
			m_LowerBound = lowerBound;
			m_UpperBound = upperBound;
			m_Percentage = 0;
		}

		public ProgressTracker()
		{
			// Defaults to a handler that ignores reports, so SetStatus still works and can still
			// raise cancellation.
			Status = new StatusEventHandler(this.StatusHandler);
		}

		public ProgressTracker(StatusEventHandler handler)
		{
			Status = handler;
		}

		public ZalriLio.Legacy.ProgressTasks.StatusEventHandler Status
		{
			get { return m_Status; }
			set { m_Status = value; }
		}

		public void SetStatus(string message)
		{
			SetStatus(new StatusEventArgs(message, m_Percentage));
			// The message is stored only after the report, so a cancellation exception leaves the
			// previous message in place.
			m_Message = message;
		}

		public void SetStatus(int percentage)
		{
			SetStatus(new StatusEventArgs(m_Message, percentage));
			m_Percentage = percentage;
		}

		public void SetStatus(string message, int percentage)
		{
			SetStatus(new StatusEventArgs(message, percentage));
			m_Message = message;
			m_Percentage = percentage;
		}

		public bool Cancelled
		{
			get { return m_Cancelled; }
			set { m_Cancelled = value; }
		}

		private void SetStatus(StatusEventArgs status)
		{
			int percentage = status.Percentage;
			if (percentage > 100)
			{
				percentage = 100;
			}
			if (percentage >= 0)
			{
				// E.g. bounds 20 and 60 with 50 percent give 20 + 50 * 40 / 100 = 40; values over
				// 100 are clamped first and negatives pass through unscaled.
				percentage = m_LowerBound + (percentage * (m_UpperBound - m_LowerBound) / 100);
			}
			if (m_Status != null)
			{
				m_Status(this, new StatusEventArgs(status.Message, percentage));
			}
			if (Cancelled)
			{
				throw new OperationCanceledException();
			}
		}

		private void StatusHandler(object sender, StatusEventArgs eventargs)
		{ }
	}
}
