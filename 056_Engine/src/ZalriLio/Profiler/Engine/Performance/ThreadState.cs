namespace ZalriLio.Profiler.Engine.Performance
{
	/// <summary>
	/// Records information about which function was being profiled
	/// when a thread was suspended, so it can be resumed at the correct point
	/// </summary>
	public sealed class ThreadState
	{
		/// <summary>
		/// The function that the thread wa sin
		/// </summary>
		public int FunctionID;

		/// <summary>
		/// The sequence point within the function when the thread was suspended
		/// </summary>
		public int SequencePoint;

		/// <summary>
		/// The time the thread was paused at.
		/// </summary>
		public long Time;

		/// <summary>
		/// Initialize state with function ID and sequence point
		/// </summary>
		/// <param name="functionID"></param>
		/// <param name="sequencePoint"></param>
		/// <param name="time">time the thread was paused</param>
		public ThreadState(int functionID,int sequencePoint,long time)
		{
			FunctionID = functionID;
			SequencePoint = sequencePoint;
			Time = time;
		}
	}

}
