using System;
namespace ZalriLio.Profiler.Engine
{
	/// <summary>
	/// An exception class that is thrown when the zalrilio.profiler.Process.Kill() method fails.
	/// </summary>
	[Serializable]
	public sealed class CouldNotKillWin32ProcessException : ApplicationException
	{
		/// <summary>
		/// Carries no message or inner exception; the type alone tells the failure.
		/// </summary>
		public CouldNotKillWin32ProcessException()
		: base()
		{
		}
	}
}
