using System;
using System.ComponentModel;


namespace ZalriLio.SQL.Shared 
{
/// <summary>A progress task that represents operations that can take some time to complete.</summary>
	/// <remarks>
	/// This class is used to track the progress of long running tasks. Multiple ProgressTasks can be
	/// conglomerated into different sub tasks.
	/// </remarks>
	/// <seealso cref="ProgressTasks" />
	/// <seealso cref="ProgressTaskMethod" />
	/// <seealso cref="ICancellable" />
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ProgressTask : ICancellable
	{
		/// <summary>
		/// Null for a task that only groups subtasks until SetTasks installs TaskMethodRun here.
		/// </summary>
		private ProgressTaskMethod  m_method   = null;  // Method delegate object

		private ICancellable		m_cancel   = null;	// Cancellable object
		private string				m_name;				// Task name

		/// <summary>
		/// Only stored and returned; nothing in this class reads it when computing progress.
		/// </summary>
		private bool				m_bIndeterminate = false; // Is the progress should be showned as indeterminate
		private bool                m_bTaskFinished = false;

		private DateTime			m_starttime;
		private StatusEventHandler	m_StatusEvent;

		private PROGRESS_TASK_ITEM	m_state = PROGRESS_TASK_ITEM.INITIALIZED;
		
		private ProgressTask[] 		m_subtasks = null;	// sub tasks
		private StatusEventHandler	m_UIStatusEvent;	// user interface thread

		/// <summary>
		/// -1 whenever no subtask is running, before the first run and after a run completes or
		/// fails partway.
		/// </summary>
		private int     m_current      = -1;	// current running task

		/// <summary>
		/// After SetTasks or AddSubTask* this holds the sum of the subtask weights, replacing any
		/// value set earlier.
		/// </summary>
		private int 	m_weight       = 100;	// full weight of all task
		private int		m_subtaskCount = 0;		// Number of sub tasks
		private int 	m_totalweight  = 0;		// sub task's total weight
		/// <summary>
		/// Sum of the weights of the subtasks already finished in the current run; the base for the
		/// overall percentage.
		/// </summary>
		private int 	m_lasttotal    = 0;		// previous completed total

		private string  m_strProgressText   = "{0}%"; // Default progress string


		//--------------------------------------------


		/// <summary>
		/// Raised when help is requested for the task and none of its running sub tasks handled the request.
		/// </summary>
		public event ProgressHelpEvent HelpRequested;


		/// <summary>
		/// Default constructor
		/// </summary>
		public ProgressTask()
		{
		}

		/// <summary>
		/// Constructor for a normal task
		/// </summary>
		/// <param name="method">The method to run for the task</param>
		/// <param name="cancellable">A cancellable object that can get the task to stop</param>
		/// <exception cref="System.ArgumentNullException">method or cancellable were specified as null.</exception>
		/// <remarks>Either both method and cancellable are both specified or both null.  If both are null you will
		/// need to use the progress task for sub tasks.</remarks>
		public ProgressTask(ProgressTaskMethod method, ICancellable cancellable)
		{
			// Method and cancellable must be given together or both omitted; a task with neither
			// can only become a grouping task through SetTasks.
			if (method == null && cancellable != null)
			{
				throw new ArgumentNullException("method", "You cannot have a null task method");
			}

			if (cancellable == null & method != null)
			{
				throw new ArgumentNullException("cancellable", "You cannot have a null cancellable object");
			}

			m_cancel = cancellable;
			m_method = method;
		}

		/// <summary>
		/// Adds a ProgressTask as a subtask to be appended onto the end of the list
		/// </summary>
		/// <param name="task">A progress task as a sub task.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if the progress task has no method defined with
		/// it or no subtasks already exist</exception>
		/// <remarks>The sub tasks must already have been set using SetTasks.</remarks>
		public void AddSubTaskToEnd(ProgressTask task)
		{
			// Passes only after SetTasks, because SetTasks installs TaskMethodRun and this task as
			// its own cancellable.
			if (m_method == null || m_cancel == null)
			{
				throw new ArgumentNullException("AddSubTaskToEnd", "You cannot create sub tasks with your own methods");
			}

			if (m_subtasks == null)
			{
				throw new ArgumentNullException("AddSubTaskToEnd", "No sub tasks to add to");
			}

			// The array is replaced rather than grown, so a reference taken to the old array keeps
			// the old list.
			ProgressTask[] tasks = new ProgressTask[ m_subtasks.Length + 1 ];
			for( int i = 0; i < m_subtasks.Length; ++i )
			{
				tasks[i] = m_subtasks[i];

			}
			tasks[ m_subtasks.Length ] = task;
			
			m_totalweight += task.Weight;
			m_subtasks = tasks;
			// Keeps this task's own weight equal to its subtasks' total so a parent weights it
			// correctly.
			m_weight = m_totalweight;

		}

		/// <summary>
		/// Adds a ProgressTask as a subtask to be appended onto the begining of the list
		/// </summary>
		/// <param name="task">An progress task as a sub task.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if the progress task has no method defined with
		/// it or no subtasks already exist</exception>
		/// <remarks>The sub tasks must already have been set using SetTasks.</remarks>
		public void AddSubTaskToStart(ProgressTask task)
		{
			if (m_method == null || m_cancel == null)
			{
				throw new ArgumentNullException("AddSubTaskToStart", "You cannot create sub tasks with your own methods");
			}

			if (m_subtasks == null)
			{
				throw new ArgumentNullException("AddSubTaskToStart", "No sub tasks to add to");
			}

			ProgressTask[] tasks = new ProgressTask[ m_subtasks.Length + 1 ];
			tasks[0] = task; 

			// Total and weight are updated from the new task's Weight at the moment it is added;
			// changing that subtask's Weight later does not change the total.
			m_totalweight += task.Weight;

			for( int i = 0; i < m_subtasks.Length; ++i )
			{
				tasks[i + 1] = m_subtasks[i];
			}
			m_subtasks = tasks;
			m_weight = m_totalweight;
		}

		/// <summary>
		/// Use the progress tasks set as opposed to use it to create your own tasks
		/// </summary>
		/// <param name="tasks">The tasks to use to set as sub tasks for this one</param>
		/// <exception cref="System.ArgumentNullException">Thrown if the progress task, already has a method defined with
		/// it or no subtasks are specified within the progress tasks</exception>
		/// <remarks>You will need to have created a ProgressTask with only default value using new ProgressTask() i.e no
		/// parameters.  You will then be able to use it for subtasks</remarks>
		public void SetTasks( ProgressTasks tasks )
		{
			// Only a task built with the parameterless constructor can take subtasks.
			if (m_method != null || m_cancel != null)
			{
				throw new ArgumentNullException("SetTasks", "You cannot create sub tasks with your own methods");
			}

			if (m_subtasks == null)
			{
				// An empty list throws, so a grouping task always has at least one subtask.
				if (tasks.Count > 0)
				{
					m_subtasks = new ProgressTask[ tasks.Count ];
					for( int i = 0; i < tasks.Count; ++i )
					{
						m_subtasks[i] = tasks[i];
						// Zero weights are allowed; if every subtask has weight 0, the total is 0.
						m_totalweight += m_subtasks[i].Weight;
					}
					m_weight = m_totalweight;
	
					// The task becomes its own cancellable, so HasARealTask is true,
					// CancelOperation reaches the running subtask, and SetTasks cannot be called
					// again.
					m_cancel = this;
					m_method = new ProgressTaskMethod(this.TaskMethodRun);
				}
				else
				{
					throw new ArgumentException("Must specify some sub-tasks");
				}
			}
			else
			{
				throw new ArgumentException("tasks have already be set", "tasks");
			}
		}

		/// <summary>
		/// Has it got a a method defined for it (note that this is different from HasARealTask
		/// </summary>
		public ProgressTaskMethod Method
		{
			get
			{
				return m_method;
			}
		}

		/// <summary>
		/// When running sub tasks can they be run concurrent or serial.
		/// </summary>
		/// <remarks>In truth the weighting will not be correct for concurrent sub tasks but this just means that the progress bar will be
		/// effecitively jogging due to the sum of the weights of all the concurrent sub tasks equaling the progress bar full length. </remarks>
		public bool SubTasksRunConcurrent
		{
			get
			{
				return m_bTaskFinished;
			}
			set
			{
				m_bTaskFinished = value;
			}
		}

		//--------------------------------------------

		/// <summary>
		/// Is the task displayed with a weight or a never ending indeterminate progress
		/// </summary>
		public bool IsIndeterminate
		{
			set
			{
				m_bIndeterminate = value;
			}
			get
			{
				return m_bIndeterminate;
			}
		}
	
		/// <summary>
		/// Gets the task progress state, HAS NOTHING todo with the particular task progress passed to the task.
		/// </summary>
		public PROGRESS_TASK_ITEM State 
		{
			get 
			{
				return m_state;
			}
		}

		//--------------------------------------------

		/// <summary>
		/// Gets the progres text for the title bar text
		/// </summary>
		/// <returns>Returns the overall progress from the parent task.</returns>
		/// <remarks>This method is used in conjuction with the progress UI</remarks>
		public virtual string ProgressTitleBarText()
		{
			string strResult = string.Format("{0} - ", this.ProgressText);
			
			return strResult;
		}


		/// <summary>
		/// Gets or sets the Progress string  (ie Synchronization is {0} % Done)
		/// </summary>
		public string ProgressText
		{
			get
			{
				return m_strProgressText;
			}

			set
			{
				m_strProgressText = value;
			}
		}

		/// <summary>
		/// Gets or sets the expected proportion of time this sub task will take (e.g takes 80% of the total time if parent progress task).
		/// </summary>
		/// <value>Returns the weight as a percentage</value>
		public int Weight
		{
			get
			{
				return m_weight;
			}
			set
			{
				// Zero is accepted, and such a task adds nothing to its parent's overall
				// percentage.
				if (value >= 0)
				{
					m_weight = value;
				}
				else
				{
					throw new ArgumentException("Invalid Weight being set for task");
				}
			}
		}
	
		/// <summary>
		/// Starts the task
		/// </summary>
		/// <param name="statusHandler">The status handler to use to get updates of the current status</param>
		public void TaskStart(StatusEventHandler statusHandler) 
		{
			m_starttime = DateTime.Now;
			// A task with no cancellable receives no status subscription, so TaskStop later has
			// nothing to remove.
			if (ICancellable != null)
			{
				m_StatusEvent = statusHandler;
				ICancellable.Status += m_StatusEvent;
			}
			m_state = PROGRESS_TASK_ITEM.RUNNING;
		}
		
		/// <summary>
		/// Stop the current task and set the task's state to a defined constant
		/// </summary>
		/// <param name="newState">The new state for the task.</param>
		public void TaskStop( PROGRESS_TASK_ITEM newState ) 
		{
			m_state = newState;
			// For a real task, calling TaskStop without a prior TaskStart, or calling it twice,
			// throws FieldAccessException because the handler has already been cleared.
			if (HasARealTask)
			{
				if (m_StatusEvent != null)
					ICancellable.Status -= m_StatusEvent;
				else
					throw new FieldAccessException("Status handler is null/Task stopped twice");
			}

			m_StatusEvent = null;
		}

		/// <summary>
		/// Returns the string representing the amount of time remaining until completion.  It may be off slightly if called when the task has had length updates.
		/// </summary>
		/// <param name="percentComplete">The percentage of the task already complete.</param>
		/// <returns>SHOULD return the amount of time to complete.</returns>
		public virtual string GetTimeToComplete(int percentComplete)
		{
			if ( percentComplete > 0 )
			{
				TimeSpan span = DateTime.Now - m_starttime;  // Time in 100 nano seconds
				// Remaining time is elapsed × (100 − done) / done; for example 25% done after 60 s
				// gives 60 × 75 / 25 = 180 s. Only positive percentages are used, so there is no
				// division by zero.
				long totaltaskticks    = (100 - percentComplete) * span.Ticks / percentComplete;
							totaltaskticks += 13;	// Clean round up
				// There are 10,000,000 ticks per second; dividing by that truncates the estimate
				// to whole seconds.
				TimeSpan taskspan      = new TimeSpan( 0,0,(int) ( totaltaskticks / (10 * 1000000) ) );
				return string.Format("Estimated time left {0}", taskspan.ToString());
			}
			// At zero or a negative percentage no estimate can be made, so an empty string is
			// returned.
			return "";
		}

		/// <summary>
		/// Fires a help event to request help for a help message.  If none of the task's 
		/// subtask's helpRequested handles this then the task will fire it.  This can generate
		/// a recursive call, so beware.
		/// </summary>
		/// <param name="hlpevent">Help Event data</param>
		/// <returns>true if the message was handled, false if not.</returns>
		public bool FireHelpEvent( ProgressHelpEventArgs hlpevent )
		{
			bool ret = false;

			// Copy to local variable for thread safety (the handle could go off line)
			ProgressTask task = null;
			// The running subtask is taken once under the lock, so the rest of the call works on a
			// single reference even if m_current advances.
			lock ( this )
			{
				if ( m_current != -1 )
				{
					task = m_subtasks[ m_current ];
				}
			}
			
			// Pass it down the tree
			if ( task != null )
			{
				// The deepest running subtask gets the first chance to handle help; the request
				// moves up the tree only while it stays unhandled.
				ret = task.FireHelpEvent( hlpevent );
			}
			
			// If its not been handled fire the event here
			if ( ret == false )
			{
				if ( this.HelpRequested != null )
				{
					this.HelpRequested( this, hlpevent );

					// Check if it has been handled
					if ( hlpevent.Handled == true )
					{
						ret = true;
					}
				}
			}
			
			return ret;
		}

	// ICancellable interface for subtasks
	
		/// <summary>
		/// Get the subtask's cancellable object  (For use of the task's object for cancelling purposes).
		/// </summary>
		/// <value>Returns a cancellable object to allow the task to be cancelled.</value>
		public virtual ICancellable ICancellable
		{
			get
			{
				return m_cancel;
			}
		}
	
		/// <summary>
		/// Gets or sets the task's name
		/// </summary>
		/// <value>Returns the name of the task</value>
		/// <remarks>This name gets passed through the progress status event.</remarks>
		public string TaskName
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}

