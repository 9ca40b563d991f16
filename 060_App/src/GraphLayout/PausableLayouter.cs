/*
 * Extends the iterative layouter so a run can idle, be throttled and be stopped from another
 * thread. stateLock guards canceled, stopRequested, running and finished, and waitLock guards
 * waiting. When the termination criterion matches and the editor has no pending work, IsTerminated
 * blocks until NotifyWaiters or RequestStop, then resumes step timing. After each step the
 * accumulated work and sleep times drive a short sleep, and StopAndWait blocks until Apply's
 * finally block reports the run finished.
 */
using System;
using System.Threading;

namespace GraphLayout;

internal class PausableLayouter : IterativeLayouter
{
	private const double DefaultCoolingFactor = 0.9;

	private const int SleepInterval = 50;

	private bool canceled;

	private long workTime;

	private long sleepTime;

	private long stepStartTime;

	private bool waiting;

	private bool paused;

	private readonly object waitLock;

	private long lastCheckTime;

	private IGraphEditor executionPolicy;

	private bool finished;

	private bool running;

	private bool stopRequested;

	private readonly object stateLock;

	private double coolingFactor = 0.9;

	public PausableLayouter()
		: this(true)
	{
	}

	public PausableLayouter(bool normalizeInput)
		: base(normalizeInput)
	{
		waitLock = new object();
		executionPolicy = new DirectGraphAdapter();
		stateLock = new object();
		ThresholdPolicy policy = new ThresholdPolicy();
		TerminationCriterion = policy;
	}

	public override void ApplyLayout(App.Maps.LayoutGraph graph)
	{
		object heldLock = stateLock;
		Monitor.Enter(heldLock);
		try
		{
			// stopRequested is only ever set to true in this class, so after RequestStop every
			// later ApplyLayout call returns at once.
			if (stopRequested)
			{
				return;
			}
		}
		finally
		{
			Monitor.Exit(heldLock);
		}
		SetCanceled(false);
		workTime = 0L;
		sleepTime = 0L;
		base.ApplyLayout(graph);
	}

	public override void Apply(App.Maps.LayoutGraph graph)
	{
		object heldLock = stateLock;
		Monitor.Enter(heldLock);
		try
		{
			if (stopRequested)
			{
				// Even a skipped run marks itself finished and pulses, so StopAndWait callers
				// wake.
				running = false;
				finished = true;
				Monitor.PulseAll(stateLock);
				return;
			}
			running = true;
			finished = false;
		}
		finally
		{
			Monitor.Exit(heldLock);
		}
		try
		{
			base.Apply(graph);
		}
		finally
		{
			// Runs in finally, so waiters wake even if base.Apply throws.
			object finishingLock = stateLock;
			Monitor.Enter(finishingLock);
			try
			{
				running = false;
				finished = true;
				Monitor.PulseAll(stateLock);
			}
			finally
			{
				Monitor.Exit(finishingLock);
			}
		}
	}

	private void ThrottleStep()
	{
		// Sleeps 50 ms only when work·(1−cooling) exceeds the time already slept.
		if (!((double)workTime * (1.0 - coolingFactor) > (double)sleepTime))
		{
			return;
		}
		// Example: with a cooling factor of 0.9, 1000 ms of work and 60 ms already slept, 100 >
		// 60, so it sleeps. Sleep therefore tracks about 10% of work time.
		long start = UtilityHelpers.GetUnixTimeMilliseconds();
		try
		{
			UtilityHelpers.SleepMilliseconds(50L);
		}
		catch (Exception)
		{
			zaldaNia.yFiles.Algorithms.AlgorithmAbortedException.ThrowIfAborted();
		}
		finally
		{
			// Adds the measured elapsed time rather than the nominal 50 ms.
			sleepTime += UtilityHelpers.GetUnixTimeMilliseconds() - start;
		}
	}

	protected override bool IsTerminated()
	{
		if (IsCanceled)
		{
			return true;
		}
		// The criterion is consulted only when the editor is neither dirty nor attached. Otherwise
		// the loop keeps stepping.
		if (!executionPolicy.IsDirty() && !executionPolicy.IsAttached())
		{
			if (TerminationCriterion.Matches(Context))
			{
				object heldLock = waitLock;
				Monitor.Enter(heldLock);
				try
				{
					// A cancel that lands before this line skips the wait. IsCanceled takes
					// stateLock while waitLock is held, and RequestStop releases stateLock before
					// it touches waitLock, so the locks are never taken in the opposite order.
					waiting = !IsCanceled;
					while (waiting)
					{
						try
						{
							Monitor.Wait(waitLock);
						}
						catch (Exception)
						{
							zaldaNia.yFiles.Algorithms.AlgorithmAbortedException.ThrowIfAborted();
						}
					}
				}
				finally
				{
					Monitor.Exit(heldLock);
				}
				if (IsCanceled)
				{
					return true;
				}
				// Restarting the timer after the wait keeps idle time out of workTime, which would
				// otherwise distort throttling.
				StartStepTiming();
			}
			return false;
		}
		return false;
	}

