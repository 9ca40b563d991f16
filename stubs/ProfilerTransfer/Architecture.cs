// Stands in for the profiler's data-transfer assembly: the processor architecture of the
// profiled process, as a byte in the profiler's data stream.
namespace ZalriLio.Profiler.Transfer
{
	public enum Architecture : byte
	{
		/// <summary>32-bit Intel; addresses in the data stream are 4 bytes.</summary>
		IA32 = 0,
		/// <summary>Addresses are 8 bytes, as a saved memory snapshot holds them (MemorySnapshot reads a file under it).</summary>
		x86 = 1
	}
}
