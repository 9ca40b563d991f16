// ZalriLio.Legacy.ProgressTasks: the percentage tracker under the name its callers use, for a
// legacy cancellable; the work is ZalriLio.Shared.Utils.ProgressPercentageTracker's.
using SharedUtils = global::ZalriLio.Shared.Utils;

namespace ZalriLio.Legacy.ProgressTasks
{
    public sealed class ProgressPercentageTracker
    {
        private readonly SharedUtils.ProgressPercentageTracker m_Tracker;

        public ProgressPercentageTracker()
        {
            m_Tracker = new SharedUtils.ProgressPercentageTracker();
        }

        public ProgressPercentageTracker(ICancellable subscriber)
        {
            m_Tracker = new SharedUtils.ProgressPercentageTracker(CancellableBridge.For(subscriber));
        }

        public int LowerLimit
        {
            get { return m_Tracker.LowerLimit; }
            set { m_Tracker.LowerLimit = value; }
        }

        public int UpperLimit
        {
            get { return m_Tracker.UpperLimit; }
            set { m_Tracker.UpperLimit = value; }
        }

        public string Message
        {
            get { return m_Tracker.Message; }
            set { m_Tracker.Message = value; }
        }

        public bool Increment()
        {
            return m_Tracker.Increment();
        }

        public bool Increment(int value)
        {
            return m_Tracker.Increment(value);
        }
    }
}
