using System;
using System.Collections.Generic;
using System.Threading;

using log4net;

using ZalriLio.Profiler.Logging;

namespace ZalriLio.Profiler.Tasks
{
    /// <summary>
    /// 	Simple object to track cancellation and completion of units of work that may span multiple
    /// 	thread entry points.
    /// </summary>
    public class Task : ITaskOwner
    {
        /// <summary>
        /// One lock is shared by every task, guarding the subtask trees, stage and the queued flags
        /// across all instances.
        /// </summary>
        private static readonly object TaskLock = new object();
        private static readonly ILog logger = LogService.GetLogger("ZalriLio.Memory.Engine.Tasks.Task");

        private static int taskSerial;

        /// <summary>
        /// Each thread has its own current task, so a new Task on a thread becomes a child of that
        /// thread's innermost open task.
        /// </summary>
        [ThreadStatic]
        private static Task _currentTask;


        private readonly int id;
        private readonly string taskName;
        private string stage;
        private readonly Thread thread;
        private volatile bool finished;
        private volatile bool cancelled;
        private Task _parent;
        private C5.ArrayList<Task> subtasks;

        private bool stageContinuationQueued;
        private bool progressContinuationQueued;

        /// <summary>
        /// 	Initializes a new instance of the <see cref = "Task" /> class.
        /// </summary>
        /// <param name = "taskName">The name of the task.</param>
        /// <param name="thread"></param>
        public Task(string taskName, Thread thread)
        {
            if (string.IsNullOrEmpty(taskName))
            {
                taskName = "Unknown task";
            }
            if (thread == null)
            {
                throw new ArgumentNullException("thread");
            }
            logger.DebugFormat("Starting: {0}", taskName);
            this.taskName = taskName;
            this.thread = thread;
            id = Interlocked.Increment(ref taskSerial);
            lock (TaskLock)
            {
                // Parent and child are linked under the lock because TaskHasFinished on another
                // task can rewrite subtasks lists at the same time.
                _parent = _currentTask;
                _currentTask = this;
                if (_parent != null)
                {
                    //Build a tree of child tasks
                    if (_parent.subtasks == null)
                        _parent.subtasks = new C5.ArrayList<Task>();
                    _parent.subtasks.Add(this);

                    //Flow cancellation from the parent through to this task
                    this.cancelled = _parent.cancelled;
                }
            }
        }

        /// <summary>
        /// 	Initializes a new instance of the <see cref = "Task" /> class. Uses the current thread.
        /// </summary>
        /// <param name = "taskName">The name of the task.</param>
        public Task(string taskName)
            : this(taskName, Thread.CurrentThread)
        {
        }

        #region Implementation of IDisposable

        /// <summary>
        /// 	Perform application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <filterpriority>2</filterpriority>
        public void Dispose()
        {
            TaskHasFinished();
        }

        #endregion

        /// <summary>
        /// 	The task name.
        /// </summary>
        public string TaskName
        {
            get { return this.taskName; }
        }

        /// <summary>
        /// 	The thread that the task is running in.
        /// </summary>
        public Thread Thread
        {
            get { return this.thread; }
        }

        /// <summary>
        /// 	Has the task finished.
        /// </summary>
        public bool Finished
        {
            get { return finished; }
        }

        /// <summary>
        /// 	Was the task cancelled.
        /// </summary>
        public bool Cancelled
        {
            get { return cancelled; }
        }



        IEnumerable<ITask> ITask.Subtasks
        {
            get
            {
                foreach (var subTask in Subtasks)
                    yield return subTask;
            }
        }

        /// <summary>
        /// 	Gets the cancellable subtasks.
        /// </summary>
        /// <value>The cancellable subtasks.</value>
        public IEnumerable<Task> Subtasks
        {
            get
            {
                // The list is copied under the lock and iterated outside it, so callers may
                // enumerate while the tree changes.
                var subtasksCopy = new C5.ArrayList<Task>();
                lock (TaskLock)
                {
                    if (subtasks != null)
                        subtasksCopy.AddAll(subtasks);
                }

                foreach (var subTask in subtasksCopy)
                    yield return subTask;
            }
        }

        /// <summary>
        /// 	Gets a value indicating whether the task has any active subtasks.
        /// </summary>
        /// <value><c>true</c> if the task has subtasks that have not finished.; otherwise, <c>false</c>.</value>
        public bool HasActiveSubtasks
        {
            get
            {
                lock (TaskLock)
                {
                    if (subtasks == null)
                        return false;

                    foreach (var task in subtasks)
                        if (task.HasActiveSubtasks || !task.Finished)
                            return true;

                    return false;
                }
            }
        }


        /// <summary>
        /// 	Cancels this instance.
        /// </summary>
        public void Cancel()
        {
            if (cancelled)
                return;

            logger.InfoFormat("Cancelling: {0}", TaskName);

            // The flag is set before descendants are visited, so a second Cancel returns early and
            // cannot loop.
            cancelled = true;
            lock (TaskLock) //Don't want to cancel a task in the background while that task is attempting to finish
            {
                //Cancel descendants
                foreach (Task task in Subtasks)
                {
                    try
                    {
                        // Descendants get Cancel too; on this thread they throw
                        // TaskCancelledException, which is swallowed here.
                        task.Cancel();
                    }
                    catch (TaskCancelledException)
                    {
                    } //When we cancel a task, we don't expect TaskCancelledException to be raised
                }
            }

            //If on the same thread, throw exception. 
            //Caution: This doesn't stop code running on a different thread fiddling with this non-finished task
            if (Thread.CurrentThread.Equals(thread))
                throw new TaskCancelledException();
        }

