/*
 * Coordinates mapping runs on a SimpleProgressTaskExecutor supplied by a subclass and reports
 * their progress to registered listeners. StartMapping keeps a clone of the controller's project.
 * If the mapping is unchanged, it replays results and re-sends the last notification instead of
 * running again. Otherwise DoExecution cancels any running work, lets the subclass add tasks and
 * runs them on a thread-pool thread. The controller's saved state is captured before a run; a
 * finished run discards it and a worker-side cancel restores it. Worker events are honoured only
 * from the executor held in m_executor, and every notification records itself in m_taskState so it
 * can be replayed.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading;
using ZalriLio.Shared.Utils.ProgressTasks;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Projects;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
    public abstract class MappingCreationController : IMappingExecutor, IDisposable
    {

        protected MappingCreationController()
        {
            m_Listeners = new List<ISharedMappingControllerListener>();
            m_Project = null;
        }

        public virtual void SetController(IController controller)
        {
            m_Controller = controller;
        }

        /// <summary>
        /// Only marks the instance disposed; no executor, listener or saved state is released here.
        /// </summary>
        public void Dispose()
        {
            if (!m_disposed)
            {
                GC.SuppressFinalize(this);
                m_disposed = true;
            }
        }

        #region Base class properties

        /// <summary>
        /// While WaitTillCancel is polling, the three progress properties report the cancelling
        /// text and 0 rather than the executor's values. With no executor they report empty text
        /// and 0.
        /// </summary>
        public string CurrentTaskName
        {
            get
            {
                if (m_cancelling)
                    return "Cancelling previous task";
                if (Executor == null)
                    return "";
                return Executor.CurrentTaskName;
            }
        }

        public string CurrentText
        {
            get
            {
                if (m_cancelling)
                    return "Cancelling previous task";
                if (Executor == null)
                    return "";
                return Executor.CurrentText;
            }
        }

        public int CurrentPercentage
        {
            get
            {
                if (m_cancelling)
                    return 0;
                if (Executor == null)
                    return 0;
                return Executor.CurrentPercentage;
            }
        }

        public void AddListener(ISharedMappingControllerListener listener)
        {
            lock (m_Listeners)
            {
                if (!m_Listeners.Contains(listener))
                    m_Listeners.Add(listener);
            }
        }

        public void RemoveListener(ISharedMappingControllerListener listener)
        {
            lock (m_Listeners)
            {
                if (m_Listeners.Contains(listener))
                    m_Listeners.Remove(listener);
            }
        }

        /// <summary>
        /// Listeners are notified from a copy taken under the lock. A listener may therefore add or
        /// remove listeners during a callback, and callbacks run without holding the lock.
        /// </summary>
        private ISharedMappingControllerListener[] ListenerSnapshot()
        {
            lock (m_Listeners)
            {
                ISharedMappingControllerListener[] copy = new ISharedMappingControllerListener[m_Listeners.Count];
                m_Listeners.CopyTo(copy, 0);
                return copy;
            }
        }

        public IController Controller
        {
            get
            {
                return m_Controller;
            }
        }
        #endregion

        /// <summary>
        /// Re-sends whichever notification was issued last; with TaskState.None nothing is sent. A
        /// null exception message falls back to a generic text.
        /// </summary>
        private void StartPendingReplay()
        {
            switch (m_taskState)
            {
                case TaskState.NeedToCallFinished:
                    CallFinishTask();
                    break;
                case TaskState.NeedToCallCancel:
                    CallCancelledTask();
                    break;
                case TaskState.NeedToCallException:
                    CallExceptionOccured(m_exceptionMessage ?? "Internal Error Occured");
                    break;
                case TaskState.NeedToCallRefresh:
                    CallRefresh();
                    break;
                case TaskState.NeedToCallStarted:
                    CallTaskStarting();
                    break;
            }
        }

        /// <summary>
        /// Replays the given table events and always ends with a finished notification, whatever
        /// the previous state was.
        /// </summary>
        public void ForceRefreshOfDisplay(IList<SelectTableEvent> ste)
        {
            ExecuteReplayTasks(ste);
            CallFinishTask();
        }

        public void StartMapping(bool refresh)
        {
            // Passing refresh discards the cached clone, so the comparison below fails and the
            // mapping runs again.
            if (refresh)
            {
                m_Project = null;
            }
            // For example, a second StartMapping(false) with no mapping change since the last
            // clone skips execution and only replays.
            if (m_Project == null || !m_Controller.Project.MappingEquals(m_Project))
            {
                m_Project = ApplicationConfiguration.ProjectUtilities.Clone(m_Controller.Project);
            }
            else
            {
                ExecuteReplayTasks();
                StartPendingReplay();
                return;
            }
            DoExecution();
        }

        #region Internal methods

        protected bool IsCancelled()
        {
            // A null executor is treated as already stopped. Idle, Cancelled, Aborted and Waiting
            // all count as stopped.
            IProgressTaskExecutor executor = (IProgressTaskExecutor)Executor;
            if (executor == null)
                return true;
            return
                executor.StateOfTasks == ProgressExecState.Idle ||
                executor.StateOfTasks == ProgressExecState.Cancelled ||
                executor.StateOfTasks == ProgressExecState.Aborted ||
                executor.StateOfTasks == ProgressExecState.Waiting;
        }

        protected void CallCancelledTask()
        {
            // Each Call method stores its state before notifying, so StartPendingReplay can repeat
            // that notification later.
            m_taskState = TaskState.NeedToCallCancel;
            foreach (ISharedMappingControllerListener listener in ListenerSnapshot())
            {
                listener.CancelledTask();
            }
        }

        protected void CallRefresh()
        {
            m_taskState = TaskState.NeedToCallRefresh;
            foreach (ISharedMappingControllerListener listener in ListenerSnapshot())
            {
                listener.RefreshMapping();
            }
        }

        protected void CallTaskStarting()
        {
            m_taskState = TaskState.NeedToCallStarted;
            foreach (ISharedMappingControllerListener listener in ListenerSnapshot())
            {
                listener.TasksStarting();
            }
        }

        protected void CallFinishTask()
        {
            m_taskState = TaskState.NeedToCallFinished;
            foreach (ISharedMappingControllerListener listener in ListenerSnapshot())
            {
                listener.TasksFinished();
            }
        }

        protected void CallExceptionOccured(string message)
        {
            m_taskState = TaskState.NeedToCallException;
            foreach (ISharedMappingControllerListener listener in ListenerSnapshot())
            {
                listener.ExceptionOccured(message);
            }
        }

        private void TaskExceptionOccured(object sender, WorkerThreadExceptionEventArgs e)
        {
            bool refresh = false;
            // we don't want to respond to old events
            if (sender == m_executor)
            {
                // Only SQL errors reach listeners as exceptions, and their message is kept for
                // replay. Any other worker exception from the current executor leads to a refresh
                // notification instead.
                if (e.WorkerException is SqlException)
                {
                    m_exceptionMessage = e.WorkerException.Message;
                    CallExceptionOccured(m_exceptionMessage);
                }
                else
                    refresh = true;
                e.HasBeenHandled = true;
            }
            // Handlers are removed from whichever executor raised the event, current or stale, so
            // that executor raises no further events here.
            IProgressTaskExecutor executor = sender as IProgressTaskExecutor;
            if (executor != null)
            {
                executor.WorkerThreadExceptionEvent -= new WorkerThreadExceptionEvent(TaskExceptionOccured);
                executor.WorkerThreadFinishedEvent -= new WorkerThreadFinishedEvent(TaskFinished);
            }

            // this has to be done after the finished event has been removed
            if (refresh)
            {
                CallRefresh();
            }
        }

        private void TaskFinished(object sender, WorkerThreadFinishedEventArgs e)
        {
            if (sender == m_executor)
            {
                // On success the saved state is no longer needed and is discarded before listeners
                // hear that the run finished.
                if (m_executor.StateOfTasks == ProgressExecState.Finished)
                {
                    m_exceptionMessage = null;
                    if (savedState != null)
                    {
                        m_Controller.DiscardSavedState(savedState);
                        savedState = null;
                    }
                    CallFinishTask();
                }
                else
                {
                    if (m_executor.StateOfTasks == ProgressExecState.Cancelled)
                    {
                        // Clearing the cached project forces the next StartMapping to run again,
                        // and the saved state taken in ExecuteTasks is restored.
                        m_Project = null;
                        if (savedState != null)
                        {
                            m_Controller.RestoreSavedState(savedState);
                            savedState = null;
                        }
                        CallCancelledTask();
                    }
                    // This return skips the unsubscribe below, so a current executor that did not
                    // finish stays attached to these handlers.
                    return;
                }
            }
            IProgressTaskExecutor executor = sender as IProgressTaskExecutor;
            if (executor != null)
            {
                executor.WorkerThreadExceptionEvent -= new WorkerThreadExceptionEvent(TaskExceptionOccured);
                executor.WorkerThreadFinishedEvent -= new WorkerThreadFinishedEvent(TaskFinished);
            }
        }

        public void CancelMapping()
        {
            // This path discards the saved state instead of restoring it. It detaches the handlers
            // before cancelling, so TaskFinished cannot also report the cancel.
            if (TasksNeedCancelled)
            {
                m_Controller.DiscardSavedState(savedState);
                savedState = null;
                m_executor = Executor;
                m_executor.CancelOperation();
                m_executor.WorkerThreadExceptionEvent -= new WorkerThreadExceptionEvent(TaskExceptionOccured);
                m_executor.WorkerThreadFinishedEvent -= new WorkerThreadFinishedEvent(TaskFinished);
                m_Project = null;
                // cancel is synchronous
                if (!IsCancelled())
                {
                    // If the executor is still running, control passes to the controller's
                    // WaitTillCancel before the cancel notification goes out.
                    m_Controller.WaitTillCancel();
                }
                CallCancelledTask();
            }
        }

        /// <returns>true if we can continue with the mapping</returns>
        private bool CancelPreviousMapping()
        {
            if (TasksNeedCancelled)
            {
                m_executor = Executor;
                m_executor.CancelOperation();
                // If the executor has not stopped yet, listeners are told a task is starting and a
                // pool thread waits for the stop, then runs the new tasks. Returning false keeps
                // the caller from running them a second time.
                if (!IsCancelled())
                {
                    CallTaskStarting();
                    ThreadPool.QueueUserWorkItem(new WaitCallback(WaitTillCancel));
                    return false;
                }
                // The executor has already stopped: this detaches from it and reports the cancel,
                // and the caller then runs the new tasks at once.
                FireCancel();
            }
            return true;
        }

        /// <summary>
        /// Runs on a thread-pool thread and polls every 100 ms. m_cancelling is true only for the
        /// duration of the wait.
        /// </summary>
        private void WaitTillCancel(object state)
        {
            m_cancelling = true;
            while (!IsCancelled())
            {
                Thread.Sleep(100);
            }
            m_cancelling = false;
            if (Executor != null)
            {
                DoExecutionOfTasks();
            }
        }

        private void FireCancel()
        {
            // if we get to here the executor was cancelled
            if (m_executor != null)
            {
                m_executor.WorkerThreadExceptionEvent -= new WorkerThreadExceptionEvent(TaskExceptionOccured);
                m_executor.WorkerThreadFinishedEvent -= new WorkerThreadFinishedEvent(TaskFinished);

                CallCancelledTask();
            }
        }

        protected void DoExecution()
        {
            if (!CancelPreviousMapping())
            {
                return;
            }
            DoExecutionOfTasks();
        }

        private void DoExecutionOfTasks()
        {
            // The subclass queues its tasks first. TasksNeedExecuted then decides between a
            // background run and replaying the last notification.
            AddTasks();
            if (TasksNeedExecuted)
            {
                CallTaskStarting();
                // this means we can reestablish state
                ThreadPool.QueueUserWorkItem(new WaitCallback(ExecuteTasks));
            }
            else
            {
                StartPendingReplay();
            }
        }

        protected static bool IsCancelled(IProgressTaskExecutor e)
        {
            if (e == null)
                return true;
            return
                e.StateOfTasks == ProgressExecState.Idle ||
                e.StateOfTasks == ProgressExecState.Cancelled ||
                e.StateOfTasks == ProgressExecState.Aborted ||
                e.StateOfTasks == ProgressExecState.Waiting;
        }

        private void ExecuteTasks(object state)
        {
            m_executor = Executor;
            // Removing each handler before adding it leaves exactly one subscription even if this
            // executor was already subscribed, so events are not delivered twice.
            m_executor.WorkerThreadExceptionEvent -= new WorkerThreadExceptionEvent(TaskExceptionOccured);
            m_executor.WorkerThreadFinishedEvent -= new WorkerThreadFinishedEvent(TaskFinished);
            m_executor.WorkerThreadExceptionEvent += new WorkerThreadExceptionEvent(TaskExceptionOccured);
            m_executor.WorkerThreadFinishedEvent += new WorkerThreadFinishedEvent(TaskFinished);

            // Only one saved state is held at a time: any earlier one is discarded before the new
            // one is taken.
            if (savedState != null)
                m_Controller.DiscardSavedState(savedState);
            // this can hang during the cancel, but this is really a timing thing
            savedState = m_Controller.SavedState;
            // The executor is cancelled and polled every 100 ms until it reports a stopped state.
            // Only then is it handed to the controller to run the pending tasks.
            m_executor.CancelOperation();
            do
            {
                Thread.Sleep(100);
            } while (!IsCancelled((IProgressTaskExecutor)m_executor));
            m_Controller.RunPendingTasks(m_executor);
        }

        #endregion

        #region internal members

        protected readonly IList<ISharedMappingControllerListener> m_Listeners;
        protected IController m_Controller = null;
        protected IProject m_Project = null;
        /// <summary>
        /// The executor whose events are honoured; events from any other sender only cause
        /// unsubscription.
        /// </summary>
        protected SimpleProgressTaskExecutor m_executor;

        /// <summary>
        /// Subclass hooks: TasksNeedCancelled gates cancelling and Executor supplies the executor.
        /// AddTasks queues work, TasksNeedExecuted decides whether to run, and the
        /// ExecuteReplayTasks overloads reproduce earlier results without running.
        /// </summary>
        protected abstract bool TasksNeedCancelled { get;}
        protected abstract SimpleProgressTaskExecutor Executor { get; }
        protected abstract void AddTasks();
        protected abstract bool TasksNeedExecuted { get; }
        protected abstract void ExecuteReplayTasks();
        protected abstract void ExecuteReplayTasks(IList<SelectTableEvent> ste);

    		#endregion

        #region Instance variables

        private bool m_disposed = false;
        /// <summary>
        /// Kept so an exception notification can be replayed; cleared when a run finishes
        /// successfully.
        /// </summary>
        private string m_exceptionMessage = null;
        private TaskState m_taskState = TaskState.None;

        /// <summary>
        /// Written by the pool thread in WaitTillCancel and read by the progress properties.
        /// </summary>
        private bool m_cancelling = false;
        /// <summary>
        /// Controller state captured before a run. It is restored on a worker-side cancel and
        /// discarded on success or on CancelMapping.
        /// </summary>
        private object savedState = null;

        #endregion

    }
}
