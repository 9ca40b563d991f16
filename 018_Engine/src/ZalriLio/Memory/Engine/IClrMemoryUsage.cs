/*
 * Read side of CLR heap data: one segment list per heap kind plus the base address of each
 * garbage-collected generation.
 */
namespace ZalriLio.Memory.Engine
{
	public interface IClrMemoryUsage
	{
		IHeapSegmentList GarbageCollectedHeap
		{
			get;
		}

		IHeapSegmentList LargeObjectHeap
		{
			get;
		}

		IHeapSegmentList LoaderHeap
		{
			get;
		}

		MemoryAddress GCHeapGeneration0BaseAddress
		{
			get;
		}

		MemoryAddress GCHeapGeneration1BaseAddress
		{
			get;
		}

		MemoryAddress GCHeapGeneration2BaseAddress
		{
			get;
		}
	}
}
