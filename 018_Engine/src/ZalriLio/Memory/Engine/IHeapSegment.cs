/*
 * One heap segment: base address and extent, plus domain and heap name strings.
 */
namespace ZalriLio.Memory.Engine
{
	public interface IHeapSegment
	{
		MemoryAddress BaseAddress
		{
			get;
		}

		long Extent
		{
			get;
		}

		string Domain
		{
			get;
		}

		string Heap
		{
			get;
		}
	}
}
