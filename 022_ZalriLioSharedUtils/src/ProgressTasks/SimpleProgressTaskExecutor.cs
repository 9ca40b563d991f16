// Written for ZalriLio.Shared.Utils.ProgressTasks from the older copy in 031_SQL (ZalriLio.SQL.UI).
using System;
using System.Threading;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Generic;


namespace ZalriLio.Shared.Utils.ProgressTasks
{
	/// <summary>
	/// SimpleProgressTaskExecutor class.
	/// </summary>
	/// <remarks>
	/// This implementation of the <b>IProgressTaskExecutor</b> interface runs a set of 
	/// progress tasks on a worker thread and keeps track of their progress.  It is recommended when using 
	/// this object that you derive from this class to provide your own (rather than using 
	/// it directly).  The class makes use of the ProgressTasks object model to model the 
	/// tasks to be run. 
	/// 
	/// <para>Within this base class, there is no code modifying the opperation of the 
	/// UI as this is completely implemented by classes deriving from this base class.  
	/// Overridden methods should always call this base class method first and then use the result to 
	/// decide the course of action to take within the sub class.
	/// </para>
	/// 
	/// </remarks>
	/// <seealso cref="WorkerThreadExceptionEvent"/>
	/// <seealso cref="WorkerThreadFinishedEvent"/>
	/// <seealso cref="ProgressTask"/>
	/// <seealso cref="IProgressTaskExecutor"/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SimpleProgressTaskExecutor : IProgressTaskExecutor, IDisposable
	{
		/// <summary>
		/// Delegate used for passing a status update (percentage and message, or task name and index) 
		/// asynchronously to its handler
		/// </summary>
		/// <remarks>This is a multithreaded boundary and therefore only one of these boundaries should be
		/// operational at any one time.</remarks>
		private delegate void TaskProgressHandler(object sender, StatusEventArgs e);

		/// <summary>
		/// Delegate that is used to handle the exceptions thrown by the thread
		/// </summary>
		/// <param name="source">The source object of the delegate</param>
		/// <param name="eventArgs">The arguments to pass to the delegate</param>
		private delegate void WorkerThreadExceptionHandler(object source, WorkerThreadExceptionEventArgs eventArgs);

		/// <summary>
		/// Delegate thats used to signify that the task has finished (either cancelled, aborted or finished)
		/// </summary>
		/// <param name="source">The source object of the delegate</param>
		/// <param name="eventArgs">The arguments to pass to the delegate</param>
		private delegate void WorkerThreadFinishedHandler(object source, WorkerThreadFinishedEventArgs eventArgs);


		/// <summary>
		/// Returns the text for the progress
		/// </summary>
		/// <value>Contains the current progress text.</value>
		public string CurrentText
		{
			get
			{
				return threadStatusMessage;
			}
		}

		/// <summary>
		/// Returns the current percentage complete
		/// </summary>
		/// <value>The percentage complete</value>
		public int CurrentPercentage
		{
			get
			{
				return threadStatusPercentage;
			}
		}

		/// <summary>
		///	gets the current Task title text
		/// </summary>
		/// <value>Gets the current task name.</value>		
		public string CurrentTaskName
		{
			get
			{
				return threadStatusName;
			}
		}

		/// <summary>
		///	gets the current task id
		/// </summary>
		/// <value>The task ID.</value>
		/// <remarks>Index of the task currently being run.  This value along with <see ref="HaveAllTasksCompleted"/> can be used
		/// to determine the current activity within the executor.  Used in converting from task index number to task id within overridden 
		/// Run method in a derived class
		/// </remarks>
		public int CurrentTaskId
		{
			get
			{
				return m_currentTask;
			}
		}

		/// <summary>
		/// Set the tasks for running
		/// </summary>
		/// <param name="tasks">A collection of progress tasks to use within the progress UI</param>
		public void SetTasks( IList<ProgressTask> tasks )
		{
			ArrangeUIForTaskStart();
			if ( m_tasks == null )
			{
				m_tasks = new ProgressTask[ tasks.Count ];
				for (int i = 0; i < tasks.Count; ++i) 
				{
					m_tasks[i] = tasks[i];
				}
			}
			else
			{
				throw new ArgumentException("tasks have already be set", "tasks");
			}
		}

		/// <summary>
		/// Determines whether <see ref="ZalriLio.SQL.UI.SimpleProgressTaskExecutor.Run" /> blocks until completion of all the tasks.
		/// </summary>
		/// <remarks>When true, <see ref="ZalriLio.SQL.UI.SimpleProgressTaskExecutor.Run" /> blocks until completion of all the tasks.
		/// When false, <see ref="ZalriLio.SQL.UI.SimpleProgressTaskExecutor.Run" /> runs all its tasks in a secondary thread, and returns
		/// control to the calling thread immediately. An implication of this is that Run does not report the final result of the tasks
		/// and you must explicitly test for termination conditions by checking <see ref="ZalriLio.SQL.UI.SimpleProgressTaskExecutor.HaveAllTasksCompleted" />.
		/// 
		/// <para>The default value is true.</para>
		/// 
		/// </remarks>
		/// 
		public virtual bool BlockOnRun 
		{
			get 
			{
				return m_blockOnRun;
			}
			set 
			{
				m_blockOnRun = value;
			}
		}

		/// <summary>
		/// Run the task executor
		/// </summary>
		/// <returns>The result of the progress task.  Whether the executor result has been OK, cancelled, or an
		/// exception has been thrown.</returns>
		public ProgressExecResult Run()
		{
			ProgressExecResult retval = ProgressExecResult.Unknown;

			m_state = ProgressExecState.Waiting;
			
			m_workerThread = new Thread( new ThreadStart( Start ) );
			// A new worker thread is created for every Run; SetTasks must have been called first,
			// because Start reads m_tasks.
			m_workerThread.Name = "SimpleInLineProgressTask";
			m_workerThread.Start();

			// When Run does not block, the switch sees INITIALIZING or RUNNING and returns
			// UNKNOWN; callers then poll HaveAllTasksCompleted.
			if (m_blockOnRun)
				Block();

			switch (m_state)
			{
				case ProgressExecState.Aborted:
					retval = ProgressExecResult.Aborted;
					break;
				// A cancel that was requested counts as cancelled even if the worker has not yet
				// reached the CANCELLED state.
				case ProgressExecState.Cancelling:
				case ProgressExecState.Cancelled:
					retval = ProgressExecResult.Cancelled;
					break;
				case ProgressExecState.Finished:
					retval = ProgressExecResult.Completed;
					break;
			}

			return retval;
		}

		/// <summary>
		/// Blocks until the worker thread completes.
		/// </summary>
		protected virtual void Block() 
		{
			while (!HaveAllTasksCompleted())
			{
				// Polling every 100 ms; a derived class may override Block to wait another way.
				Thread.Sleep(100);
			}
		}

		/// <summary>
		/// Cancel any tasks being processed
		/// </summary>
		/// <returns>Returns the operation OK status.  True if the operation worked OK otherwise false.</returns>
		public bool CancelOperation()
		{
			bool retval = true;
			// Returns false when a cancel was actually requested, and true when there was nothing
			// to cancel.
			if (m_tasks != null && !HaveAllTasksCompleted())
			{
				CancelThread();
				retval = false;
			}

			return retval;
		}

		/// <summary>
		/// This event is thrown when an exception is thrown in a worker thread that is not otherwise handled
		/// </summary>
		/// <remarks>
		/// <para>This multicast delegate event is thrown when an exception is encountered within the worker thread.  
		/// This can then be handled within any of the delegates that have been registered to handle this event.  Dependant 
		/// upon the exception being thrown, then it may also be handled within the progress task executor itself.  
		/// In this case, the event args contains a boolean flag to say whether or not it has been handled within the worker thread.</para>
		/// </remarks>
		public event WorkerThreadExceptionEvent WorkerThreadExceptionEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				WorkerThreadExceptionOccured += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				WorkerThreadExceptionOccured -= value;
			}
		}

		/// <summary>
		/// This event is thrown when the work load is finished
		/// </summary>
		public event WorkerThreadFinishedEvent WorkerThreadFinishedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				WorkerThreadFinished += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				WorkerThreadFinished -= value;
			}
		}
		
		/// <summary>
		/// Get whether the progress tasks are running or have been completed
		/// </summary>
		/// <value>The threads state.</value>
		public ProgressExecState StateOfTasks
		{
			get 
			{
				ProgressExecState retval; 

				// Lock the worker source
				if ( m_workerThread != null )
				{
					// The worker thread object serves as the lock for m_state; every state change
					// on the worker takes the same lock.
					lock ( m_workerThread ) 
					{
						retval = m_state;
					}
				}
				else
				{
					// Not been set up to run as yet
					retval = m_state;
				}

				return retval;
			}
		}

		/// <summary>
		/// Close down the task executor resource and cancel any currently running tasks.
		/// </summary>
		/// <param name="disposing">if set to <c>true</c> [disposing].</param>
		protected virtual void Dispose( bool disposing )
		{
			// Dispose managed and unmanaged resource
			if (disposing)
		    {
				// Disposing cancels only a run in the RUNNING state; it does not wait for the
				// worker to end.
				if (m_state == ProgressExecState.Running)
				{
					CancelThread();
				}
			}
		}

		/// <summary>
		/// Dispose of the object
		/// </summary>
		/// <remarks>
		/// Cancels any currently running task if any of the tasks are still busy
		/// </remarks>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Reset the state of the UI, this should be overridden when using own UI
		/// </summary>
		/// <param name="nStyle"></param>
		protected virtual void ResetInterface(int nStyle)
		{
		}

