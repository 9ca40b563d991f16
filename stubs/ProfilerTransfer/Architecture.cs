// Stands in for the profiler's data-transfer assembly: the processor architecture of the
// profiled process, as a byte in the profiler's data stream.
namespace ZalriLio.Profiler.Transfer
{
	public enum Architecture : byte
	{
		/// <summary>32-bit Intel; addresses in the data stream are 4 bytes.</summary>
		IA32 = 0,
		/// <summary>Another name for the same 32-bit Intel architecture.</summary>
		x86 = IA32
	}
}
