/*
 * Runs a list of task runners one after another as if they were a single runner. Its tasks are
 * either every runner's tasks in order, or, when singleProgress is set, one combined TaskProgress
 * item. Run sets m_CurrentRunner and raises ChangedInstallRunner before each runner, ORs the
 * runners' results together, and stops at the next runner once Cancel has set the flag. The
 * combined item reads m_CurrentRunner to choose which subtask supplies its title, status and
 * message.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Engine.Progress
{
	/// <summary>
	/// Combines a group of ITaskRunner instances together into one sequential task runner.
	/// Useful for LI to VSX upgrade.
	/// </summary>
	public class TaskAggregator : ITaskRunner
	{
		List<ITaskRunner> m_IInstallRunners;
		bool m_SingleProgress;

		/// <summary>
		/// Creates a multi-installation progress tracker
		/// </summary>
		/// <param name="items">The items to install</param>
		public TaskAggregator(IEnumerable<ITaskRunner> items)
			: this(false, items) { }

		/// <summary>
		/// Creates a multi-installation progress tracker
		/// </summary>
		/// <param name="items">The items to install</param>
		/// <param name="singleProgress">if true, report progress as a single bar for all subinstallations</param>
		public TaskAggregator(bool singleProgress, IEnumerable<ITaskRunner> items)
		{
			if (items == null)
				throw new ArgumentNullException("items");
			// The sequence is copied into a new list, which fixes the order in which Run and
			// GetTasks visit the runners.
			m_IInstallRunners = new List<ITaskRunner>(items);
			m_SingleProgress = singleProgress;
		}

		public event EventHandler ChangedInstallRunner;

		protected void OnChangedInstallRunner()
		{
			// The handler is copied to a local first, so a handler that unsubscribes after the
			// null check cannot cause a null call.
			EventHandler temp = ChangedInstallRunner;
			if (temp != null)
			{
				temp(this, EventArgs.Empty);
			}
		}

		public event EventHandler<InstallFinishedEventArgs> InstallFinished;

		protected virtual void OnInstallFinished(InstallFinishedEventArgs e)
		{
			EventHandler<InstallFinishedEventArgs> temp = InstallFinished;
			if (temp != null)
			{
				temp(this, e);
			}
		}

		private class TaskProgress : ITaskProgress
		{
			private readonly TaskAggregator Aggregator;
			private readonly List<ITaskProgress> AllItems;
			private readonly Dictionary<ITaskProgress, int> ItemIndexes;
			private readonly float TotalWeight;

			private readonly Dictionary<ITaskRunner, List<ITaskProgress>> TaskMap;
			/// <summary>
			/// This stays at the last task chosen when no runner is current or every task of the
			/// current runner is complete, so the title and message do not go blank between
			/// runners.
			/// </summary>
			private volatile ITaskProgress CurrentTask;

			public TaskProgress(TaskAggregator aggregator)
			{
				if (aggregator == null)
					throw new ArgumentNullException("aggregator");
				Aggregator = aggregator;

				TaskMap = new Dictionary<ITaskRunner, List<ITaskProgress>>();
				AllItems = new List<ITaskProgress>();
				foreach (ITaskRunner runner in aggregator.m_IInstallRunners)
				{
					var items = new List<ITaskProgress>(runner.GetTasks());
					TaskMap[runner] = items;
					AllItems.AddRange(items);
				}

				//
				// Assign a sequence of numbers to the tasks in the aggregator
				// with sequence 1 counting to N for N elements 
				//
				int index = 1;
				ItemIndexes = new Dictionary<ITaskProgress, int>(AllItems.Count);
				foreach (ITaskProgress task in AllItems)
				{
					// Every subtask update recomputes the current task and then raises this item's
					// own Updated.
					task.Updated += task_Updated;

					TotalWeight += task.Weight;
					ItemIndexes[task] = index;
					++index;
				}

				// The current task is set once here so that Title, Status and Message have a value
				// before any subtask reports.
				RecalculateCurrentTask();
			}

			void task_Updated(object sender, EventArgs e)
			{
				RecalculateCurrentTask();
				OnTasksOrProgressChanged();
			}

			void RecalculateCurrentTask()
			{
				var task = CurrentTask;
				//
				// Work out which task we're currently on
				//
				ITaskRunner runner = Aggregator.m_CurrentRunner;
				if (runner != null)
				{
					List<ITaskProgress> items = TaskMap[runner];

					// of the many tasks in this runner, assume the first unfinished task
					// is the one currently in progress
					foreach (ITaskProgress candidateTask in items)
					{
						if (candidateTask.PercentProgress >= 1.0)
							continue;
						task = candidateTask;
						break;
					}
				}
				CurrentTask = task;
			}

			public string Title
			{
				get
				{
					ITaskProgress task = CurrentTask;

					return (task != null) ? (task.Title) : (string.Empty);
				}
			}

			public event EventHandler Updated;

			protected void OnTasksOrProgressChanged()
			{
				EventHandler temp = Updated;
				if (temp != null)
				{
					temp(this, EventArgs.Empty);
				}
			}

			public TaskStatus Status
			{
				get
				{
					ITaskProgress task = CurrentTask;

					return (task != null) ? (task.Status) : (TaskStatus.Queued);
				}
			}

			public float PercentProgress
			{
				get
				{
					// With no tasks, or only zero-weight tasks, this returns 0 instead of dividing
					// by zero.
					if (TotalWeight == 0.0)
						return 0.0f;
					float sum = 0.0f;
					foreach (ITaskProgress task in AllItems)
					{
						float taskProgress;
						// Queued counts as 0 and Succeeded as 1, whatever percentage they report.
						// Any other status is clamped to the range 0 to 1. For example, with
						// weights 1 and 3, the first succeeded and the second at 0.5, the result
						// is (1 + 1.5) / 4 = 0.625.
						switch (task.Status)
						{
							case TaskStatus.Queued:
								taskProgress = 0.0f;
								break;
							case TaskStatus.Succeeded:
								taskProgress = 1.0f;
								break;
							default:
								taskProgress = Math.Max(0.0f, Math.Min(1.0F, task.PercentProgress));
								break;
						}
						sum += taskProgress * task.Weight;
					}
					return sum / TotalWeight;
				}
			}

			public float Weight
			{
				// The weight is the sum of the subtask weights, so the combined item counts as
				// much as its parts when it is weighed elsewhere.
				get { return TotalWeight; }
			}

			public string Message
			{
				get
				{
					ITaskProgress task = CurrentTask;

					return (task != null) ? (task.Message) : (string.Empty);
				}
			}
		}

		public ICollection<ITaskProgress> GetTasks()
		{
			// Each call builds a new TaskProgress, which subscribes to every subtask again.
			if (m_SingleProgress)
				return new ITaskProgress[]{new TaskProgress(this)};

			var items = new List<ITaskProgress>();
			foreach (ITaskRunner installer in m_IInstallRunners)
			{
				items.AddRange(installer.GetTasks());
			}
			return items;
		}

		volatile bool m_Cancelled;
		volatile ITaskRunner m_CurrentRunner;

		public RunResults Run()
		{
			var results = RunResults.None;
			try
			{
				foreach (ITaskRunner runner in m_IInstallRunners)
				{
					// Cancellation is only checked between runners. A runner that is already
					// running learns of it through its own Cancel.
					if (m_Cancelled)
					{
						results |= RunResults.Cancelled;
						break;
					}

					m_CurrentRunner = runner;
					OnChangedInstallRunner();
					try
					{
						results |= runner.Run();
					}
					catch
					{
						// Failed is added before the rethrow so that the InstallFinished raised in
						// the finally block sees it, while the exception still propagates.
						results |= RunResults.Failed;
						throw;
					}
				}
			}
			finally
			{
				var e = new InstallFinishedEventArgs(results);
				OnInstallFinished(e);
				// Handlers can add flags through e.Results, and these are merged into the returned
				// value.
				results |= e.Results;
			}
			return results;
		}

		public void Cancel()
		{
			m_Cancelled = true;
			foreach (ITaskRunner installer in m_IInstallRunners)
			{
				// Cancel is forwarded to every runner, including runners that have already
				// finished or have not started.
				installer.Cancel();
			}
		}
	}
}
