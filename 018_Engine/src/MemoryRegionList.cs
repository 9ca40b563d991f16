using System;
using System.Collections;
using System.Text;
using ZalriLio.Memory.Engine;

/// <summary>
/// The address-space map: regions in the order they were added (by base address when the mapper
/// fills it), split on demand so decorators can label exact ranges.
/// </summary>
public class MemoryRegionList : IMemoryRegionCollection, IMemoryRegionList, IDumpable, IEnumerable
{
	private ArrayList m_Regions = new ArrayList();

	public int Count
	{
		get { return m_Regions.Count; }
	}

	public IMemoryRegion this[int index]
	{
		get { return (IMemoryRegion)m_Regions[index]; }
	}

	/// <summary>
	/// The lowest base address in the list, or 0 when it is empty.
	/// </summary>
	public MemoryAddress BaseAddress
	{
		get
		{
			if (m_Regions.Count == 0)
				return MemoryAddress.FromInt32(0);
			MemoryAddress lowest = this[0].BaseAddress;
			foreach (IMemoryRegion region in m_Regions)
				if (MemoryAddress.IsLessThan(region.BaseAddress, lowest))
					lowest = region.BaseAddress;
			return lowest;
		}
	}

	/// <summary>
	/// The sum of the region extents.
	/// </summary>
	public long Extent
	{
		get
		{
			long extent = 0;
			foreach (IMemoryRegion region in m_Regions)
				extent += region.Extent;
			return extent;
		}
	}

	public IEnumerator GetEnumerator()
	{
		return m_Regions.GetEnumerator();
	}

	/// <summary>
	/// The region holding the whole range, or null when no region holds its first byte. A range
	/// that starts in a region and runs past its end throws RegionSplitException.
	/// </summary>
	public IMemoryRegion GetRegionForVirtualAddress(MemoryAddress virtualAddress, long extent)
	{
		MemoryAddress last = virtualAddress.GetEndAddress(extent);
		foreach (IMemoryRegion region in m_Regions)
		{
			if (Contains(region, virtualAddress))
			{
				if (!Contains(region, last))
					throw new RegionSplitException(string.Format("Range {0} with extent {1} runs past the region at {2}.", virtualAddress, extent, region.BaseAddress));
				return region;
			}
		}
		return null;
	}

	/// <summary>
	/// Every region that overlaps the range, in list order.
	/// </summary>
	public IMemoryRegionCollection GetRegionsForVirtualAddress(MemoryAddress virtualAddress, long extent)
	{
		MemoryAddress last = virtualAddress.GetEndAddress(extent);
		MemoryRegionList result = new MemoryRegionList();
		foreach (IMemoryRegion region in m_Regions)
		{
			if (MemoryAddress.IsLessThanOrEqual(region.BaseAddress, last) && MemoryAddress.IsGreaterThanOrEqual(region.EndAddress, virtualAddress))
				result.Add(region);
		}
		return result;
	}

	/// <summary>
	/// Throws RegionSplitException unless the regions, by base address, start at baseAddress and
	/// follow each other without gap or overlap over totalExtent bytes.
	/// </summary>
	public void VerifyContiguous(MemoryAddress baseAddress, long totalExtent)
	{
		MemoryRegionList sorted = new MemoryRegionList();
		CopyTo(sorted);
		sorted.SortByBaseAddress();
		MemoryAddress expected = baseAddress;
		long covered = 0;
		foreach (IMemoryRegion region in sorted)
		{
			if (!MemoryAddress.IsEqual(region.BaseAddress, expected))
				throw new RegionSplitException(string.Format("Region at {0} does not follow on from {1}.", region.BaseAddress, expected));
			covered += region.Extent;
			expected = region.BaseAddress.Offset(region.Extent);
		}
		if (covered != totalExtent)
			throw new RegionSplitException(string.Format("Regions cover {0} bytes, not {1}.", covered, totalExtent));
	}

	public void Add(IMemoryRegion region)
	{
		m_Regions.Add(region);
	}

	public void Remove(IMemoryRegion region)
	{
		m_Regions.Remove(region);
	}

	public void RemoveAt(int index)
	{
		m_Regions.RemoveAt(index);
	}

	public void Clear()
	{
		m_Regions.Clear();
	}

	/// <summary>
	/// Adds this list's regions (the same objects) to the other list.
	/// </summary>
	public void CopyTo(IMemoryRegionList other)
	{
		foreach (IMemoryRegion region in m_Regions)
			other.Add(region);
	}

