/*
 * Tracks running tasks per thread and raises busy, idle, new-task and finished-task events. Every
 * change goes through one below-normal-priority background thread, which drains a queue of posted
 * delegates. AddTask and each task's TaskFinished event post actions that update the per-thread
 * task lists under _tasksLock and then post the matching event, so events and progress counters
 * are changed only on that thread. Post runs a delegate at once when already on the controller
 * thread, which keeps nested posts in call order within one action. Busy, ActiveTasks and Progress
 * can be read from any thread.
 */
#region Using directives

using System;
using System.Threading;
using C5;
using log4net;
using ZalriLio.Profiler.Logging;
using ZalriLio.Profiler.Tasks;
using SCG = System.Collections.Generic;

#endregion

internal sealed class TaskController : ITaskController
{
	#region Private data

	/// <summary>
	/// Single instance created on first use of the type; its constructor starts the dispatch
	/// thread, so the thread is running before any task can be added.
	/// </summary>
	static readonly TaskController InstanceP = new TaskController();
	private static readonly ILog Log = LogService.GetLogger("ZalriLio.Memory.Engine.Tasks.TaskController");
	/// <summary>
	/// FIFO of delegates with their arguments, filled by Post and drained by Run; guarded by
	/// _queueLock, which is also the monitor Run waits on.
	/// </summary>
	readonly LinkedList<KeyValuePair<Delegate, object[]>> _delegateQueue = new LinkedList<KeyValuePair<Delegate, object[]>>();
	/// <summary>
	/// Per-thread lists of unfinished tasks, guarded by _tasksLock. An entry is created just before
	/// its first task is added and removed when its last task leaves, so the shown code never
	/// leaves an empty list in the map.
	/// </summary>
	readonly HashDictionary<Thread, LinkedList<ITask>> _threadTasks = new HashDictionary<Thread, LinkedList<ITask>>();
	/// <summary>
	/// Progress counters covering the tasks finished and added since the controller last became
	/// busy; written only inside posted actions, that is, on the controller thread.
	/// </summary>
	float _finishedTaskCount;
	float _taskCount;
	readonly Thread _thread;
	readonly object _queueLock = new object();
	readonly object _tasksLock = new object();
	public event EventHandler BecameBusy;
	public event EventHandler TasksComplete;
	public event EventHandler<TaskEventArgs> TaskFinished;
	public event EventHandler<TaskEventArgs> NewTask;

	#endregion

	#region Instantiation and finalization

	private TaskController()
	{
		_thread = new Thread(Run);
		_thread.Priority = ThreadPriority.BelowNormal;
		_thread.Name = "Task controller thread";
		// The background flag lets the process exit while Run is still blocked waiting for work.
		_thread.IsBackground = true;
		_thread.Start();
	}

	#endregion

	#region ITaskController implementation

	/// <summary>
	/// True as soon as any thread's list yields a first task; the nested loop only tests for one
	/// element. Locking is re-entrant, so actions that already hold _tasksLock can call this.
	/// </summary>
	public bool Busy
	{
		get
		{
			lock (_tasksLock)
			{
				foreach (KeyValuePair<Thread, LinkedList<ITask>> keyValuePair in _threadTasks)
					foreach (ITask task in keyValuePair.Value)
					{
						return true;
					}
			}

			return false;
		}
	}

	/// <summary>
	/// Copies every tracked task into a new list under the lock, so callers enumerate a snapshot
	/// while tasks keep being added or removed.
	/// </summary>
	public SCG.IEnumerable<ITask> ActiveTasks
	{
		get
		{
			LinkedList<ITask> tasks = new LinkedList<ITask>();

			lock (_tasksLock)
			{
				foreach (KeyValuePair<Thread, LinkedList<ITask>> keyValuePair in _threadTasks)
					foreach (ITask task in keyValuePair.Value)
						tasks.Add(task);
			}

			return tasks;
		}
	}

	/// <summary>
	/// Returns a copy of one thread's tasks; an unknown thread yields an empty list, never null.
	/// </summary>
	public SCG.IEnumerable<ITask> TasksRunningOnThread(Thread thread)
	{
		LinkedList<ITask> tasks;
		lock (_tasksLock)
		{
			if (_threadTasks.Find(thread, out tasks))
			{
				var queue = new LinkedList<ITask>();
				queue.AddAll(tasks);
				return queue;
			}

			return new LinkedList<ITask>();
		}
	}

	public bool ThreadBusy(Thread thread)
	{
		LinkedList<ITask> tasks;
		lock (_tasksLock)
			return _threadTasks.Find(thread, out tasks) && (!tasks.IsEmpty);
	}

	/// <summary>
	/// Registration runs on the controller thread. Tasks that are already finished, or already in
	/// their thread's list, are ignored. BecameBusy is raised only when this add turns the
	/// controller from idle to busy, and it runs before NewTask. Both posts run inline on the
	/// controller thread, so the counters are reset before _taskCount counts this task.
	/// </summary>
	public void AddTask(ITask newTask)
	{
		PostAction(new TaskAction(delegate()
			{
				bool wasBusy = false;
				bool added = false;

				lock (_tasksLock)
				{
					wasBusy = Busy;
					if (!newTask.Finished)
					{
						LinkedList<ITask> tasks;
						if (!_threadTasks.Find(newTask.Thread, out tasks))
							tasks = _threadTasks[newTask.Thread] = new LinkedList<ITask>();

						if (!tasks.Contains(newTask))
						{
							tasks.Add(newTask);
							// This subscription is what later lets OnTaskFinished remove the task;
							// the handler is detached again on removal.
							newTask.TaskFinished += OnTaskFinished;
							added = true;
						}
					}
				}

				if ((!wasBusy) && (added))
					OnBecameBusy(EventArgs.Empty);

				if (added)
					OnNewTask(new TaskEventArgs(newTask));
			}));
	}

