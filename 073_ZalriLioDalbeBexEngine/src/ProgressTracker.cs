using System;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// ProgressTracker digests big tasks for more manageable jobs,
	/// registers finished ones and publishes percent of work done on subscriber.
	/// Subscriber shall be of type ICancellable.
	/// </summary>
	public sealed class ProgressTracker
	{
		/// <summary>
		/// Standard constructor
		/// </summary>
		public ProgressTracker()
		{}

		/// <summary>
		/// Constructor which takes a subscriber and an upper limit
		/// </summary>
		public ProgressTracker(ICancellable subscriber, long upperLimit)
		{
			m_Subscriber = subscriber;
			// The lower limit is still 0 here, so an upper limit of 0 throws.
			UpperLimit = upperLimit;
		}

		private void RecalcStepCount(){
			if (UpperLimit != LowerLimit){
				m_RangeOfSpan = UpperLimit - LowerLimit;
			}
			else{
				// Equal limits would make CurrentPercentage divide by zero. Because each setter
				// recalculates at once, changing one limit to equal the other throws, even if the
				// other limit was about to change.
				throw new ArgumentException("Upper and Lower values are the same");
			}
			// for every percentage we do [m_CurrentStepCount] steps
			m_CurrentStepCount = m_RangeOfSpan / 100;
		}

		/// <summary>
		/// Lower limit of ProcessTracker.
		/// </summary>
		public long LowerLimit
		{
			get{ return m_LowerLimit; }
			set{
				m_LowerLimit = value;
				RecalcStepCount();
			}
		}

		/// <summary>
		/// Upper limit of ProcessTracker.
		/// </summary>
		public long UpperLimit
		{
			get { return m_UpperLimit; }
			set{
				m_UpperLimit = value;
				RecalcStepCount();
			}
		}

		/// <summary>
		/// Sets and returns number of completed steps
		/// Rises percentage change events when certain thresholds are passed
		/// </summary>
		public long CurrentValue
		{
			get { return m_CurrentValue; }
			set { 
				m_CurrentValue = value;
				// The mark moves to just below the lower limit, so a directly assigned value is
				// measured against the start of the range rather than the last notified value.
				m_PreviousMark = LowerLimit - 1;	// reset it in favour of new value
				RecalcPercent(); 
			}
		}

		/// <summary>
		/// Get percentage of completion
		/// </summary>
		public int CurrentPercentage
		{
			// The code multiplies before dividing to keep integer precision. For example, lower 0,
			// range 200 and value 50 give 25.
			get { return (int)(100 * (m_CurrentValue - LowerLimit) / m_RangeOfSpan); }
		}

		/// <summary>
		/// Returns true if a milestone has passed from last time the property was polled.
		/// Resets to false after evaluation as a read-only property
		/// </summary>
		public bool HasPercentageChanged
		{
			get
			{
				bool hadPercentageChanged = m_HasPercentageChanged;
				// Reading the flag clears it, so only one reader sees each change.
				m_HasPercentageChanged = false;
				return hadPercentageChanged;
			}
		}

		/// <summary>
		/// Set and read messages to subscriber about a current progress in operation
		/// </summary>
		public string Message
		{
			get{ return m_Message; }
			set{
				m_Message = value;
				// Add a status message
				if ((m_Subscriber != null)
					&& (m_Subscriber.Status != null)){
					m_Subscriber.Status.BeginInvoke(m_Subscriber, new StatusEventArgs(m_Message), new AsyncCallback(Utils.EndStatusEventHandlerInvoke), m_Subscriber.Status);
				}
			}
		}

		private bool RecalcPercent(){
			bool percentCalculated = false;
			// A notification fires only when the value has moved more than one step away from the
			// last mark. For example, a range of 1000 gives a step of 10, so the value must move
			// 11 units. Ranges under 100 give a step of 0, so every change notifies.
			if (System.Math.Abs(CurrentValue - m_PreviousMark) > m_CurrentStepCount){
				m_PreviousMark = m_CurrentValue;
				percentCalculated = m_HasPercentageChanged = true;
				if ((m_Subscriber != null)
					&& (m_Subscriber.Status != null)){
					// This call is synchronous on the caller's thread, unlike Message, which uses
					// BeginInvoke.
					m_Subscriber.Status(m_Subscriber, new StatusEventArgs(CurrentPercentage));
				}
			}
			return percentCalculated;
		}

		/// <summary>
		/// Register all done increments (performed task unit)
		/// </summary>
		public bool Increment(){
			m_CurrentValue++;
			return RecalcPercent();
		}

		/// <summary>
		/// Register all done increments (performed task unit)
		/// </summary>
		public bool Increment(int value){
			m_CurrentValue += value;
			return RecalcPercent();
		}

		private long m_UpperLimit = 100L;
		private long m_CurrentValue;
		private long m_LowerLimit;
		private long m_CurrentStepCount = 1;

		private bool m_HasPercentageChanged;
		private long m_PreviousMark = -1;
		private long m_RangeOfSpan = 100;
		private String m_Message = string.Empty;
		private readonly ICancellable m_Subscriber = null;
	}
}
