using System;

namespace ZalriLio.SQL.Shared
{
	/// <summary>
	/// An operation that reports its status and can be asked to stop.
	/// </summary>
	public interface ICancellable
	{
		/// <summary>
		/// Settable rather than an event, so assigning it replaces any handler set before.
		/// </summary>
		StatusEventHandler Status { get; set; }
		void CancelOperation();
	}

	public delegate void StatusEventHandler(object sender, StatusEventArgs e);

	/// <summary>
	/// The work of a <see cref="ProgressTask"/>.
	/// </summary>
	public delegate void ProgressTaskMethod();

	/// <summary>
	/// Event handler type for a help request on a progress task.
	/// </summary>
	public delegate void ProgressHelpEvent(object sender, ProgressHelpEventArgs hlpevent);

	public delegate void WorkerThreadExceptionEvent(object sender, WorkerThreadExceptionEventArgs eventArgs);

	public delegate void WorkerThreadFinishedEvent(object sender, WorkerThreadFinishedEventArgs eventArgs);

	/// <summary>
	/// State of one progress task.
	/// </summary>
	public enum PROGRESS_TASK_ITEM
	{
		INITIALIZED,
		RUNNING,
		CANCELLED,
		ABORTED,
		FINISHED_OK
	}

	/// <summary>
	/// State of an executor's run of its tasks.
	/// </summary>
	public enum ProgressExecState
	{
		UNKNOWN,
		INITIALIZING,
		RUNNING,
		CANCELLING,
		CANCELLED,
		ABORTED,
		SUCCESSFULLY_COMPLETED
	}

	/// <summary>
	/// How a run of the tasks ended; UNKNOWN when the run did not block.
	/// </summary>
	public enum ProgressExecResult
	{
		UNKNOWN,
		OK,
		CANCELLED,
		THREAD_THREW_EXCEPTION,
		Failure
	}

	/// <summary>
	/// Runs a set of progress tasks on a worker thread.
	/// </summary>
	public interface IProgressTaskExecutor
	{
		void SetTasks(ProgressTasks tasks);
		ProgressExecResult Run();
		bool CancelOperation();
		ProgressExecState StateOfTasks { get; }
		event WorkerThreadExceptionEvent WorkerThreadExceptionEvent;
		event WorkerThreadFinishedEvent WorkerThreadFinishedEvent;
	}

	public class WorkerThreadFinishedEventArgs : EventArgs
	{
		private readonly ProgressExecState m_TaskState;

		public WorkerThreadFinishedEventArgs(ProgressExecState taskState)
		{
			m_TaskState = taskState;
		}

		public ProgressExecState TasksState
		{
			get { return m_TaskState; }
		}
	}

	public class WorkerThreadExceptionEventArgs : EventArgs
	{
		private readonly Exception m_Exception;
		private readonly ProgressTask m_Task;
		private bool m_HasBeenHandled;

		public WorkerThreadExceptionEventArgs(ProgressTask task, Exception exception)
		{
			m_Exception = exception;
			m_Task = task;
		}

		public Exception WorkerException
		{
			get { return m_Exception; }
		}

		public ProgressTask Task
		{
			get { return m_Task; }
		}

		public bool HasBeenHandled
		{
			get { return m_HasBeenHandled; }
			set { m_HasBeenHandled = value; }
		}

		/// <summary>
		/// Records an exception that no handler dealt with.
		/// </summary>
		public void LogEvent()
		{
			System.Diagnostics.Trace.WriteLine(m_Exception != null ? m_Exception.ToString() : string.Empty, "Exception");
		}
	}
}
