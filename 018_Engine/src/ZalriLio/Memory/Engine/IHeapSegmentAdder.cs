/*
 * Adds one segment from a base, extent, domain and heap, the same arguments the heap builder takes
 * for loader heap segments.
 */
namespace ZalriLio.Memory.Engine
{
	public interface IHeapSegmentAdder
	{
		void AddHeapSegment(MemoryAddress baseAddress, long extent, string domain, string heap);
	}
}
