using System;
using System.Collections.Generic;
using System.Threading;

namespace ZalriLio.Profiler.Tasks
{
	/// <summary>
	/// Processes task lists
	/// </summary>
	public interface ITaskController
	{
		/// <summary>
		/// Is the controller busy
		/// </summary>
		bool Busy { get; }

		/// <summary>
		/// List of all tasks running
		/// </summary>
		IEnumerable<ITask> ActiveTasks
		{
			get;
		}

		/// <summary>
		/// List of all tasks running on the given thread
		/// </summary>
		IEnumerable<ITask> TasksRunningOnThread(Thread thread);
		
		/// <summary>
		/// Whether or not the given thread is busy
		/// </summary>
		bool ThreadBusy(Thread thread);
		
		/// <summary>
		/// Analysis progress
		/// </summary>
		float Progress
		{
			get;
		}

		/// <summary>
		/// Adds the given task to the task list to process
		/// </summary>
		void AddTask(ITask newTask);

		/// <summary>
		/// Occurs when we have been busy for a while
		/// </summary>
		event EventHandler BecameBusy;

		/// <summary>
		/// Occurs when the application becomes free
		/// </summary>
		event EventHandler TasksComplete;

		/// <summary>
		/// Occurs when a new task becomes available
		/// </summary>
		event EventHandler<TaskEventArgs> NewTask;

		/// <summary>
		/// Occurs when a task finishes
		/// </summary>
		event EventHandler<TaskEventArgs> TaskFinished;
	}
}
