using System;
using System.Xml.Serialization;
using ZalriLio.Profiler.Engine.Performance;

/// <summary>
/// Stores timings for a method
/// </summary>
[Serializable]
internal class MethodTimings : IComparable
{
	/// <summary>
	/// Default empty constructor
	/// </summary>
	public MethodTimings()
	{
	}

	/// <summary>
	/// Constructor taking times
	/// </summary>
	/// <param name="minimumTicks"></param>
	/// <param name="maximumTicks"></param>
	/// <param name="totalTicks"></param>
	/// <param name="ticksInSubFunctions"></param>
	/// <param name="hitCount"></param>
	public MethodTimings(ulong minimumTicks, ulong maximumTicks, ulong totalTicks, ulong ticksInSubFunctions, int hitCount)
	{
		this.minimumTicks = minimumTicks;
		this.maximumTicks = maximumTicks;
		this.totalTicks = totalTicks;
		this.hitCount = hitCount;
		this.ticksInSubFunctions = ticksInSubFunctions;
	}
	#region IComparable Members

	/// <summary>
	/// Compares by total local time
	/// </summary>
	/// <param name="obj">Object to compare the classes</param>
	/// <returns>Comparison int</returns>
	public int CompareTo(object obj)
	{
		// Throws InvalidCastException if obj is not MethodTimings.
		return TotalLocalTime.CompareTo(((MethodTimings)obj).TotalLocalTime);
	}

	#endregion

	/// <summary>
	/// Average time spent in the method excluding sub methods
	/// </summary>
	[CLSCompliant(false)]
	public float AverageTotalTimeInMilliseconds
	{
		get
		{
			if (hitCount > 0)
			{
				// Subtracts converted sub-method time from converted total time; if the sub time
				// is larger, the ulong wraps. Integer division drops the remainder, e.g. 10 hits
				// over 105 units gives 10.
				return (TotalLocalTime - TotalTicksInSubMethods) / (uint)hitCount;
			}
			else
			{
				return 0;
			}
		}
	}

	[CLSCompliant(false)]
	public ulong AverageLocalTimeInTicks
	{
		get
		{
			if (hitCount > 0)
			{
				// Same average worked on raw ticks, e.g. (1000 - 400) / 3 = 200.
				return (totalTicks - ticksInSubFunctions) / (uint)hitCount;
			}
			else
			{
				return 0;
			}
		}
	}

	/// <summary>
	/// AverageTotalTimeInMilliseconds in milliseconds
	/// </summary>
	[CLSCompliant(false)]
	public float AverageLocalTimeInMilliseconds
	{
		get
		{
			return AverageTotalTimeInMilliseconds / 1000000.0F;
		}
	}

	/// <summary>
	/// The average total time in methods including sub methods
	/// </summary>
	[CLSCompliant(false)]
	public float AverageTotalTime
	{
		get
		{
			if (hitCount > 0)
			{
				// Integer division happens before the result becomes a float, so the fraction is
				// lost.
				return TotalLocalTime / (uint)hitCount;
			}
			else
			{
				return 0;
			}
		}
	}
	[CLSCompliant(false)]
	public ulong AverageTotalTimeInTicks
	{
		get
		{
			if (hitCount > 0)
			{
				return totalTicks / (uint)hitCount;
			}
			else
			{
				return 0;
			}
		}
	}

	/// <summary>
	/// AverageTotalTime in milliseconds
	/// </summary>
	public float AverageTotalTimeInMillisecs
	{
		get
		{
			return AverageTotalTime / 1000000.0F;
		}
	}
	/// <summary>
	///  The total time in a method plus total time in sub methods
	/// </summary>
	[CLSCompliant(false)]
	public ulong TotalLocalTime
	{
		get
		{
			return PerformanceResults.Timing(TotalTicks);
		}
	}

	/// <summary>
	/// TotalLocalTime in milliseconds
	/// </summary>
	[CLSCompliant(false)]
	public float TotalLocalTimeInMilliseconds
	{
		get
		{
			return (float)TotalLocalTime / 1000000.0F;
		}
	}
	/// <summary>
	/// Minimum time in method including sub methods
	/// </summary>
	[CLSCompliant(false)]
	public ulong MinimumTicks
	{
		get
		{
			return PerformanceResults.Timing(MinimumTimeInTicks);
		}
	}