        /// <summary>
        /// 	Fires when:
        /// 	<list type="bullet">
        /// 		<item>Task finishes.</item>
        /// 		<item>A task is cancelled.</item>
        /// 		<item>Stage has chaged.<see cref="Stage" /></item>
        /// 		<item>Task progress has changed. <see cref="Progress" /></item>
        /// 	</list>
        /// </summary>
        public event EventHandler<TaskEventArgs> TaskUpdated;

        /// <summary>
        /// 	Event fires anytime the stage is updated.
        /// </summary>
        public event EventHandler<TaskEventArgs> StageChanged;

        /// <summary>
        /// 	Event fires anytime progress is updated.
        /// </summary>
        public event EventHandler<TaskEventArgs> ProgressChanged;

        /// <summary>
        /// 	Occurs when a Task finishes or is cancelled.
        /// </summary>
        public event EventHandler<TaskEventArgs> TaskFinished;


        /// <summary>
        /// 	Marks the task as finished.
        /// </summary>
        public void TaskHasFinished()
        {
            // Makes repeated Dispose or finish calls do nothing after the first.
            if (finished)
                return;

            logger.DebugFormat("Finished: {0}", taskName);

            finished = true;

            Task traceDownTree;
            lock (TaskLock)
            {
                if (_parent != null)
                    _parent.subtasks = subtasks;

                //First try set to _parent drops to null in lock
                _currentTask = _parent ?? this;

                //If this task has a child, we're not _currentTask, trace to root non-finished task
                for (Task task = _currentTask; task != null; task = traceDownTree)
                {
                    traceDownTree = null;
                    foreach (Task subtask in task.Subtasks)
                    {
                        if (!subtask.Finished)
                            traceDownTree = subtask;
                    }
                    _currentTask = task;
                }

                //Finish at root if _parent == null
                if (_currentTask == this)
                    _currentTask = null;
            }

            // Finish events run through TaskController rather than on the calling thread.
            TaskController.GetInstance().PostAction(OnFinish);
        }


        private void OnFinish()
        {
            if (TaskFinished != null)
                TaskFinished(this, new TaskEventArgs(this));

            //Tell users task has finished
            if (TaskUpdated != null)
                TaskUpdated(this, new TaskEventArgs(this));
        }


        /// <summary>
        /// 	Gets or sets the stage the task is at. The form "{CurrentObject}/{TaskCount}"
        /// </summary>
        /// <value>The Stage.</value>
        public string Stage
        {
            get
            {
                lock (TaskLock)
                {
                    return stage;
                }
            }
            set
            {
                TaskController.TaskAction onChange=null;
                lock (TaskLock)
                {
                    // Setting the same stage again raises no event.
                    if (object.Equals(stage, value))
                        return;

                    stage = value;


                    // At most one stage notification is pending; later changes before it runs are
                    // merged into it, and it reports the latest stage.
                    if (!stageContinuationQueued)
                    {
                        stageContinuationQueued = true;
                        TaskController.GetInstance().PostAction(onChange ?? (onChange = OnStageChange));
                    }
                }
                
            }
        }



        /// <summary>
        /// 	Gets or sets the Progress complete, Values between 0 and 1.
        /// </summary>
        /// <value>The Progress.</value>
        public float Progress
        {
            get { return progress; }
            set
            {
                TaskController.TaskAction onChange = null;
                // The compare and store are outside the lock, so concurrent setters can both post
                // or overwrite each other; only the last value stored is seen.
                if (value == progress)
                    return;
                progress = value;

                lock (TaskLock)
                {
                    if (!progressContinuationQueued)
                    {
                        progressContinuationQueued = true;
                        TaskController.GetInstance().PostAction(onChange ?? (onChange = OnProgressChange));
                    }
                }
            }
        }


        /// <summary>
        /// 	Checks whether the task has been cancelled. If so, a TaskCancelledException is thrown.
        /// </summary>
        public void CheckCancelling()
        {
            if (cancelled)
                throw new TaskCancelledException();
        }

        #region Equality members

        public bool Equals(Task obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Equality is by the serial id, so it matches GetHashCode, which returns the same id.
            return obj.id == id;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != typeof (Task)) return false;
            return Equals((Task) obj);
        }

        public override int GetHashCode()
        {
            return id;
        }

        #endregion

        /// <summary>
        /// -1 means no progress has been reported yet; set values are meant to lie between 0 and 1.
        /// </summary>
        private volatile float progress = -1;

        private void OnStageChange()
        {
            lock (TaskLock)
            {
                // The flag is cleared before the events fire, so a stage change made by a handler
                // queues a new notification instead of being lost.
                stageContinuationQueued = false;
            }
            if (stage != null)
            {
                logger.InfoFormat("{0}: {1}", TaskName, stage);
            }
            if (StageChanged != null)
                StageChanged(this, new TaskEventArgs(this));


            if (TaskUpdated != null)
                TaskUpdated(this, new TaskEventArgs(this));
        }

        private void OnProgressChange()
        {
            lock (TaskLock)
            {
                progressContinuationQueued = false;    
            }
            if (ProgressChanged != null)
                ProgressChanged(this, new TaskEventArgs(this));

            if (TaskUpdated != null)
                TaskUpdated(this, new TaskEventArgs(this));
        }
    }
}
