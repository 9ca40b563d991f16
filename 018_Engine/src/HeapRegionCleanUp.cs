using System;
using ZalriLio.Memory.Engine;

public partial class HeapRegionDecorator
{
	/// <summary>
	/// Joins neighbouring regions that ended up with the same labels and access after the
	/// per-page split, so the map shows one region per run.
	/// </summary>
	private void CleanUp(IMemoryRegionCollection map)
	{
		IMemoryRegionList list = (IMemoryRegionList)map;
		int index = 1;
		while (index < map.Count)
		{
			MemoryRegion previous = map[index - 1] as MemoryRegion;
			MemoryRegion region = map[index] as MemoryRegion;
			if (previous != null && region != null
				&& MemoryAddress.IsEqual(previous.BaseAddress.Offset(previous.Extent), region.BaseAddress)
				&& previous.HasSameAttributes(region))
			{
				previous.Set_Extent(previous.Extent + region.Extent);
				list.RemoveAt(index);
			}
			else
			{
				index++;
			}
		}
	}
}
