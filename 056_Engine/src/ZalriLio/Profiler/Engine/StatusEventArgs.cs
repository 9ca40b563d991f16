using System;

namespace ZalriLio.Profiler.Engine
{
	/// <summary>
	/// Provides data for the <see cref="Application.ProfilingStatusChanged"/> event.
	/// </summary>
	[Serializable()]
	public sealed class StatusEventArgs : EventArgs
	{
		/// <summary>
		/// Both fields are set only in the constructor, so the event data cannot change once built.
		/// </summary>
		private string _message;
		private ProfilingState _state;

		/// <summary>
		/// Initializes a new instance of the <see cref="StatusEventArgs"/> class.
		/// </summary>
		/// <param name="message">Status message.</param>
		/// <param name="state">The profiling state.</param>
		public StatusEventArgs(ProfilingState state, string message)
		{
			_message = message;
			_state = state;
		}

		/// <summary>
		/// Gets the profiling state.
		/// </summary>
		/// <value>The profile state.</value>
		public ProfilingState State
		{
			get { return _state;}
		}

		/// <summary>
		/// Gets the status message.
		/// </summary>
		/// <value>The status message.</value>
		public string Message
		{
			get { return _message; }
		}

	}
}
