// Stands in for the profiler's data-transfer assembly: what the engine tells the native profiler
// to record, and what kind of application it is loaded into.
namespace ZalriLio.Profiler.Transfer
{
	public enum ProfilerType
	{
		Performance,
		PerformanceFast,
		Memory
	}

	public enum ApplicationTypes
	{
		Win32,
		Web,
		COMPlus,
		Service
	}
}