	//--------------------------------------------
	/// <summary>
	/// Returns the boolean to describe if the task has an actual method it can carry out (i.e has sub tasks).
	/// </summary>
	public bool HasARealTask
	{
		get
		{
			return (m_cancel != null);
		}
	}

		/// <summary>
		/// Cancel the current task operation as initated by TaskMethodRun
		/// </summary>
		public virtual void CancelOperation()
		{
			// Copy to local variable for thread safety (the handle could go off line)
			ICancellable cancel = null;
			lock ( this )
			{
				if ( m_current != -1 )
				{
					// Cancelling goes to the running subtask's cancellable, which for a grouping
					// subtask is that subtask itself, so the request descends to the leaf.
					cancel = m_subtasks[ m_current ].ICancellable;
				}
			}
			
			// Pass it down the tree
			if ( cancel != null )
			{
				cancel.CancelOperation();
			}
		}
		

		/// <summary>
		/// Gets and sets the status event from the internal thread used to control changes in the Percentage and Message text
		/// </summary>
		public StatusEventHandler Status
		{
			get
			{
				return m_UIStatusEvent;
			}
			set
			{
				m_UIStatusEvent = value;
			}
		}
		
		//--------------------------------------------
		private void TaskMethodStatusUpdate(object sender, StatusEventArgs e)
		{
			if (m_UIStatusEvent != null)
			{
				int    percent = e.Percentage;
				string message = e.Message;
				int    weight  = -1;
				string name    = string.Empty;

				// Copy to local variable for thread safety (the handle could go off line)
				lock ( this )
				{
					// When no subtask is running, the percentage is set to -1 so receivers leave
					// the bar alone, but any message is still forwarded.
					if ( m_current != -1 )
					{
						name    = m_subtasks[ m_current ].TaskName;
						weight  = m_subtasks[ m_current ].Weight;
					}
					else
					{
						// Task has finished - Send no update
						percent = -1;
					}
				}
				
				// Set the overall message and percentage
				if (message != null && message.Length > 0) 
				{
					// Messages are prefixed with the running subtask's name, for example
					// "Copy-Reading rows".
					message = string.Format("{0}-{1}", name, message);
				}
				
				if (percent > -1 && m_totalweight > 0)
				{
					if ( weight > 0 )
					{
						// The subtask's share is scaled into the whole. With 30 already done,
						// weight 50, the subtask at 40% and a total of 100: (30 + 50 × 40 / 100) ×
						// 100 / 100 = 50%. Multiplying before dividing keeps integer precision.
						percent = (m_lasttotal + weight * e.Percentage / 100) * 100 / m_totalweight;
					}
					else
					{
						// A zero-weight subtask cannot move the bar, so only the completed total
						// is reported.
						percent = m_lasttotal * 100 / m_totalweight;
					}
				}
				
				m_UIStatusEvent(sender, new StatusEventArgs(message, percent) );
			}
		}

