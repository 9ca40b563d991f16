/*
 * Gives access to the single shared task controller and creates named tasks; StartTask also
 * registers the new task with the controller before returning it.
 */
#region Using directives

using C5;

#endregion

namespace ZalriLio.Profiler.Tasks
{
	public static class TaskFactory
	{
		public static ITaskController TaskController
		{
			get { return global::TaskController.GetInstance(); }
		}

		public static ITaskOwner NewTask(string taskName)
		{
			return new Task(taskName);
		}

		public static ITaskOwner StartTask(string taskName)
		{
			ITaskOwner task = NewTask(taskName);
			TaskController.AddTask(task);
			return task;
		}
	}
}
