using System;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.ProgressTasks
{
    #region Delegates and event handlers

    /// <summary>
    /// Event Handler type for a help on a progress task
    /// </summary>
    public delegate void ProgressHelpEvent(object sender, ProgressHelpEventArgs hlpevent);

    #endregion Delegates and event handlers

    /// <summary>
    /// provides the capability of having a nested progress task which
    /// provides a user facing progress task that can be run in sequence or concurrently by itself or sub tasks.
    /// 
    /// </summary>
    public class ProgressTask: ICancellable
    {
        #region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ProgressTask"/> class,
        /// 
		/// </summary>
		public ProgressTask()
		{
		    // do nothing construction for base classes
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressTask"/> class,
        /// with having
        /// </summary>
        /// <param name="method">The method to run</param>
        /// <param name="cancellable">The object that can be canceled</param>
        public ProgressTask(ProgressTaskMethod method, ICancellable cancellable)
        {
            // A method and a cancellable must be given together; both null leaves an empty task
            // that SetTasks can fill later.
            if (method == null && cancellable != null)
                throw new ArgumentNullException("method", "You cannot have a null task method");
    
            if (cancellable == null && method != null)
                throw new ArgumentNullException("cancellable", "You cannot have a null cancellable object");
        
            m_ICancellable = cancellable;
            m_TargetMethod = method;
        }

        #endregion

        #region ConstructionMethods

        /// <summary>
        /// Tells the thread running this object to cancel what it was doing.
        /// </summary>
        public virtual void CancelOperation()
        {
            ICancellable temp = null;

            // Only the running subtask is read under the lock; cancellation is called outside it
            // because OnStatus and FireHelpEvent take the same lock. With no subtask running (-1)
            // nothing is cancelled.
            lock (this)
            {
                if (m_CurrentTaskId != -1)
                {
                    temp = m_Tasks[m_CurrentTaskId].ICancellable;
                }
            }

            if (temp != null)
            {
                temp.CancelOperation();
            }
        }

        /// <summary>
        /// Occurs when an event occurs that displays a different status
        /// </summary>
        public StatusEventHandler Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }

        /// <summary>
        /// Adds the sub task to the end. Must use this method rather than add directalu
        /// </summary>
        /// <param name="task">The task.</param>
        public void AddSubTaskToEnd(ProgressTask task)
        {
            // Only works after SetTasks, which installs the method, the cancellable and the list
            // these checks need.
            if (m_TargetMethod == null || m_ICancellable == null)
                throw new ArgumentNullException("task", "You cannot create sub tasks with your own methods");

            if (m_Tasks == null)
                throw new ArgumentNullException("task", "No sub tasks to add to");

            m_Tasks.Add(task);
            m_TotalWeight += task.Weight;
            // Weight becomes the sum of all subtask weights, so any weight set earlier is lost.
            // Subtasks of 30 and 70 give 100.
            Weight = m_TotalWeight;
        }

        /// <summary>
        /// Adds the sub task to start. Must use this method rather than insert
        /// </summary>
        /// <param name="task">The task.</param>
        public void AddSubTaskToStart(ProgressTask task)
        {
            if (m_TargetMethod == null || m_ICancellable == null)
                throw new ArgumentNullException("task", "You cannot create sub tasks with your own methods");

            if (m_Tasks == null)
                throw new ArgumentNullException("task", "No sub tasks to add to");

            m_Tasks.Insert(0, task);
            m_TotalWeight += task.Weight;
            Weight = m_TotalWeight;
        }

        /// <summary>
        /// Sets a collection of sub tasks to be run either concurrently or not.
        /// </summary>
        /// <param name="tasks">A colleciton of tasks</param>
        public void SetTasks(ICollection<ProgressTask> tasks)
        {
            // Only for a task built without a method. The collection is copied, so later changes
            // to it are not seen here.
            if (m_TargetMethod != null || m_ICancellable != null)
                throw new InvalidOperationException("A single task has already been set for this ProgressTask");

            if (m_Tasks == null)
            {
                if (tasks.Count > 0)
                {
                    m_Tasks = new List<ProgressTask>(tasks);

                    foreach (ProgressTask task in tasks)
                    {
                        m_TotalWeight += task.Weight;
                    }

                    Weight = m_TotalWeight;

                    // The task becomes its own cancellable, so CancelOperation reaches the running
                    // subtask and HasARealTask is true.
                    m_ICancellable = this;
                    m_TargetMethod = ExecuteSubTasks;
                }
                else
                {
                    throw new ArgumentException("Must specify some sub-tasks", "tasks");
                }
            }
            else
            {
                throw new ArgumentException("Tasks have already be set", "tasks");
            }
        }

        /// <summary>
        /// Gets the method.
        /// </summary>
        /// <value>The method.</value>
        public ProgressTaskMethod Method
        {
            get { return m_TargetMethod; }
        }

        /// <summary>
        /// When set to true that all subtask run concurrently, otherwise they run sequentially. Only
        /// set this when you have Multiple sub tasks
        /// </summary>
        /// <value><c>true</c> if [sub tasks run concurrent]; otherwise, <c>false</c>.</value>
        public bool SubTasksRunConcurrent
        {
            get { return m_SubTasksRunConcurrent; }
            set { m_SubTasksRunConcurrent = value; }
        }

        /// <summary>
        /// Is this sucker indeterminate, if it is then no point running subtasks and should probably be a 
        /// dismissable prompt tyoe thing
        /// </summary>
        /// <value><c>true</c> if this instance is indeterminate; otherwise, <c>false</c>.</value>
        public bool IsIndeterminate
        {
            get { return m_Indeterminate; }
            set { m_Indeterminate = value; }
        }

        /// <summary>
        /// Gets the state of the item
        /// </summary>
        /// <value>The state.</value>
        public PROGRESS_TASK_ITEM State
        {
            get { return m_state; }
        }

        #region Task Control method start and stop

        /// <summary>
        /// Called when the task starts
        /// </summary>
        /// <param name="statusHandler">The status handler.</param>
        public void TaskStart(StatusEventHandler statusHandler)
        {
            // GetTimeToComplete measures from this moment; its estimate means nothing before this
            // is set.
            m_StartExecutionTime = DateTime.Now;

            if (ICancellable != null)
            {
                m_StatusHandler = statusHandler;

                // For a container the progress source is the task itself, so the handler lands in
                // its Status and receives the rolled-up percentage.
                ICancellable.Status += m_StatusHandler;
            }
                
                m_state = PROGRESS_TASK_ITEM.RUNNING;
        }

        /// <summary>
        /// NOTE: I forsee problems if the tree node or item hold two task item links.
        /// </summary>
        /// <param name="newState">The new state.</param>
        public void TaskStop(PROGRESS_TASK_ITEM newState)
        {
            // Must follow exactly one TaskStart. A second stop of a real task throws, after the
            // state has already changed.
            m_state = newState;

            if (HasARealTask)
            {
                if (m_StatusHandler != null)
                {
                    ICancellable.Status -= m_StatusHandler;
                }
                else
                {
                    // This must be an error
                    throw new System.InvalidOperationException("Status handler is null/Task stopped twice");
                }
            }

            m_StatusHandler = null;
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the progress title bar text, this is so the various tasks can contribute to this
        /// for example with current status, max status.
        /// </summary>
        /// <value>The progress title bar text.</value>
        public virtual string ProgressTitleBarText()
        {
            // Returns a format string, not finished text: with the default ProgressText it is
            // "{0}% - ".
            return string.Format("{0} - ", ProgressText);
        }

        /// <summary>
        /// Gets the progress title bar text, this is so the various tasks can contribute to this
        /// for example with current status, max status.
        /// </summary>
        /// <value>The progress title bar text.</value>
        public string ProgressText
        {
            get { return m_ProgressText; }
            set { m_ProgressText = value; }
        }

        /// <summary>
        /// Gets the work units that this progress task is to complete. Note you can have 100 or 1
        /// it doesn't matter as long as there is a contrast between subtasks
        /// </summary>
        /// <value>The work to do.</value>
        public int Weight
        {
            get { return m_WeightOfThis; }
            set
            {
                // Zero is allowed; such a subtask adds nothing to the rolled-up percentage.
                if (value >= 0)
                    m_WeightOfThis = value;
                else
                    throw new ArgumentException("Weight cannot be negative");
            }
        }
        #endregion

        #region Task Help - Event Handling for internal task help events.
        /// <summary>
        /// Delegate to respond to help events from internal sub tasks.
        /// </summary>
        public event ProgressHelpEvent HelpRequested;

        /// <summary>
        /// Fires the help event. This propagates help to lower level sub tasks,
        /// and if they have not got a help event handler then it calls itself.
        /// </summary>
        /// <param name="hlpevent">The hlpevent.</param>
        /// <returns></returns>
        public bool FireHelpEvent(ProgressHelpEventArgs hlpevent)
        {
            bool hasHandlers = false;
            ProgressTask task = null;

            // The running subtask is asked first, down to the deepest running one; this task
            // raises its own HelpRequested only if none of those handled it. Returns true only
            // when some handler set Handled.
            lock (this)
            {
                // ensures that we call the right help handler if we
                // call the help after all subtasks have already been
                // run (and are dependant on m_CurrentTaskId)
                if (m_CurrentTaskId != -1)
                {
                    task = m_Tasks[m_CurrentTaskId];
                }

            }

            if (task != null)
            {
                hasHandlers |= task.FireHelpEvent(hlpevent);
            }

            if (!(hasHandlers) && HelpRequested != null)
            {
                HelpRequested(this, hlpevent);

                if (hlpevent.Handled)
                    hasHandlers = true;
            }

            return hasHandlers;
        }

        #endregion

        #region Time calculation and methods for ease

        /// <summary>
        /// Gets the time to complete.
        /// </summary>
        /// <param name="percentComplete"></param>
        /// <returns></returns>
        public virtual string GetTimeToComplete(int percentComplete)
        {
            // Zero or negative progress returns an empty string instead of dividing by zero.
            if (percentComplete > 0)
            {
                long diffTicks = (DateTime.Now - m_StartExecutionTime).Ticks;
                // Remaining time scales elapsed time by the share left: 25% after 60 s gives 75 ×
                // 60 / 25 = 180 s, shown as "Estimated time left 00:03:00". Fractions of a second
                // are dropped.
                long finish = (100 - percentComplete) * diffTicks / percentComplete;
                // just make sure something is in there :)
                finish += 13;
                
                // must use a bloody timespan object just to display something
                // that is easy to use. However at least Microsoft have finally got around
                // to giving the mechanism to get the static total number of ticks (i.e. from long, double)
                TimeSpan tsFinish = new TimeSpan(0, 0, (int)(finish / TimeSpan.TicksPerSecond));
                
                return string.Format("Estimated time left {0}", tsFinish);
            }
            else
            {
                return "";
            }
        }
        #endregion        

        #region Implement ICancellable so that tasks can be nested.

        
        /// <summary>
        /// Gets the ICancellale object that is being run
        /// </summary>
        /// <value>The ICancellable.</value>
        public virtual ICancellable ICancellable
        {
            get { return m_ICancellable; }
        }
        #endregion

        #region Finish up
        /// <summary>
        /// Gets or sets the name of the task. Used for debugging
        /// or estimated time calculation
        /// </summary>
        /// <value>The name of the task.</value>
        public string TaskName
        {
            get { return m_TaskName; }
            set { m_TaskName = value; }
        }

        /// <summary>
        /// gets the has a real task
        /// </summary>
        /// <value><c>true</c> if [has A real task]; otherwise, <c>false</c>.</value>
        public bool HasARealTask
        {
            // True once a method was given or SetTasks ran. ExecuteSubTasks still starts, stops
            // and counts the weight of a subtask without one, but calls nothing.
            get { return m_ICancellable != null; }
        }
        #endregion

        /// <summary>
        /// MEmbers variables for this task class - to keep them in order with the rest of the
        /// program, all variables have the prefix m_.
        /// </summary>
        private ProgressTaskMethod m_TargetMethod;
        private ICancellable m_ICancellable = null;
        private string m_TaskName = null;
        private bool m_Indeterminate = false;
        private bool m_SubTasksRunConcurrent = false;
        private string m_ProgressText = "{0}%";
        private PROGRESS_TASK_ITEM m_state = PROGRESS_TASK_ITEM.INITIALIZED;
        private DateTime m_StartExecutionTime;
        private StatusEventHandler m_StatusHandler = null;
        private IList<ProgressTask> m_Tasks = null;
        private StatusEventHandler m_Status = null;
        private int m_nCompletedSubTasks = 0;
        /// <summary>
        /// -1 means no subtask is running. Changed under lock(this) so CancelOperation,
        /// FireHelpEvent and OnStatus on other threads see a valid index.
        /// </summary>
        private int m_CurrentTaskId = -1;
        private int m_WeightOfThis = 100;
        private int m_TotalWeight = 0;
        private int m_WeightCompleted = 0;

        #region Call ProgressCallback delegate to give us status messages etc for internal tasks

        /// <summary>
        /// Called when [status].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ZalriLio.Shared.Utils.ProgressTasks.StatusEventArgs"/> instance containing the event data.</param>
        private void OnStatus(object sender, StatusEventArgs e)
        {
            // Copied to a local so an unsubscribe between the check and the call cannot leave it
            // null.
            StatusEventHandler handl = m_Status;
            if (handl != null)
            {
                int status = e.Percentage;
                string message = e.Message;
                int weight = -1;
                string taskName = string.Empty;

                lock (this)
                {
                    // ensures that we call the right status if we
                    // call teh status after all subtasks have already been
                    // run (and are dependant on m_CurrentTaskId)
                    if (m_CurrentTaskId != -1)
                    {
                        taskName = m_Tasks[m_CurrentTaskId].TaskName;
                        weight = m_Tasks[m_CurrentTaskId].Weight;
                    }
                    else
                    {
                        // With no running subtask there is no share to compute, so the percentage
                        // goes out as -1.
                        status = -1;
                    }
                }

                // Messages get the subtask name in front, as "Copy-reading"; a null name leaves
                // "-reading".
                if (!string.IsNullOrEmpty(message))
                    message = string.Format("{0}-{1}", taskName, message);
                
                if (status > -1)
                {
                    // Completed weight plus the running share, over the total. With weights 30 and
                    // 70, the first done and the second at 50%: 100 × (30 + 35) / 100 = 65.
                    // Integer division truncates, and a total weight of zero throws here.
                    if (weight > 0)
                        status = (100 * (m_WeightCompleted + (weight * e.Percentage / 100))) / m_TotalWeight;
                    else
                        status = (100 * m_WeightCompleted) / m_TotalWeight;
                }

                // Fire off - but can come over many threads?
                handl(sender, new StatusEventArgs(message, status));
            }
        }

        /// <summary>
        /// Handles Update events
        /// </summary>
        /// <param name="e">Status event arguments</param>
        /// <param name="sender">The object responsible for sending the event</param>
        private void Update(object sender, StatusEventArgs e)
        {
            OnStatus(sender, e);
        }

        #endregion
        #region Execute the sub tasks
        /// <summary>
        /// Executes the sub tasks.
        /// </summary>
        private void ExecuteSubTasks()
        {
            // Counters are reset so the same container can run again.
            m_nCompletedSubTasks = 0;
            m_WeightCompleted = 0;

            lock (this)
            {
                // Set under the lock before the first subtask starts, so cancel and help requests
                // find it.
                m_CurrentTaskId = 0;
            }

            while (m_CurrentTaskId < m_Tasks.Count)
            {
                // Update routes the subtask's progress through OnStatus into this task's share.
                m_Tasks[m_CurrentTaskId].TaskStart(new StatusEventHandler(Update));
                
                try
                {
                    if (m_Tasks[m_CurrentTaskId].HasARealTask)
                        m_Tasks[m_CurrentTaskId].Method();
                }
                catch (OperationCancelledException)
                {
                    // Both cancellation exception types mark the subtask CANCELLED; anything else
                    // marks it ABORTED. All are rethrown, so later subtasks never start and the
                    // index stays on the failed one.
                    m_Tasks[m_CurrentTaskId].TaskStop(PROGRESS_TASK_ITEM.CANCELLED);

                    // rethrow the right exception
                    throw;
                }
                catch (OperationCanceledException)
                {
                    m_Tasks[m_CurrentTaskId].TaskStop(PROGRESS_TASK_ITEM.CANCELLED);

                    // rethrow the right exception
                    throw;
                }
                catch
                {
                    m_Tasks[m_CurrentTaskId].TaskStop(PROGRESS_TASK_ITEM.ABORTED);
                    throw;
                }


                // make sure it's finished, DoStatus should do this, but can't be sure
                OnStatus(this, new StatusEventArgs("", 100));
                m_Tasks[m_CurrentTaskId].TaskStop(PROGRESS_TASK_ITEM.FINISHED_OK);

                // up the weight completed
                m_WeightCompleted += m_Tasks[m_CurrentTaskId].Weight;

                m_nCompletedSubTasks++;

                lock (this)
                {
                    m_CurrentTaskId++;

                    if (m_CurrentTaskId >= m_Tasks.Count)
                    {
                        m_CurrentTaskId = -1;
                        break;
                    }
                }
            }

            lock (this)
            {
                // Reset so status, help and cancel calls after the run do not index past the list.
                m_CurrentTaskId = -1;
            }
        }

        #endregion

        #endregion
    }
}
