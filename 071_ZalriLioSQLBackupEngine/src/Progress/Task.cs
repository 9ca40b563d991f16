using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine.Progress
{
	/// <summary>
	/// A task of the task manager: its steps run in the order they were added. Setting a status that
	/// differs from the current one raises StatusChanged; a step's status change is passed on as
	/// StepStatusChanged.
	/// </summary>
	internal class Task : ITask
	{
		private readonly List<ITaskStep> m_Steps = new List<ITaskStep>();
		private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		private TaskStatus m_Status = TaskStatus.Pending;

		public string Description { get; set; }

		public string ShortDescription { get; set; }

		public IEnumerable<ITaskStep> Steps
		{
			get { return m_Steps; }
		}

		public IDictionary<string, object> Values
		{
			get { return m_Values; }
		}

		public TaskDelegate Executor { get; set; }

		public bool CanRetry { get; set; }

		public RetryDelegate RetryDelegate { get; set; }

		public bool IsPassive { get; set; }

		public bool IsForeground { get; set; }

		public int ExecutionCount { get; set; }

		public TaskStatus Status
		{
			get { return m_Status; }
			set
			{
				if (m_Status == value)
					return;
				m_Status = value;
				StatusChanged?.Invoke(this, new StatusChangedEventArgs(this, null, value));
			}
		}

		public event StepDelegate StepCreated;

		public event StatusChangedEventHandler StepStatusChanged;

		public event StatusChangedEventHandler StatusChanged;

		public ITaskStep AddStep(string description, StepDelegate executor)
		{
			TaskStep step = new TaskStep(this, description, executor);
			step.StatusChanged += (sender, e) => StepStatusChanged?.Invoke(this, e);
			m_Steps.Add(step);
			StepCreated?.Invoke(step);
			return step;
		}

		public ITaskStep AddStep(string description)
		{
			return AddStep(description, null);
		}
	}

	/// <summary>
	/// One step of a task with the messages it gathered. A failed step fails its task unless its
	/// OnFailed says otherwise; a completed one moves on to the next step.
	/// </summary>
	internal class TaskStep : ITaskStep
	{
		private readonly List<ITaskMessage> m_Messages = new List<ITaskMessage>();
		private TaskStatus m_Status = TaskStatus.Pending;

		public TaskStep(ITask task, string description, StepDelegate executor)
		{
			Task = task;
			Description = description;
			Executor = executor;
			OnComplete = ExecutorAction.NextStep;
			OnFailed = ExecutorAction.FailTask;
		}

		public string Description { get; set; }

		public string ShortDescription { get; set; }

		public ITask Task { get; set; }

		public StepDelegate Executor { get; set; }

		public ExecutorAction OnComplete { get; set; }

		public ExecutorAction OnFailed { get; set; }

		public TaskStatus Status
		{
			get { return m_Status; }
			set
			{
				if (m_Status == value)
					return;
				m_Status = value;
				StatusChanged?.Invoke(this, new StatusChangedEventArgs(Task, this, value));
			}
		}

		public IEnumerable<ITaskMessage> Messages
		{
			get { return m_Messages; }
		}

		public IEnumerable<ITaskMessage> Errors
		{
			get { return m_Messages.FindAll(m => m.Severity == TaskSeverity.Error); }
		}

		public IEnumerable<ITaskMessage> Warnings
		{
			get { return m_Messages.FindAll(m => m.Severity == TaskSeverity.Warning); }
		}

		public IEnumerable<ITaskMessage> Information
		{
			get { return m_Messages.FindAll(m => m.Severity == TaskSeverity.Information); }
		}

		public event StatusChangedEventHandler StatusChanged;

		public void AddError(string message, string details, object tag)
		{
			Add(TaskSeverity.Error, message, details, tag);
		}

		public void AddWarning(string message, string details, object tag)
		{
			Add(TaskSeverity.Warning, message, details, tag);
		}

		public void AddInformation(string message, string details, object tag)
		{
			Add(TaskSeverity.Information, message, details, tag);
		}

		public void FailWithError(string message, string details, object tag)
		{
			AddError(message, details, tag);
			Status = TaskStatus.Failed;
		}

		public void CompleteWithWarning(string message, string details, object tag)
		{
			AddWarning(message, details, tag);
			Status = TaskStatus.Complete;
		}

		public void CompleteWithInformation(string message, string details, object tag)
		{
			AddInformation(message, details, tag);
			Status = TaskStatus.Complete;
		}

		private void Add(TaskSeverity severity, string message, string details, object tag)
		{
			m_Messages.Add(new TaskMessage { Severity = severity, Text = message, Details = details, Tag = tag });
		}
	}

	internal class TaskMessage : ITaskMessage
	{
		public TaskSeverity Severity { get; set; }

		public string Text { get; set; }

		public string Details { get; set; }

		public object Tag { get; set; }
	}

	/// <summary>
	/// The display text of each task status.
	/// </summary>
	internal static class TaskResources
	{
		public const string StatusPending = "Pending";
		public const string StatusActive = "In progress";
		public const string StatusComplete = "Complete";
		public const string StatusFailed = "Failed";
	}
}
