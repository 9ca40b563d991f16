using System;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// Progress reports are passed on from a pool thread, at most one per interval: a report made
    /// while one is being shown waits, and only the latest of those waiting is shown.
    /// </summary>
    public class ThrottlingStatusHandlerFactory : IStatusHandlerFactory
    {
        private static readonly TimeSpan s_Interval = TimeSpan.FromMilliseconds(100);

        private readonly IThreadPool m_ThreadPool;
        private readonly IDelayer m_Delayer;

        public ThrottlingStatusHandlerFactory(IThreadPool threadPool, IDelayer delayer)
        {
            m_ThreadPool = threadPool;
            m_Delayer = delayer;
        }

        public IProgress<ProgressStatus> Create(Action<ProgressStatus> showStatus)
        {
            return new ThrottlingStatusHandler(this, showStatus);
        }

        private class ThrottlingStatusHandler : IProgress<ProgressStatus>
        {
            private readonly ThrottlingStatusHandlerFactory m_Factory;
            private readonly Action<ProgressStatus> m_ShowStatus;
            private readonly object m_Lock = new object();
            private ProgressStatus m_Latest;
            private bool m_Showing;

            public ThrottlingStatusHandler(ThrottlingStatusHandlerFactory factory, Action<ProgressStatus> showStatus)
            {
                m_Factory = factory;
                m_ShowStatus = showStatus;
            }

            public void Report(ProgressStatus value)
            {
                lock (m_Lock)
                {
                    m_Latest = value;
                    if (m_Showing)
                        return;
                    m_Showing = true;
                }
                m_Factory.m_ThreadPool.QueueUserWorkItem(ShowWaitingReports);
            }

            private void ShowWaitingReports()
            {
                while (true)
                {
                    ProgressStatus status;
                    lock (m_Lock)
                    {
                        status = m_Latest;
                        m_Latest = null;
                        if (status == null)
                        {
                            m_Showing = false;
                            return;
                        }
                    }
                    m_ShowStatus(status);
                    m_Factory.m_Delayer.Delay(s_Interval);
                }
            }
        }
    }
}
