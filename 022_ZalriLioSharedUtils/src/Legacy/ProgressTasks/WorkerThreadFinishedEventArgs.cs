// ZalriLio.Legacy.ProgressTasks: the progress-task model under the name its callers use, written from
// ZalriLio.Shared.Utils(.ProgressTasks) in this part.
using System;

namespace ZalriLio.Legacy.ProgressTasks
{
    /// <summary>
    /// Event args for the worker thread finished event
    /// </summary>
    public class WorkerThreadFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// Set once in the constructor and only read afterwards.
        /// </summary>
        private ProgressExecState m_TaskState;

        /// <summary>
        /// Constructor - stores the state being given to the object
        /// </summary>
        /// <param name="taskState">The task state.</param>
        public WorkerThreadFinishedEventArgs(ProgressExecState taskState)
        {
            // Store the state that we've finished with
            m_TaskState = taskState;
        }

        /// <summary>
        /// Task state of the worker thread that has just completed
        /// </summary>
        public ProgressExecState TasksState
        {
            // Returns the state exactly as it was handed over.
            get { return m_TaskState; }
        }
    }


}
