using ZalriLio.Memory.Engine;
/// <summary>
/// Three segment lists are filled through IClrHeapBuilder and read through IClrMemoryUsage. Each
/// list is created with the object and never replaced, so the getters never return null.
/// </summary>
public class ClrMemoryUsage : IClrMemoryUsage, IClrHeapBuilder
{
	#region IClrMemoryUsage Members

	public IHeapSegmentList GarbageCollectedHeap
	{
		get { return _garbageCollectedHeap; }
	}

	public IHeapSegmentList LargeObjectHeap
	{
		get { return _largeObjectHeap; }
	}

	public IHeapSegmentList LoaderHeap
	{
		get { return _loaderHeaps; }
	}

	public MemoryAddress GCHeapGeneration0BaseAddress
	{
		get { return _gcHeapGeneration0Address; }
	}

	public MemoryAddress GCHeapGeneration1BaseAddress
	{
		get { return _gcHeapGeneration1Address; }
	}

	public MemoryAddress GCHeapGeneration2BaseAddress
	{
		get { return _gcHeapGeneration2Address; }
	}

	#endregion

	#region IClrHeapBuilder Members

	/// <summary>
	/// GC and LOH segments carry an empty domain. ClrHeapDecorator therefore describes them only by
	/// heap name, e.g. "GCHeapSegment heap".
	/// </summary>
	public void AddGarbageCollectedHeapSegment(MemoryAddress baseAddress, long extent)
	{
		((IHeapSegmentAdder)_garbageCollectedHeap).AddHeapSegment(baseAddress, extent, string.Empty, "GCHeapSegment");
	}

	public void AddLargeObjectHeapSegment(MemoryAddress baseAddress, long extent)
	{
		((IHeapSegmentAdder)_largeObjectHeap).AddHeapSegment(baseAddress, extent, string.Empty, "LargeObjectHeapSegment");
	}

	public void AddLoaderHeapSegment(MemoryAddress baseAddress, long extent, string domain, string heap)
	{
		((IHeapSegmentAdder)_loaderHeaps).AddHeapSegment(baseAddress, extent, domain, heap);
	}

	/// <summary>
	/// All three generation addresses are replaced together, and nothing checks their order.
	/// </summary>
	public void SetGenerationAddresses(MemoryAddress gen0, MemoryAddress gen1, MemoryAddress gen2)
	{
		_gcHeapGeneration0Address = gen0;
		_gcHeapGeneration1Address = gen1;
		_gcHeapGeneration2Address = gen2;
	}

	#endregion

	#region Fields

	private MemoryAddress _gcHeapGeneration0Address;
	private MemoryAddress _gcHeapGeneration1Address;
	private MemoryAddress _gcHeapGeneration2Address;
	private HeapSegmentList _garbageCollectedHeap = new HeapSegmentList();
	private HeapSegmentList _largeObjectHeap = new HeapSegmentList();
	private HeapSegmentList _loaderHeaps = new HeapSegmentList();

	#endregion
}
