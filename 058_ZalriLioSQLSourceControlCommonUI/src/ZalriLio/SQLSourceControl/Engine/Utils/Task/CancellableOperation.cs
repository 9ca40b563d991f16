using System;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// Runs its delegate once with a status of its own; a cancel asked for before or while it runs
    /// ends Invoke with an OperationCanceledException.
    /// </summary>
    public class CancellableOperation : ICancellableOperation
    {
        private readonly CancellableOperationDelegate m_Operation;
        private readonly CancellableOperationStatus m_Status;

        public CancellableOperation(string displayName, CancellableOperationDelegate operation, IStatusHandlerFactory statusHandlerFactory)
        {
            DisplayName = displayName;
            m_Operation = operation;
            m_Status = new CancellableOperationStatus(statusHandlerFactory.Create(
                status => Status?.Invoke(this, new StatusEventArgs(status.Message, status.Percentage))));
        }

        public string DisplayName { get; }

        public StatusEventHandler Status { get; set; }

        public void Invoke()
        {
            if (!m_Status.CheckForCancel())
                m_Operation(m_Status);
            if (m_Status.CheckForCancel())
                throw new OperationCanceledException(DisplayName);
        }

        public void CancelOperation()
        {
            m_Status.CancelOperation();
        }
    }
}
