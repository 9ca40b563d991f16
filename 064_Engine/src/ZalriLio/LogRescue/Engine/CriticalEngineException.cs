using System;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// An engine failure after which the log analysis cannot go on (for example the server's
	/// extended procedure is of the wrong version).
	/// </summary>
	public class CriticalEngineException : Exception
	{
		public CriticalEngineException() : base()
		{
		}

		public CriticalEngineException(string message) : base(message)
		{
		}

		public CriticalEngineException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
