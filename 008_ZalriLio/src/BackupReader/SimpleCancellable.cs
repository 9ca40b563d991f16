/*
 * Logs progress for an operation with no outer display: Status starts as StatusHandler, which logs
 * only when the percentage rises into a new band of five.
 */
using System;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.BackupReader
{
    internal sealed class SimpleCancellable : ICancellable
    {
        private StatusEventHandler m_StatusEventHandler;
        private int m_LastPercentage = 0;

        public SimpleCancellable()
        {
            m_StatusEventHandler = new StatusEventHandler(StatusHandler);
        }

        public void CancelOperation()
        {
        }

        public StatusEventHandler Status
        {
            get
            {
                return m_StatusEventHandler;
            }
            set
            {
                m_StatusEventHandler = value;
            }
        }

        public void StatusHandler(Object a, StatusEventArgs b)
        {
            if (b.Percentage > m_LastPercentage)
            {
                // Integer division by 5 picks the band: going from 12 to 14 stays in band 2 and
                // logs nothing, while 14 to 15 moves to band 3 and logs.
                if ((b.Percentage / 5) > (m_LastPercentage / 5))
                {
                    Logger.Default.Log("Tracker: {0}% complete", b.Percentage);
                }
                m_LastPercentage = b.Percentage;
            }

        }
    }
}
