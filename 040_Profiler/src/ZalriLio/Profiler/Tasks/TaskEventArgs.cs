using System;

namespace ZalriLio.Profiler.Tasks
{
	/// <summary>
	/// 	Event arguments for events in Task.
	/// </summary>
	public class TaskEventArgs : EventArgs
	{
		readonly ITask task;

		/// <summary>
		/// 	Initializes a new instance of the <see cref = "TaskEventArgs" /> class.
		/// </summary>
		/// <param name = "task">The task.</param>
		public TaskEventArgs(ITask task)
		{
			// Null is rejected so handlers can always read Task without checking.
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}
			this.task = task;
		}

		/// <summary>
		/// 	The task.
		/// </summary>
		public ITask Task
		{
			get { return this.task; }
		}
	}
}
