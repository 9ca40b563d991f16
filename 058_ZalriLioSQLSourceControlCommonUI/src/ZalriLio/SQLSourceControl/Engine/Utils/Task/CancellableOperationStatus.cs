using System;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// The status an operation's work is given: its reports go to the status handler, and a cancel
    /// is raised once.
    /// </summary>
    internal class CancellableOperationStatus : ICancellableOperationStatus
    {
        private readonly IProgress<ProgressStatus> m_StatusHandler;
        private volatile bool m_Cancelled;

        public CancellableOperationStatus(IProgress<ProgressStatus> statusHandler)
        {
            m_StatusHandler = statusHandler;
        }

        public event EventHandler Cancelled;

        public bool CheckForCancel()
        {
            return m_Cancelled;
        }

        public void CancelOperation()
        {
            if (m_Cancelled)
                return;
            m_Cancelled = true;
            Cancelled?.Invoke(this, EventArgs.Empty);
        }

        public void Report(ProgressStatus value)
        {
            m_StatusHandler.Report(value);
        }
    }
}
