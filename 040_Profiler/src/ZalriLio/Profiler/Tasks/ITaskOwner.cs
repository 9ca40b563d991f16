using System;

namespace ZalriLio.Profiler.Tasks
{
	/// Interface for an owner of a task.
	/// Allows passing messages from the owner to the task
	public interface ITaskOwner : ITask, IDisposable
	{
		new string Stage
		{
			get;
			set;
		}

		new float Progress
		{

			get;
			set;
		}

		/// <summary>
		/// This should be called by a task owner when its task has finished.
		/// </summary>
		void TaskHasFinished();

		/// <summary>
		/// Check to see if we've been cancelled. This should be called regularly
		/// by any owner when performing lengthy processing.
		/// </summary>
		void CheckCancelling();
	}
}