	public void SortByBaseAddress()
	{
		m_Regions.Sort(new BaseAddressComparer());
	}

	/// <summary>
	/// By content type, then subtype, then base address.
	/// </summary>
	public void SortByType()
	{
		m_Regions.Sort(new TypeComparer());
	}

	/// <summary>
	/// Cuts the region holding the range into up to three, each keeping the labels, and returns
	/// the piece that is exactly the range. Throws RegionSplitException when no single region holds
	/// the range.
	/// </summary>
	public IMemoryRegion Split(MemoryAddress baseAddress, long extent)
	{
		IMemoryRegion found = GetRegionForVirtualAddress(baseAddress, extent);
		if (found == null)
			throw new RegionSplitException(string.Format("Region {0} with extent {1} isn't listed in the map.", baseAddress, extent));

		MemoryRegion region = (MemoryRegion)found;
		int index = m_Regions.IndexOf(region);
		long before = MemoryAddress.Difference(baseAddress, region.BaseAddress);
		long after = region.Extent - before - extent;

		if (before > 0)
		{
			MemoryRegion head = NewPiece(region, region.BaseAddress, before);
			m_Regions.Insert(index, head);
			index++;
		}
		if (after > 0)
		{
			MemoryRegion tail = NewPiece(region, baseAddress.Offset(extent), after);
			m_Regions.Insert(index + 1, tail);
		}
		region.Set_BaseAddress(baseAddress);
		region.Set_Extent(extent);
		return region;
	}

	/// <summary>
	/// Splits at both ends of the range and returns the regions that now lie inside it.
	/// </summary>
	public IMemoryRegionCollection SplitMulti(MemoryAddress baseAddress, long extent)
	{
		MemoryAddress end = baseAddress.Offset(extent);
		SplitAt(baseAddress);
		SplitAt(end);
		MemoryRegionList result = new MemoryRegionList();
		foreach (IMemoryRegion region in m_Regions)
		{
			if (MemoryAddress.IsGreaterThanOrEqual(region.BaseAddress, baseAddress) && MemoryAddress.IsLessThan(region.BaseAddress, end))
				result.Add(region);
		}
		return result;
	}

	/// <summary>
	/// One line per region: range, extent, access, kind and labels.
	/// </summary>
	public string Dump()
	{
		StringBuilder text = new StringBuilder();
		foreach (MemoryRegion region in m_Regions)
		{
			text.AppendFormat("{0} - {1} {2,12} {3}{4}{5} {6}\\{7} {8} {9}",
				region.BaseAddress, region.EndAddress, region.Extent,
				region.IsReadable ? "R" : "-", region.IsWriteable ? "W" : "-", region.IsExecutable ? "X" : "-",
				region.ContentType, region.ContentSubType, region.DisplayName, region.Description);
			text.AppendLine();
		}
		return text.ToString();
	}

	private void SplitAt(MemoryAddress address)
	{
		foreach (MemoryRegion region in m_Regions)
		{
			if (MemoryAddress.IsGreaterThan(address, region.BaseAddress) && Contains(region, address))
			{
				Split(address, region.Extent - MemoryAddress.Difference(address, region.BaseAddress));
				return;
			}
		}
	}

	private static MemoryRegion NewPiece(MemoryRegion from, MemoryAddress baseAddress, long extent)
	{
		MemoryRegion piece = new MemoryRegion();
		from.CopyAttributesTo(piece);
		piece.Set_BaseAddress(baseAddress);
		piece.Set_Extent(extent);
		return piece;
	}

	private static bool Contains(IMemoryRegion region, MemoryAddress address)
	{
		return MemoryAddress.IsGreaterThanOrEqual(address, region.BaseAddress) && MemoryAddress.IsLessThanOrEqual(address, region.EndAddress);
	}

	private class BaseAddressComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ulong left = MemoryAddress.ToUInt64(((IMemoryRegion)x).BaseAddress);
			ulong right = MemoryAddress.ToUInt64(((IMemoryRegion)y).BaseAddress);
			return left.CompareTo(right);
		}
	}

	private class TypeComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			MemoryRegion left = (MemoryRegion)x;
			MemoryRegion right = (MemoryRegion)y;
			int result = left.ContentType.CompareTo(right.ContentType);
			if (result == 0)
				result = left.ContentSubType.CompareTo(right.ContentSubType);
			if (result == 0)
				result = new BaseAddressComparer().Compare(x, y);
			return result;
		}
	}
}
