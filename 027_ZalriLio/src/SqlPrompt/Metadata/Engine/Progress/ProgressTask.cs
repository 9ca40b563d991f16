/*
 * Tracks one weighted task for progress reporting. The title, weight and cancellable flag are
 * fixed at construction, while the status, fraction done and message can change. Each changing
 * setter raises Updated only when the stored value actually differs, so listeners get no repeated
 * events for identical values. The constructor rejects a null title and any weight that is not
 * strictly positive.
 */
using System;

namespace ZalriLio.SqlPrompt.Metadata.Engine.Progress
{
    public class ProgressTask : ITaskProgress
    {
        private readonly string m_Title;
        private TaskStatus m_Status;
        private float m_PercentProgress;
        private readonly float m_Weight;
        private string m_Message;
        private readonly bool m_Cancellable;

        public ProgressTask(string title, float weight, bool cancellable = true)
        {
            if (title == null)
            {
                throw new ArgumentNullException("title");
            }
            // Written as a negated greater-than test so that NaN is rejected as well as zero and
            // negative weights.
            if (!(weight > 0.0f))
            {
                throw new ArgumentOutOfRangeException("weight");
            }
            m_Title = title;
            m_Weight = weight;
            m_Cancellable = cancellable;
        }

        public string Title
        {
            get { return m_Title; }
        }

        public event EventHandler Updated;

        protected virtual void OnUpdated()
        {
            // Copy to temporary variable reduces but does not eliminate chances
            // of calling a null reference (if last client unsubscribes before
            // this statement exits)
            EventHandler copyOfUpdated = Updated;
            // Handlers run synchronously on whichever thread changed the property.
            if (copyOfUpdated != null)
            {
                copyOfUpdated(this, EventArgs.Empty);
            }
        }

        public TaskStatus Status
        {
            get { return m_Status; }
            set
            {
                if (m_Status != value)
                {
                    m_Status = value;
                    OnUpdated();
                }
            }
        }

        public float PercentProgress
        {
            get { return m_PercentProgress; }
            set
            {
                // Progress is a fraction, not a percentage: 1.5 is stored as 1 and -0.2 as 0.
                // Comparing after clamping avoids an event when the clamped value is unchanged.
                value = Math.Max(0, Math.Min(1, value)); // Clamp to [0, 1]
                if (m_PercentProgress != value)
                {
                    m_PercentProgress = value;
                    OnUpdated();
                }
            }
        }

        public float Weight
        {
            get { return m_Weight; }
        }

        public string Message
        {
            get { return m_Message; }
            set
            {
                // Strings compare by value, so assigning an equal string raises no event.
                if (m_Message != value)
                {
                    m_Message = value;
                    OnUpdated();
                }
            }
        }

        public bool Cancellable
        {
            get { return m_Cancellable; }
        }
    }
}
