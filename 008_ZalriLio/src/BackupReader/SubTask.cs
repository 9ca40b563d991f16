/*
 * Lets one step of a larger operation report its own 0-100 progress as a slice of its parent's
 * range. Status hands out StatusHandler, which rescales each report into the lower-upper span and
 * forwards it to the parent's handler, if the parent has one.
 */
using System;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.BackupReader
{
    internal sealed class SubTask : ICancellable
    {
        private readonly ICancellable m_Parent;
	    private readonly int m_UpperBound;
	    private readonly int m_LowerBound;
        private readonly StatusEventHandler m_Status;

	    public SubTask(ICancellable parent, int lowerBound, int upperBound)
	    {
		    m_Parent = parent;
		    m_LowerBound = lowerBound;
		    m_UpperBound = upperBound;
            m_Status = new StatusEventHandler(StatusHandler);
	    }

        private void StatusHandler(object sender, StatusEventArgs ea)
        {
            int per = ea.Percentage;
            if (per > 100)
            {
                per = 100;
            }
            String message = ea.Message == String.Empty ? null : ea.Message;
            if (m_Parent != null && m_Parent.Status != null)
            {
                // Example: bounds 20 and 60 with per 50 give 20 + 50*40/100 = 40; because per was
                // capped above, any report over 100 maps to the upper bound.
                m_Parent.Status(sender, new StatusEventArgs(message, (m_LowerBound + ((per * (m_UpperBound - m_LowerBound)) / 100))));
            }
        }

        public void CancelOperation()
        {
        }

        public StatusEventHandler Status
        {
            get
            {
                return m_Status;
            }
            set
            {
                m_Parent.Status = value;
            }
        }
    }

}
