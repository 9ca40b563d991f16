using System;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// Thrown as a CriticalEngineException. Each constructor only forwards its arguments to the
	/// base constructor.
	/// </summary>
	public class InvalidXPVersionException : CriticalEngineException
	{
		/// <summary>
		/// CTOR
		/// </summary>
		public InvalidXPVersionException() : base()
		{

		}

		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="message"></param>
		public InvalidXPVersionException(string message) : base (message)
		{

		}

		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="message"></param>
		/// <param name="inner"></param>
		public InvalidXPVersionException(string message, Exception inner) : base(message, inner)
		{

		}
	}
}
