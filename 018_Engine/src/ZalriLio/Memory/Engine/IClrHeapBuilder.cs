/*
 * Write side of CLR heap data: callers add segments per heap kind, each with a base address and
 * extent, and record the three generation base addresses.
 */
namespace ZalriLio.Memory.Engine
{
	public interface IClrHeapBuilder
	{
		void AddGarbageCollectedHeapSegment(MemoryAddress baseAddress, long extent);

		void AddLargeObjectHeapSegment(MemoryAddress baseAddress, long extent);

		void AddLoaderHeapSegment(MemoryAddress baseAddress, long extent, string domain, string heap);

		void SetGenerationAddresses(MemoryAddress gen0, MemoryAddress gen1, MemoryAddress gen2);
	}
}
