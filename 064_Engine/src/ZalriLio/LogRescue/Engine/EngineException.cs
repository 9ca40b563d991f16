using System;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// A failure of the log engine while reading or interpreting the log or backups.
	/// </summary>
	public class EngineException : Exception
	{
		public EngineException(string message) : base(message)
		{
		}

		public EngineException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
