/*
 * Holds a cancellation flag that long-running work polls through Cancelled, and raises Status with
 * a whole percentage at roughly one-percent steps of progress.
 */
using System.ComponentModel;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.Shared.Utils
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ProgressCancellable : ICancellable
    {
        private bool m_Cancelled;

        /// <summary>
        /// This only sets the flag, so the running work must check Cancelled itself to stop.
        /// </summary>
        public void CancelOperation()
        {
            lock (this)
            {
                m_Cancelled = true;
            }
        }

        protected void UpdateProgress(int progress, int maxProgress)
        {
            // With maxProgress 500 the step is 5, so progress 10 reports 2 and progress 12 reports
            // nothing. Below 100 the step is fractional, so every progress value reports.
            float segmentTriggerValue = (maxProgress / 100f);
            if ((int)(progress % segmentTriggerValue) == 0)
            {
                Status?.Invoke(this, new StatusEventArgs((int)(((double)progress / (double)maxProgress) * 100)));
            }
        }

        /// <summary>
        /// Value indicating whether this instance has been cancelled.
        /// </summary>
        public bool Cancelled
        {
            get
            {
                return m_Cancelled;
            }
            set
            {
                lock (this)
                {
                    m_Cancelled = value;
                }
            }
        }

        /// <summary>
        /// Event fired on the progression.
        /// </summary>
        public StatusEventHandler Status { get; set; }
    }
}
