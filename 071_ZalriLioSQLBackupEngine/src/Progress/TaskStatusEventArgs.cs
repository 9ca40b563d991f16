/*
 * Event-argument classes in a chain: each adds one value to its base, first the task, then the
 * step, then a status. Task_StatusChanged in TaskManager reads Task and Status from
 * StatusChangedEventArgs to decide whether the task stays in the active list.
 */
using System;
using System.Data.SqlClient;

namespace ZalriLio.SQLBackup.Engine.Progress
{
	public class TaskEventArgs : EventArgs
	{
		public TaskEventArgs( ITask task )
		{
			m_Task = task;
		}


		public ITask Task
		{
			get { return m_Task; }
		}

		private readonly ITask m_Task;
	}


	public class StepEventArgs : TaskEventArgs
	{
		public StepEventArgs( ITask task, ITaskStep step ) : base( task )
		{
			m_Step = step;
		}


		public ITaskStep Step
		{
			get { return m_Step; }
		}

		private readonly ITaskStep m_Step;
	}


	public class StatusChangedEventArgs : StepEventArgs
	{
		public StatusChangedEventArgs( ITask task, ITaskStep step,
			TaskStatus status ) : base( task, step )
		{
			m_Status = status;
		}


		public TaskStatus Status
		{
			get { return m_Status; }
		}

		private readonly TaskStatus m_Status;
	}
}