	/// <summary>
	/// Minimum time in MinimumTicks in milliseconds
	/// </summary>
	/// <returns>MinimumTicks in milliseconds</returns>
	[CLSCompliant(false)]
	public float MinimumTime
	{
		get
		{
			return (float)MinimumTicks / 1000000.0F;
		}
	}
	/// <summary>
	/// Maximum time in method including sub methods
	/// </summary>
	[CLSCompliant(false)]
	public ulong MaximumTicks
	{
		get
		{
			return PerformanceResults.Timing(MaximumTimeInTicks);
		}
	}

	/// <summary>
	/// Maximum time in MaximumTicks in milliseconds
	/// </summary>
	[CLSCompliant(false)]
	public float MaximumTime
	{
		get
		{
			return (float)MaximumTicks / 1000000.0F;
		}
	}
	/// <summary>
	/// total time in sub methods in ticks
	/// </summary>
	[CLSCompliant(false)]
	public ulong TotalTicksInSubMethods
	{
		get
		{
			return PerformanceResults.Timing(ticksInSubFunctions);
		}
	}

	/// <summary>
	/// TotalTicksInSubMethods in milliseconds
	/// </summary>
	[CLSCompliant(false)]
	public float TotalMillisecondsInSubMethods
	{
		get
		{
			return (float)TotalTicksInSubMethods / 1000000.0F;
		}
	}
	/// <summary>
	/// Number of hits on the method
	/// </summary>
	public int HitCount
	{
		get
		{
			return hitCount;
		}
		set
		{
			hitCount = value;
		}
	}
	/// <summary>
	/// Time spent in the method excluding time spent in sub methods
	/// </summary>
	[CLSCompliant(false)]
	public ulong LocalTimeInTicks
	{
		get
		{
			// Wraps around if the converted sub-method time is greater than the converted total
			// time.
			return TotalLocalTime - TotalTicksInSubMethods;
		}
	}

	/// <summary>
	/// Time spent in the method excluding time spent in sub methods
	/// </summary>
	[CLSCompliant(false)]
	public float LocalTime
	{
		get
		{
			return (float)LocalTimeInTicks / 1000000.0f;
		}
	}
	/// <summary>
	/// Total time spent in method excluding calls to sub methods
	/// </summary>
	[CLSCompliant(false)]
	public ulong LocalTimeInTicksWithoutAsyncs
	{
		get
		{
			return totalTicks - ticksInSubFunctions;
		}
	}

	/// <summary>
	/// Minimum time in ticks spent in the method including sub methods
	/// </summary>
	[CLSCompliant(false)]
	public ulong MinimumTimeInTicks
	{
		get
		{
			return minimumTicks;
		}
	}


	/// <summary>
	/// Maximum time in ticks spent in the method including sub methods
	/// </summary>
	[CLSCompliant(false)]
	public ulong MaximumTimeInTicks
	{
		get
		{
			return maximumTicks;
		}
	}
	/// <summary>
	/// Total time in ticks spent in the method including sub methods
	/// </summary>
	[CLSCompliant(false)]
	public ulong TotalTicks
	{
		get
		{
			return totalTicks;
		}
	}

	/// <summary>
	/// Total time in ticks spent in sub methods
	/// </summary>
	[CLSCompliant(false)]
	public ulong TicksInSubMethodsWithoutAsyncs
	{
		get
		{
			return ticksInSubFunctions;
		}
	}
	/// <summary>
	/// Adds data held in one object to this object
	/// </summary>
	/// <param name="res">Method timings object to add</param>
	public void Accumulate(MethodTimings res)
	{
		HitCount += res.HitCount;
		if (res.MaximumTimeInTicks > maximumTicks)
			maximumTicks = res.MaximumTimeInTicks;
		// A zero minimum is treated as unset, so the first merged value replaces it; a true zero
		// minimum cannot be kept.
		if (res.MinimumTimeInTicks < minimumTicks || minimumTicks == 0)
			minimumTicks = res.MinimumTimeInTicks;
		// Sums are unchecked, so very large totals wrap around instead of throwing.
		ticksInSubFunctions += res.TicksInSubMethodsWithoutAsyncs;
		totalTicks += res.TotalTicks;
	}

	/// <summary>
	/// minimum time taken in method including sub methods in ticks
	/// </summary>
	private ulong minimumTicks = 0;
	/// <summary>
	/// maximum time taken in method including sub methods in ticks
	/// </summary>
	private ulong maximumTicks = 0;
	/// <summary>
	/// total time taken in method including sub methods in ticks
	/// </summary>
	private ulong totalTicks = 0;
	/// <summary>
	/// total time taken in the sub methods  in ticks
	/// </summary>
	private ulong ticksInSubFunctions = 0;
	/// <summary>
	/// number of calls to this method
	/// </summary>
	private int hitCount = 0;

}
