/*
 * Mutable region list: add, remove, clear, copy into another list, sort by base address or by
 * type, and split out one region or several for a range.
 */
namespace ZalriLio.Memory.Engine
{
	public interface IMemoryRegionList
	{
		void Add(IMemoryRegion region);

		void Remove(IMemoryRegion region);

		void RemoveAt(int index);

		void Clear();

		void CopyTo(IMemoryRegionList other);

		void SortByBaseAddress();

		void SortByType();

		IMemoryRegion Split(MemoryAddress baseAddress, long extent);

		IMemoryRegionCollection SplitMulti(MemoryAddress baseAddress, long extent);
	}
}
