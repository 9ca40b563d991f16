using System;
using System.Collections.Generic;
using System.Threading;

namespace ZalriLio.Profiler.Tasks
{   
	/// Represents an individual task
	public interface ITask
	{
		// The name of the task
		string TaskName
		{
			get;
		}

		/// The thread that the task is running on. Note that this may be null, in which case
		/// the thread status should be ignored.
		Thread Thread
		{
			get;
		}

		/// <summary>
		/// The current status of the task
		/// </summary>
		string Stage
		{
			get;
		}
		
		/// <summary>
		/// An indicator of progress 0 to 1, where 1 indicates that the task is complete.
		/// </summary>
		float Progress
		{
			get;
		}

		/// <summary>
		/// Is this task finished?
		/// </summary>
		bool Finished
		{
			get;
		}

		/// <summary>
		/// Has this task been cancelled
		/// </summary>
		bool Cancelled
		{
			get;
		}

		/// <summary>
		/// Does this task have any subtasks that have not finished?
		/// </summary>
		bool HasActiveSubtasks
		{
			get;
		}

		/// <summary>
		/// List of subtasks
		/// </summary>
		IEnumerable<ITask> Subtasks
		{
			get;
		}

		/// <summary>
		/// A general indication that the current task has updated itself.
		/// </summary>
		event EventHandler<TaskEventArgs> TaskUpdated;
		
		/// <summary>
		/// On an updated in the task's current status
		/// </summary>
		event EventHandler<TaskEventArgs> StageChanged;

		/// <summary>
		/// Indicate Progress change
		/// </summary>
		event EventHandler<TaskEventArgs> ProgressChanged;
		
		/// <summary>
		/// Indicate task has finished
		/// </summary>
		event EventHandler<TaskEventArgs> TaskFinished;

		
		/// <summary>
		/// Indicate that the task should end. There are no guarantees it will
		/// actually end the task.
		/// </summary>
		void Cancel();

	}
}
