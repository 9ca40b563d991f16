// ZalriLio.Legacy.ProgressTasks: the progress-task model under the name its callers use, written from
// ZalriLio.Shared.Utils(.ProgressTasks) in this part.
using System;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Legacy.ProgressTasks
{
    /// <summary>
    /// Event arguments that are used when a
    /// </summary>
    public class WorkerThreadExceptionEventArgs : System.EventArgs
    {
        readonly Exception m_Exception;
        readonly ProgressTask m_Task;
        /// <summary>
        /// Left false until a handler sets it.
        /// </summary>
        bool m_HasBeenHandled;

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkerThreadExceptionEventArgs"/> class.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="exception">The exception.</param>
        public WorkerThreadExceptionEventArgs(ProgressTask task, Exception exception)
        {
            // Task and exception are stored as given; null is not rejected.
            m_Exception = exception;
            m_Task = task;
        }

        /// <summary>
        /// Gets The Exception that occured in the thread
        /// </summary>
        public Exception WorkerException
        {
            get { return m_Exception; }
        }

        /// <summary>
        /// Logs the exception to the exception logger
        /// </summary>
        public void LogEvent()
        {
            // Passes the exception on even when it is a cancellation.
            ExceptionLogger.Log(WorkerException);
        }

        /// <summary>
        /// Sets a value that indicates wether or not
        /// </summary>
        /// <value><c>true</c> if [has been handled]; otherwise, <c>false</c>.</value>
        public bool HasBeenHandled
        {
            set { m_HasBeenHandled = value; }
            get { return m_HasBeenHandled; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance of <see cref="WorkerThreadExceptionEventArgs"/> has been cancelled.
        /// </summary>
        /// <value><c>true</c> if this instance has been cancelled; otherwise, <c>false</c>.</value>
        public bool HasBeenCancelled
        {
            // Covers both the framework's OperationCanceledException, including its subclasses,
            // and the library's own OperationCancelledException. A null exception counts as not
            // cancelled.
            get { return m_Exception is System.OperationCanceledException || m_Exception is OperationCancelledException; }
        }

        /// <summary>
        /// Gets The task that cause the exception
        /// </summary>
        public ProgressTask Task
        {
            get { return m_Task; }
        }
    }

}