		private void DelegateStatusUpdate(object sender, StatusEventArgs e)
		{
			TaskMethodStatusUpdate(sender, e);
		}


	/// <summary>
	/// Starts the task running.
	/// </summary>
	/// <exception cref="ZalriLio.SQL.Shared.OperationCancelledException">Thrown whenever the task is cancelled.</exception>
	private void TaskMethodRun()
	{
		// Counters are reset at the start so the same grouping task can be run again.
		m_subtaskCount = 0;
		m_lasttotal = 0;
		m_current = 0;

		while ( m_current != -1 )
		{
			// Each subtask's status goes through DelegateStatusUpdate, so the UI sees weighted
			// overall progress rather than the subtask's own 0–100.
			m_subtasks[ m_current ].TaskStart(new StatusEventHandler(this.DelegateStatusUpdate));
			try
			{
				// A subtask without its own method still goes through start, the 100% report and
				// stop, and its weight is still added to the completed total.
				if ( m_subtasks[ m_current ].HasARealTask )
				{
					m_subtasks[ m_current ].Method();
				}
			}
			catch (OperationCancelledException ocex)
			{
				// The subtask's state is recorded before the exception leaves, so the parent still
				// sees CANCELLED or ABORTED. m_current is reset on this path too.
				m_subtasks[ m_current ].TaskStop( PROGRESS_TASK_ITEM.CANCELLED );
				lock ( this ) { m_current = -1; }
				throw ocex;
			}
			catch
			{
				m_subtasks[ m_current ].TaskStop( PROGRESS_TASK_ITEM.ABORTED );
				lock ( this ) { m_current = -1; }
				throw;
			}
			// Reports this subtask at 100% before its weight moves into m_lasttotal, so the bar
			// reaches the subtask's end exactly once.
			TaskMethodStatusUpdate(this, new StatusEventArgs("", 100));

			m_subtasks[ m_current ].TaskStop( PROGRESS_TASK_ITEM.FINISHED_OK );

			// Added only after the 100% report; adding it earlier would count the subtask's weight
			// twice in that report.
			m_lasttotal += m_subtasks[ m_current ].Weight;
			m_subtaskCount++;
			lock ( this )
			{
				m_current = ( m_current + 1 < m_subtasks.Length ) ? m_current + 1 : -1;
			}
		}

		// Reset for reuse of task
		m_current = -1;
	}

	}
}
