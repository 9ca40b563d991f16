/*
 * Indexed, enumerable set of memory regions with an overall base and extent. It looks up one
 * region or a sub-collection for an address range, and VerifyContiguous checks a base and total
 * extent.
 */
using System.Collections;

namespace ZalriLio.Memory.Engine
{
	public interface IMemoryRegionCollection : IEnumerable
	{
		int Count
		{
			get;
		}

		IMemoryRegion this[int index]
		{
			get;
		}

		MemoryAddress BaseAddress
		{
			get;
		}

		long Extent
		{
			get;
		}

		IMemoryRegion GetRegionForVirtualAddress(MemoryAddress virtualAddress, long extent);

		IMemoryRegionCollection GetRegionsForVirtualAddress(MemoryAddress virtualAddress, long extent);

		void VerifyContiguous(MemoryAddress baseAddress, long totalExtent);
	}
}
