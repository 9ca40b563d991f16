using ZalriLio.Memory.Engine;
using System.Collections;

/// <summary>
/// Segments stay in insertion order. Duplicates and overlaps are accepted as given.
/// </summary>
public class HeapSegmentList : IHeapSegmentList, IEnumerable, IHeapSegmentAdder
{
	#region Operations

	public IEnumerator GetEnumerator()
	{
		return _heaps.GetEnumerator();
	}
	#endregion

	#region Properties

	public int Count
	{
		get { return _heaps.Count;}
	}

	/// <summary>
	/// An out-of-range index throws from the underlying ArrayList.
	/// </summary>
	public IHeapSegment this[int index]
	{
		get { return (IHeapSegment)_heaps[index]; }
	}

	/// <summary>
	/// Recomputed on every read as the plain sum of the segment extents. Segments of 0x1000 and
	/// 0x3000 give 0x4000, overlaps count twice, and an empty list gives 0.
	/// </summary>
	public long Extent
	{
		get
		{
			long extent = 0;
			foreach (IHeapSegment segment in this)
				extent += segment.Extent;

			return extent;
		}
	}

	#endregion

	#region Methods
	public void AddHeapSegment(MemoryAddress baseAddress, long extent, string domain, string heap)
	{
		_heaps.Add(new HeapSegment(baseAddress, extent, domain, heap));
	}
	#endregion

	#region Fields

	ArrayList _heaps = new ArrayList();

	#endregion
}

/// <summary>
/// Values are fixed at construction and have no setters.
/// </summary>
public class HeapSegment : IHeapSegment
{
	#region IHeapSegment Members

	public HeapSegment(MemoryAddress baseAddress, long extent, string domain, string heap)
	{
		_baseAddress = baseAddress;
		_extent = extent;
		_domain = domain;
		_heap = heap;
	}

	public MemoryAddress BaseAddress
	{
		get
		{
			return _baseAddress;
		}
	}

	public long Extent
	{
		get
		{
			return _extent;
		}
	}

	public string Domain
	{
		get
		{
			return _domain;
		}
	}

	public string Heap
	{
		get
		{
			return _heap;
		}
	}

	#endregion

	#region Fields

	MemoryAddress _baseAddress = MemoryAddress.FromInt32(0);
	long _extent;
	string _domain;
	string _heap;

	#endregion
}
