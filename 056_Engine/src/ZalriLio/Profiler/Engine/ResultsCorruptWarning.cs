using System;
namespace ZalriLio.Profiler.Engine
{
	/// <summary>
	/// Thrown when the results the profiler core sent are empty or can't be unpacked.
	/// </summary>
	[Serializable]
	public sealed class ResultsCorruptWarning : ApplicationException
	{
		public ResultsCorruptWarning()
		: base("The profiling results are corrupt")
		{
		}
	}
}