	#endregion

	#region Instance access

	public static TaskController GetInstance()
	{
		return InstanceP;
	}

	#endregion

	#region Thread run loop

	/// <summary>
	/// Waits on _queueLock until something is queued, takes one delegate and invokes it outside the
	/// lock, so the delegate can itself call Post without blocking. Any exception except the three
	/// rethrown kinds is logged, and the loop moves on to the next delegate.
	/// </summary>
	private void Run()
	{
		while (true)
		{
			KeyValuePair<Delegate, object[]> methodToInvoke;

			lock (_queueLock)
			{
				while (_delegateQueue.IsEmpty) Monitor.Wait(_queueLock);
				methodToInvoke = _delegateQueue.Dequeue();
			}

			try
			{
				methodToInvoke.Key.DynamicInvoke(methodToInvoke.Value);
			}
			catch (OutOfMemoryException)
			{
				throw;
			}
			catch (StackOverflowException)
			{
				throw;
			}
			catch (ExecutionEngineException)
			{
				throw;
			}
			catch (Exception exception)
			{
				// I don't like this, but have to catch what we can't foretell
				Log.Info("Caught exception while dispatching task event", exception);
			}
		}
	}

	#endregion

	#region Events dispatching mechanism

	internal delegate void TaskAction();

	/// <summary>
	/// On the controller thread the delegate runs immediately, which keeps nested posts in order.
	/// From any other thread it is queued, and the waiting Run loop is woken.
	/// </summary>
	internal void Post(Delegate method, params object[] args)
	{
		if (Thread.CurrentThread.Equals(_thread))
		{
			// Invoked by TaskController thread
			method.DynamicInvoke(args);
			return;
		}

		// Invoked by task worker thread
		lock (_queueLock)
		{
			_delegateQueue.Enqueue(new KeyValuePair<Delegate, object[]>(method, args));
			Monitor.PulseAll(_queueLock);
		}
	}

	internal void PostAction(TaskAction method)
	{
		Post(method, new object[] {});
	}

	#endregion

	#region Event handlers

	private void OnBecameBusy(EventArgs e)
	{
		PostAction(new TaskAction(delegate()
			{
				Log.InfoFormat("Beginning processing tasks");
				_taskCount = 0;
				_finishedTaskCount = 0;
				var handler = BecameBusy;
				if (handler != null)
					handler(this, e);
			}));
	}

	private void OnBecameIdle(EventArgs e)
	{
		PostAction(new TaskAction(delegate()
			{
				Log.InfoFormat("All tasks have finished");
				var handler = TasksComplete;
				if (handler != null)
					handler(this, e);
			}));
	}

	private void OnNewTask(TaskEventArgs e)
	{
		PostAction(new TaskAction(delegate()
			{
				_taskCount++;
				var handler = NewTask;
				if (handler != null)
					handler(this, e);
			}));
	}

	private void OnITaskFinished(TaskEventArgs e)
	{
		PostAction(new TaskAction(delegate()
			{
				_finishedTaskCount++;
				var handler = TaskFinished;
				if (handler != null)
					handler(this, e);
			}));
	}

	/// <summary>
	/// May be raised on a task's worker thread, so the removal is posted to the controller thread.
	/// Busy is sampled before and after removal, so TasksComplete fires only for the removal that
	/// empties the last list, and only after TaskFinished for that task. Senders that are not ITask
	/// are ignored.
	/// </summary>
	private void OnTaskFinished(object sender, EventArgs e)
	{
		ITask finishedTask = sender as ITask;
		if (null != finishedTask)
		{
			// This removes the task from the thread storage
			PostAction(new TaskAction(delegate()
				{
					bool wasBusy;
					bool isBusy;
					bool removed = false;
					lock (_tasksLock)
					{
						wasBusy = Busy;
						finishedTask.TaskFinished -= OnTaskFinished;
						LinkedList<ITask> tasks;
						if (_threadTasks.Find(finishedTask.Thread, out tasks))
						{
							removed = tasks.Remove(finishedTask);
							if (tasks.IsEmpty)
								_threadTasks.Remove(finishedTask.Thread);
						}
						isBusy = Busy;
					}

					if (removed)
						OnITaskFinished(new TaskEventArgs(finishedTask));
					if (wasBusy && !isBusy)
						OnBecameIdle(EventArgs.Empty);
				}));
		}
	}

	#endregion

	#region Progress properties

	/// <summary>
	/// Each finished task counts as 1, and each active task adds its own Progress, with negative
	/// values skipped. The sum is divided by the number of tasks counted since the controller
	/// became busy. Example: 4 added, 2 finished, one active at 0.5 and one at -1 gives (2 + 0.5) /
	/// 4 = 0.625. With no tasks counted it returns 0.
	/// </summary>
	public float Progress
	{
		get
		{
			float result = _finishedTaskCount;
			foreach (ITask task in ActiveTasks)
			{
				float percent = task.Progress;
				if (percent >= 0)
					result += percent;
			}
			return _taskCount > 0 ? result / _taskCount : 0f;
		}
	}

	#endregion
}