//-----------------------------------------------

		/// <summary>
		/// Arrange the UI ready for running
		/// </summary>
		private void ArrangeUIForTaskStart()
		{
			if ( m_workerThread != null )
			{
				// Resets are allowed only after a previous run reached a final state; a running
				// executor throws instead.
				if ( HaveAllTasksCompleted() )
				{
					m_tasks = null;
					m_state = ProgressExecState.Idle;
					ResetInterface(0);

					m_workerThread = null;

					m_lastProgressValue = 0;
					// Pushes 0% and an empty message to the overridable UI hook so a reused
					// executor starts clean.
					TaskUpdateProgressBarPrivate( this, new StatusEventArgs("", m_lastProgressValue) );
				} else
				{
					throw new ArgumentException("tasks have not been completed", "tasks");
				}
			}
		}

		/// <summary>
		/// Updates the progress bar as the nominated percentage of completion changes
		/// </summary>
		/// <remarks>Invokes <see cref="TaskUpdateProgressBarPrivate" /> asynchronously when the percentage or message has changed.</remarks>
		/// <param name="sender">The object sending the message to change the % complete.</param>
		/// <param name="e">The status event args.</param>
		private void UpdateProgress(object sender, StatusEventArgs e)
		{
			int percentProgress = e.Percentage;
			string progressStatusMessage = e.Message;
			bool shouldUpdateUI = false;

			// Check to see if either the message or percentage has changed and trigger close to
			// caller
			if (percentProgress != -1 && percentProgress != m_lastProgressValue)
			{
				m_lastProgressValue = percentProgress;
				shouldUpdateUI = true;
			}

			if (progressStatusMessage != null && 
				progressStatusMessage != m_lastProgressMessage)
			{
				m_lastProgressMessage = progressStatusMessage;
				shouldUpdateUI = true;
			}


			if (shouldUpdateUI) 
			{
				TaskProgressHandler delegateUIProgressUpdate = new TaskProgressHandler(PublishLatestProgress);
				// Runs the UI hook asynchronously, so the worker is not held up by a slow
				// override.
				delegateUIProgressUpdate.BeginInvoke( sender, new StatusEventArgs( m_lastProgressMessage, m_lastProgressValue ), null, null ); 
			}
		}

		/// <summary>
		/// Passes the most recent progress values to the UI hook, one call at a time.
		/// </summary>
		private void PublishLatestProgress(object sender, StatusEventArgs e)
		{
			lock ( m_progressLock )
			{
				TaskUpdateProgressBarPrivate( sender, new StatusEventArgs( m_lastProgressMessage, m_lastProgressValue ) );
			}
		}

		/// <summary>
		/// Gets called by a ProgressTask event handler whenever the progress bar is requested to be updated with a status message or percentage
		/// </summary>
		/// <remarks>
		/// States that the progress status is now owned by the running thread object, should be overridden even when not being displayed to keep
		/// track of current state.
		/// </remarks>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">The status event args - Contains the message as to what the current status etc.</param>
		protected virtual void TaskUpdateProgressBarPrivate(object sender, StatusEventArgs e)
		{
			// Update the private variables for querying state.
			threadStatusMessage = e.Message;
			threadStatusPercentage = e.Percentage;
		}

		/// <summary>
		/// This is called from the worker thread to indicate that a new subtask has commenced and
		/// that the task name and index need to be updated.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">The status event args - Contains the name and index of the task to update</param>
		protected virtual void TaskUpdateTaskName(object sender, StatusEventArgs e)
		{
			// Update the private variables for querying state
			threadStatusName = e.Message;
			m_currentTask = e.Percentage;
		}

		/// <summary>
		/// Specifies to the calling UI that a new subtask has commenced.
		/// </summary>
		private void UpdateTaskName(int index)
		{
			TaskProgressHandler delegateUpdateBar = new TaskProgressHandler(TaskUpdateTaskName);
			// StatusEventArgs carries the task index in its Percentage field here;
			// TaskUpdateTaskName reads it back as the index.
			delegateUpdateBar.BeginInvoke( this, new StatusEventArgs(m_tasks[index].TaskName, index), null, null);
			// This must be locked if running under a seperate thread.
			lock ( m_workerThread )
			{
				// This index is what CancelThread uses to find the task to cancel.
				this.currentTask = index;
			}
		}

		/// <summary>
		/// The execution thread to span from
		/// </summary>
		private void Start()
		{
			lock ( m_workerThread )
			{
				if (m_state == ProgressExecState.Waiting)
				{
					m_state = ProgressExecState.Running;
				}
			}

			for (m_index = 0; m_index < m_tasks.Length; m_index++) 
			{
				UpdateTaskName(m_index);

				if (m_tasks[m_index].HasARealTask) 
				{
					m_tasks[m_index].TaskStart(new StatusEventHandler(this.UpdateProgress));
					// Sets the bar to 0 at the start of each top-level task.
					UpdateProgress(this, new StatusEventArgs(string.Empty, 0));

					OutputTaskName(m_tasks[m_index].TaskName);
					try
					{
						m_tasks[m_index].Method();

						// A cancel that arrived while Method returned normally is still treated as
						// a cancellation.
						if (m_state == ProgressExecState.Cancelling ) 
						{
							throw new OperationCancelledException();
						}

					}
					catch (OperationCancelledException)
					{
						// Task has been cancelled in some other way.
						m_tasks[m_index].TaskStop( PROGRESS_TASK_ITEM.CANCELLED );
						lock( m_workerThread )
						{
							m_state = ProgressExecState.Cancelled;
						}
						break;
					}
					catch (Exception ex)
					{
						m_tasks[m_index].TaskStop( PROGRESS_TASK_ITEM.ABORTED );

						lock( m_workerThread )
						{
							m_state = ProgressExecState.Aborted;
						}

						// Handle it all through an async call
						WorkerThreadExceptionHandler wte = new WorkerThreadExceptionHandler(OnWorkerThreadException);
						IAsyncResult result = wte.BeginInvoke( this, 
							new WorkerThreadExceptionEventArgs(m_tasks[m_index], ex), null, null );

						// Wait until the exception has been handled
						wte.EndInvoke( result );
						break;
					}
				}


				// Skipped once the state is CANCELLED or ABORTED; those paths have already stopped
				// the task and left the loop.
				if (m_state == ProgressExecState.Running) 
				{
					m_tasks[m_index].TaskStop( PROGRESS_TASK_ITEM.FINISHED_OK );
					UpdateProgress(this, new StatusEventArgs(string.Empty, 100));
				}

			}
		
			// The finished event gets the final result, while m_state stays RUNNING until the
			// handlers return, so Block keeps waiting until they are done.
			ProgressExecState finalState = m_state;
			if (finalState == ProgressExecState.Running)
			{
				finalState = ProgressExecState.Finished;
			}

			WorkerThreadFinishedHandler wfe = new WorkerThreadFinishedHandler(OnWorkerThreadFinished);
			IAsyncResult finishedCall = wfe.BeginInvoke ( 
				this, new WorkerThreadFinishedEventArgs(finalState), null, null );

			wfe.EndInvoke( finishedCall );


			lock( m_workerThread )
			{
				if (m_state == ProgressExecState.Running)
				{
					m_state = ProgressExecState.Finished;
				}
				else if (m_state == ProgressExecState.Cancelling)
				{
					m_state = ProgressExecState.Cancelled;
				}
			}
		}

		/// <summary>
		/// Ouput the task name if supported by the derived object type
		/// </summary>
		/// <param name="name">Name to be output</param>
		protected virtual void OutputTaskName(string name)
		{
		}

		/// <summary>
		/// Raises the worker thread finished event when all the tasks have finished
		/// </summary>
		/// <param name="source">The source of the event (nominally "this").</param>
		/// <param name="eventArgs">The args.</param>
		protected virtual void OnWorkerThreadFinished(object source, WorkerThreadFinishedEventArgs eventArgs)
		{
			if (WorkerThreadFinished != null)
			{
				try 
				{
					WorkerThreadFinished(source, eventArgs);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Raises the worker thread exception event when a thread throws an exception the is not otherwise handled
		/// </summary>
		/// <param name="source">The source of the event (nominally "this").</param>
		/// <param name="eventArgs">The arguments for the worker thread exception</param>
		protected virtual void OnWorkerThreadException(object source, WorkerThreadExceptionEventArgs eventArgs)
		{
			if (WorkerThreadExceptionOccured != null)
			{
				try 
				{
					WorkerThreadExceptionOccured(source, eventArgs);
				}
				catch (Exception)
				{
				}
			}

			// Exceptions that no handler marked as handled are logged.
			if (!eventArgs.HasBeenHandled)
			{
				eventArgs.LogEvent();
			}
		}

		/// <summary>
		/// Abort the thread in an orderly way
		/// </summary>
		private void CancelThread()
		{
			int currentTaskIndex = GetCurrentTaskIndex();
			// Cancels only while a task is running; before start, or after completion, nothing
			// happens.
			if ( currentTaskIndex >= 0 )
			{
				lock ( m_workerThread )
				{
					// -> Cancelling the task set
					m_state = ProgressExecState.Cancelling;
				}
				m_tasks[currentTaskIndex].ICancellable.CancelOperation();
			}
		}

		/// <summary>
		/// Determine whether all the tasks have completed
		/// </summary>
		/// <value>True if they are otherwise false.</value>
		protected bool HaveAllTasksCompleted()
		{
			bool result = true;

			if ( m_workerThread != null )
			{
				lock ( m_workerThread )
				{
					// CANCELLED, SUCCESSFULLY_COMPLETED and ABORTED are the only final states;
					// CANCELLING still counts as running.
					result = (m_state == ProgressExecState.Cancelled		|| 
						      m_state == ProgressExecState.Finished || 
						      m_state == ProgressExecState.Aborted);
				};
			}

			return result;
		}

		/// <summary>
		/// Get the current task being run
		/// </summary>
		/// <returns>The index of the subtask index if currently do some work.</returns>
		private int GetCurrentTaskIndex()
		{
			int currentIndex = -1;

			if ( m_workerThread != null && !HaveAllTasksCompleted() )
			{
				lock ( m_workerThread )
				{
					currentIndex = currentTask;
				}

				// An index past the end means the loop has finished, so there is no task to
				// cancel.
				if (currentIndex >= m_tasks.Length)
				{
					currentIndex = -1;
				}
			}


			return currentIndex;
		}

		// Member variables
		private int					m_index = 0;
		private string	threadStatusName = "";
		private string	threadStatusMessage;
		private int		threadStatusPercentage;

		private ProgressExecState	m_state		   = ProgressExecState.Idle;

		private ProgressTask[]		m_tasks		   = null;
		private Thread				m_workerThread = null;
		private int					currentTask		= 0;
		private int					m_lastProgressValue		= 0;
		private string				m_lastProgressMessage;
		private readonly object		m_progressLock	= new object();
		private bool				m_blockOnRun	= true;
		private int					m_currentTask	= 0;

		private WorkerThreadExceptionEvent WorkerThreadExceptionOccured;
		private WorkerThreadFinishedEvent WorkerThreadFinished;

	}
}