	protected override void UpdateStep(int step)
	{
		base.UpdateStep(step);
		// A dirty editor is attached and the initial hooks rerun, so state such as a group tree is
		// rebuilt before it is detached again.
		if (executionPolicy.IsDirty())
		{
			executionPolicy.Attach(context);
			RunInitialHooks();
		}
		if (executionPolicy.IsAttached())
		{
			executionPolicy.Detach(context);
		}
	}

	public virtual void NotifyWaiters()
	{
		object heldLock = waitLock;
		Monitor.Enter(heldLock);
		try
		{
			if (waiting)
			{
				waiting = false;
				Monitor.PulseAll(waitLock);
			}
		}
		finally
		{
			Monitor.Exit(heldLock);
		}
		// Updated on every call, whether or not anyone was waiting.
		lastCheckTime = UtilityHelpers.GetUnixTimeMilliseconds();
	}

	protected override void OnStepCompleted()
	{
		EndStepTiming();
		base.OnStepCompleted();
		ThrottleStep();
	}

	private void EndStepTiming()
	{
		workTime += UtilityHelpers.GetUnixTimeMilliseconds() - stepStartTime;
		paused = false;
	}

	private void StartStepTiming()
	{
		stepStartTime = UtilityHelpers.GetUnixTimeMilliseconds();
		paused = true;
	}

	public virtual IGraphEditor ExecutionPolicy
	{
		get
		{
			return executionPolicy;
		}
		set
		{
			executionPolicy = value;
		}
	}

	public virtual void RegisterListener(IRunnable listener)
	{
		executionPolicy.Execute(listener);
	}

	public virtual bool IsPaused
	{
		get
		{
			return paused;
		}
	}

	public virtual void RequestStop()
	{
		object heldLock = stateLock;
		Monitor.Enter(heldLock);
		try
		{
			stopRequested = true;
			canceled = true;
		}
		finally
		{
			Monitor.Exit(heldLock);
		}
		// Wakes a blocked IsTerminated so it sees the cancel and returns true.
		if (IsWaiting)
		{
			NotifyWaiters();
		}
	}

	public virtual void StopAndWait()
	{
		RequestStop();
		object heldLock = stateLock;
		Monitor.Enter(heldLock);
		try
		{
			// Returns immediately if no run is active.
			while (running && !finished)
			{
				try
				{
					Monitor.Wait(stateLock);
				}
				catch (Exception)
				{
				}
			}
		}
		finally
		{
			Monitor.Exit(heldLock);
		}
	}

	public virtual double CoolingFactor
	{
		get
		{
			return coolingFactor;
		}
		set
		{
			coolingFactor = value;
		}
	}

	internal virtual void SetCanceled(bool value)
	{
		object heldLock = stateLock;
		Monitor.Enter(heldLock);
		try
		{
			canceled = value;
		}
		finally
		{
			Monitor.Exit(heldLock);
		}
	}

	public virtual bool IsCanceled
	{
		get
		{
			object heldLock = stateLock;
			Monitor.Enter(heldLock);
			bool result;
			try
			{
				result = canceled;
			}
			finally
			{
				Monitor.Exit(heldLock);
			}
			return result;
		}
	}

	public virtual bool IsWaiting
	{
		get
		{
			object heldLock = waitLock;
			Monitor.Enter(heldLock);
			bool result;
			try
			{
				result = waiting;
			}
			finally
			{
				Monitor.Exit(heldLock);
			}
			return result;
		}
	}

	public virtual long LastCheckTime
	{
		get
		{
			return lastCheckTime;
		}
	}

	internal virtual long GetElapsedSinceCheck()
	{
		return UtilityHelpers.GetUnixTimeMilliseconds() - lastCheckTime;
	}

	public virtual IVertex GetForceNode(object item)
	{
		EnergyModel model = EnergyModel;
		// Null while no EnergyModel exists; otherwise the lookup is delegated to the execution
		// policy.
		if (model == null)
		{
			return null;
		}
		return ExecutionPolicy.GetEndHandle(model, item);
	}

	public virtual App.Geometry.Point2 GetNodeCenter(GraphAlgorithms.Vertex node)
	{
		IVertex vertex = GetForceNode(node);
		if (vertex == null)
		{
			// Without a force vertex, the graph's own center is used, and any exception, including
			// a failed cast to LayoutGraph, yields null.
			try
			{
				return ((App.Maps.LayoutGraph)node.Graph).GetCenter(node);
			}
			catch (Exception)
			{
				return null;
			}
		}
		IVector position = vertex.GetVector();
		return new App.Geometry.Point2(position.GetX(), position.GetY());
	}
}
