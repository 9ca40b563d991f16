/*
 * Measures elapsed milliseconds across any number of start and stop phases. elapsedTime holds the
 * total of finished phases and startTime marks when the current phase began; Elapsed adds the
 * running phase on the fly. Start and Stop do nothing when the timer is already in the requested
 * state.
 */
namespace GraphLayout
{
	internal class PausableTimer
	{
		private long startTime;

		private long elapsedTime;

		private bool stopped;

		/// <summary>
		/// True while the timer runs, opposite to IsStopped.
		/// </summary>
		public virtual bool IsRunning()
		{
			return !this.stopped;
		}

		public virtual bool IsStopped()
		{
			return this.stopped;
		}

		public virtual long Elapsed()
		{
			if (this.stopped)
			{
				return this.elapsedTime;
			}
			return this.elapsedTime + this.CurrentTime() - this.startTime;
		}

		public PausableTimer() : this(true)
		{
		}

		public PausableTimer(bool start)
		{
			// Begins stopped so that Start's guard lets it record the first startTime.
			this.stopped = true;
			if (start)
			{
				this.Start();
			}
		}

		public virtual void Start()
		{
			if (this.stopped)
			{
				this.startTime = this.CurrentTime();
				this.stopped = false;
			}
		}

		public virtual void Stop()
		{
			if (!this.stopped)
			{
				this.elapsedTime += this.CurrentTime() - this.startTime;
				this.stopped = true;
			}
		}

		public virtual void Toggle()
		{
			if (this.stopped)
			{
				this.Start();
				return;
			}
			this.Stop();
		}

		/// <summary>
		/// Zeroes the total but keeps the running state; if the timer is running, measuring
		/// restarts from now.
		/// </summary>
		public void Reset()
		{
			this.elapsedTime = 0L;
			this.startTime = this.CurrentTime();
		}

		public sealed override string ToString()
		{
			// Splits into minutes, seconds and leftover milliseconds; 125250 ms prints as "2
			// Minutes 5 Seconds 250 Millisec.".
			long milliseconds = this.Elapsed();
			long minutes = milliseconds / 60000L;
			milliseconds -= 60000L * minutes;
			long seconds = milliseconds / 1000L;
			milliseconds -= 1000L * seconds;
			string description = string.Empty;
			description += minutes;
			description += " Minutes ";
			description += seconds;
			description += " Seconds ";
			return description + milliseconds + " Millisec.";
		}

		private long CurrentTime()
		{
			return UtilityHelpers.GetUnixTimeMilliseconds();
		}
	}
}
