using System;
using System.Threading;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;
using ZalriLio.SQLSourceControl.Resources.Engine;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// Runs its function only while it holds the lock, so operations sharing a lock run one at a
    /// time; without a lock of their own they share one. While it waits it shows the waiting
    /// message, and a cancel ends the wait. A cancel ends Invoke with an OperationCanceledException.
    /// </summary>
    public class MutexedCancellableOperation<T> : ICancellableOperation<T>
    {
        private static readonly object s_SharedLock = new object();
        private static readonly TimeSpan s_WaitInterval = TimeSpan.FromMilliseconds(100);

        private readonly Func<ICancellableOperationStatus, T> m_Operation;
        private readonly object m_Lock;
        private readonly string m_WaitingMessage;
        private readonly CancellableOperationStatus m_Status;

        public MutexedCancellableOperation(Func<ICancellableOperationStatus, T> operation, IStatusHandlerFactory statusHandlerFactory)
            : this(operation, s_SharedLock, EngineStrings.WaitingForOtherOps, statusHandlerFactory)
        {
        }

        public MutexedCancellableOperation(Func<ICancellableOperationStatus, T> operation, object lockObject, string waitingMessage, IStatusHandlerFactory statusHandlerFactory)
        {
            m_Operation = operation;
            m_Lock = lockObject;
            m_WaitingMessage = waitingMessage;
            m_Status = new CancellableOperationStatus(statusHandlerFactory.Create(
                status => Status?.Invoke(this, new StatusEventArgs(status.Message, status.Percentage))));
        }

        public event StatusEventHandler Status;

        public T Invoke()
        {
            bool lockTaken = false;
            try
            {
                Monitor.TryEnter(m_Lock, ref lockTaken);
                if (!lockTaken)
                    m_Status.Report(new ProgressStatus(m_WaitingMessage, 0));
                while (!lockTaken && !m_Status.CheckForCancel())
                    Monitor.TryEnter(m_Lock, s_WaitInterval, ref lockTaken);

                T result = default(T);
                if (lockTaken && !m_Status.CheckForCancel())
                    result = m_Operation(m_Status);
                if (m_Status.CheckForCancel())
                    throw new OperationCanceledException(m_WaitingMessage);
                return result;
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(m_Lock);
            }
        }

        public void CancelOperation()
        {
            m_Status.CancelOperation();
        }
    }
}
