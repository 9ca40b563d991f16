using System;
namespace ZalriLio.Profiler.Engine
{
	/// <summary>
	/// An exception class that is thrown when a process that does not host the common language runtime
	/// is passed to a method expecting a process that hosts the common language runtime
	/// </summary>
	public sealed class NotDotNetException : ApplicationException
	{
		/// <summary>
		/// For a process that does not host the common language runtime where one is required.
		/// </summary>
		public NotDotNetException()
		: base()
		{
		}

		public NotDotNetException(string message)
		: base(message)
		{
		}
	}
}
