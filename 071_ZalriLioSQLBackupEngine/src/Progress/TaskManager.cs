/*
 * Tracks the tasks that are still active and runs them, either on the caller's thread or on one of
 * two thread pools. CreateTask builds a task, adds it to a shared list under `lock( this )`,
 * raises TaskCreated, then subscribes to the task's StatusChanged event and raises
 * ActiveTasksChanged. Task_StatusChanged then keeps the list in step with each status change.
 * DefaultTaskExecutor is the executor used unless one is supplied; it runs the task's steps in
 * order and sets the final task status. After Dispose disposes both pools, every public member and
 * the status handler throw ObjectDisposedException.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace ZalriLio.SQLBackup.Engine.Progress
{
	public class TaskManager : ITaskManager, IDisposable
	{
		public TaskManager()
		{
		}

		#region Public Properties

		public static ITaskManager DefaultTaskManager
		{
			get
			{
				return g_DefaultTaskManager;
			}
		}

		#endregion

		#region Public Methods

		public void Dispose()
		{
			if( !m_Disposed )
			{
				m_Disposed = true;
				m_ForegroundTaskThreads.Dispose();
				m_BackgroundTaskThreads.Dispose();
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Each limit is the first argument of the matching pool's constructor below.
		/// </summary>
		private const int MAX_CONCURRENT_FOREGROUND_TASKS = 4;
		private const int MAX_CONCURRENT_BACKGROUND_TASKS = 4;
		/// <summary>
		/// A single shared instance, exposed through DefaultTaskManager.
		/// </summary>
		private static readonly TaskManager g_DefaultTaskManager = new TaskManager();

		#endregion Constructors


		// Important that the event delegates are public or protected
		// so that the automation SDK can see them...
		#region Public Events

		public event EventHandler ActiveTasksChanged;
		public event TaskDelegate TaskCreated;

		#endregion

		#region Public Methods

		public ITask CreateTask( string description )
		{
			CheckNotDisposed();
			return CreateTask( description, DefaultTaskExecutor );
		}


		public ITask CreateTask( string description, TaskDelegate executor )
		{
			CheckNotDisposed();

			// The task's status is not set here, so it is counted as active from the moment it is
			// created.
			ITask task = new Task();
			task.Description = description;
			task.Executor = executor;

			// Every read and write of m_Tasks locks on this same object, so the list can be used
			// from several threads.
			lock( this )
			{
				m_Tasks.Add( task );
			}

			// TaskCreated is raised before the StatusChanged subscription. A status change made
			// inside a TaskCreated handler therefore never reaches Task_StatusChanged.
			FireTaskCreated( task );

			task.StatusChanged += Task_StatusChanged;
			FireActiveTasksChanged();

			return task;
		}


		// Summary:
		//     All tasks that have been created but not yet completed or failed. This
		//     includes tasks that are pending execution.
		//
		// Returns:
		//		The count of active tasks.
		public int ActiveTaskCount
		{
			get
			{
				CheckNotDisposed();
				lock( this )
				{
					return m_Tasks.Count;
				}
			}
		}


		// Summary:
		//     All tasks that have been created but not yet completed or failed which
		//     are classified as foreground tasks.
		//
		// Returns:
		//      The count of active foreground tasks.
		public int ForegroundTaskCount
		{
			get
			{
				CheckNotDisposed();
				int count = 0;

				lock( this )
				{
					foreach( ITask task in m_Tasks )
					{
						if( task.IsForeground )
						{
							count++;
						}
					}
				}

				return count;
			}
		}



		// Summary:
		//     All tasks that have been created but not yet completed or failed. This
		//     includes tasks that are pending execution.
		//
		// Returns:
		//		An enumerable list of tasks.
		public IEnumerable< ITask > ActiveTasks
		{
			get
			{
				CheckNotDisposed();
				// Returns a copy, so callers can enumerate it outside the lock while other threads
				// add or remove tasks.
				List< ITask > tasks = new List< ITask >();

				lock( this )
				{
					foreach( ITask task in m_Tasks )
					{
						tasks.Add( task );
					}
				}

				return tasks;
			}
		}



		// Summary:
		//     Executes a task synchronously.
		//
		// Parameters:
		//   task:
		//     The task to execute.
		public void ExecuteTask( ITask task )
		{
			CheckNotDisposed();
			// A task with a null Executor is a silent no-op.
			if( task.Executor != null )
			{
				task.Executor( task );
			}
		}


		// Summary:
		//     Executes a task asynchronously.
		//
		// Parameters:
		//   task:
		//     The task to execute.
		public void ExecuteTaskAsync( ITask task )
		{
			CheckNotDisposed();
			// Foreground tasks go to the Normal-priority pool and the others to the BelowNormal
			// pool. Both are queued at Normal queue priority.
			if( task.IsForeground )
			{
				m_ForegroundTaskThreads.BeginInvoke( task.Executor, new object[] { task },
					ConfigurableThreadPool.QueuePriority.Normal );
			}
			else
			{
				m_BackgroundTaskThreads.BeginInvoke( task.Executor, new object[] { task },
					ConfigurableThreadPool.QueuePriority.Normal );
			}
		}


		public string GetDisplayText( TaskStatus status )
		{
			CheckNotDisposed();
			switch( status )
			{
			case TaskStatus.Complete:
				return TaskResources.StatusComplete;

			case TaskStatus.Failed:
				return TaskResources.StatusFailed;

			case TaskStatus.Pending:
				return TaskResources.StatusPending;

			case TaskStatus.Active:
				return TaskResources.StatusActive;

			default:
				// Any status without a display string throws ArgumentException.
				throw new ArgumentException();
			}
		}

		#endregion

		#region Private Helper Methods

		private void CheckNotDisposed()
		{
			if( m_Disposed )
			{
				throw new ObjectDisposedException( "TaskManager" );
			}
		}


		private void Task_StatusChanged( object sender, StatusChangedEventArgs e )
		{
			// After disposal this throws inside whatever code raised the task's status change.
			CheckNotDisposed();

			lock( this )
			{
				// Pending or Active puts the task back in the list; any other status removes it. A
				// completed task that is executed again therefore reappears. The Contains checks
				// keep the list free of duplicates.
				if( e.Status == TaskStatus.Pending
					|| e.Status == TaskStatus.Active )
				{
					if( !m_Tasks.Contains( e.Task ) )
					{
						m_Tasks.Add( e.Task );
					}
				}
				else
				{
					if( m_Tasks.Contains( e.Task ) )
					{
						m_Tasks.Remove( e.Task );
					}
				}
			}

			// Raised on every status change, even when the list did not change.
			FireActiveTasksChanged();
		}


		private void FireActiveTasksChanged()
		{
			// Copies the handler to a local first, so an unsubscribe on another thread between the
			// null check and the call cannot cause a null reference.
			EventHandler evnt = ActiveTasksChanged;
			if( evnt != null )
			{
				evnt( this, EventArgs.Empty );
			}
		}


		private void FireTaskCreated( ITask task )
		{
			TaskDelegate evnt = TaskCreated;
			if( evnt != null )
			{
				evnt( task );
			}
		}


		private void DefaultTaskExecutor( ITask task )
		{
			CheckNotDisposed();
			// Resets the task and all its steps to Pending before running, so a repeated execution
			// starts from a clean state.
			task.Status = TaskStatus.Pending;

			foreach( ITaskStep step in task.Steps )
			{
				step.Status = TaskStatus.Pending;
			}

			int failureCount = 0;
			task.ExecutionCount++;
			task.Status = TaskStatus.Active;

			foreach( ITaskStep step in task.Steps )
			{
				step.Status = TaskStatus.Active;

				if( step.Executor != null )
				{
					// A step exception does not propagate; it becomes a step failure.
					// DescribedException supplies a separate description, while other exceptions
					// use their message for both text arguments.
					try
					{
						step.Executor( step );
					}
					catch( DescribedException de )
					{
						step.FailWithError( de.Message, de.Description, de );
					}
					catch( Exception e )
					{
						step.FailWithError( e.Message, e.Message, e );
					}
				}

				// A step whose executor left it Active, or that had no executor, counts as
				// completed.
				if( step.Status == TaskStatus.Active )
				{
					step.Status = TaskStatus.Complete;
				}

				if( step.Status == TaskStatus.Failed )
				{
					++failureCount;
				}

				ExecutorAction action;

				if( step.Status == TaskStatus.Failed )
				{
					action = step.OnFailed;
				}
				else
				{
					action = step.OnComplete;
				}

				// Only FailTask and CompleteTask stop the loop early and decide the task's status;
				// any other action moves on to the next step.
				if( action == ExecutorAction.FailTask )
				{
					task.Status = TaskStatus.Failed;
					break;
				}
				else if( action == ExecutorAction.CompleteTask )
				{
					task.Status = TaskStatus.Complete;
					break;
				}
			}

			// Reached when no step ended the task. Example: three steps, the second fails with an
			// OnFailed action that does not stop the loop, the third completes, so failureCount is
			// 1 and the task is Failed.
			if( task.Status == TaskStatus.Active )
			{
				if( failureCount == 0 )
				{
					task.Status = TaskStatus.Complete;
				}
				else
				{
					task.Status = TaskStatus.Failed;
				}
			}
		}

		#endregion

		#region Member Variables

		private bool m_Disposed;

		/// <summary>
		/// Holds the active tasks; guarded by `lock( this )`.
		/// </summary>
		private readonly List< ITask > m_Tasks =
			new List< ITask >();
		private readonly ConfigurableThreadPool  m_BackgroundTaskThreads =
			new ConfigurableThreadPool( MAX_CONCURRENT_BACKGROUND_TASKS,
			ThreadPriority.BelowNormal,
			true,
			"BG Tasks Manager",
			"BG Tasks Worker"
			);
		private readonly ConfigurableThreadPool m_ForegroundTaskThreads =
			new ConfigurableThreadPool( MAX_CONCURRENT_FOREGROUND_TASKS,
			ThreadPriority.Normal,
			false,
			"FG Tasks Manager",
			"FG Tasks Worker"
			);


#endregion
	}
}
