using ZalriLio.Memory.Engine;
using System;

public partial class HeapRegionDecorator : IRegionDecorator, IDebugTarget, IDisposable
{
	#region Fields

	private IMemoryConfiguration _platformInformation = new SystemMemoryInfo();
	private bool _isAttached = false;
	private int _processID = 0;
	private bool _isDisposed = false;
	private HeapSnapshotBase _processHeaps = null;
	private IDebuggerEngine _debugEngine = null;
	
	#endregion

	#region Con/Destruction

	/// <summary>
	/// With no engine, heaps come from a Tool Help snapshot taken at Attach. With an engine, they
	/// are fetched again on every Decorate.
	/// </summary>
	public HeapRegionDecorator(IDebuggerEngine debugEngine)
	{
		if (debugEngine == null)
			_processHeaps = new HeapSnapshot();
		else
			_debugEngine = debugEngine;
	}

	#endregion
	#region IRegionDecorator Members

	public bool Decorate(IMemoryRegionCollection regions)
	{
		// Returns false and leaves the map untouched unless attached.
		if (!_isAttached) return false;
		
		if (_debugEngine != null)
			_processHeaps = _debugEngine.GetProcessHeapMemoryUsage(true);
		
		// When set, blocks are tallied per page and Simplify then picks each page's subtype. When
		// cleared, each block's exact range is split and labelled directly.
		bool dependOnLowerLevel = true;
		int heapNr = 0;
		foreach(IHeapDescriptor ph in _processHeaps)
		{
			// Numbering is 1-based in enumeration order. A default heap listed first shows as
			// "Heap 1 (Default)".
			string heapDisplayName = string.Format("Heap {0}{1}{2}", 
				heapNr + 1,
				ph.IsDefault ? " (Default)" : string.Empty,
				ph.IsShared ? " (Shared)" : string.Empty);
			foreach(IHeapBlock heapBlock in ph.Entries)
			{
				if (dependOnLowerLevel)
					DecorateIndependent(heapBlock, regions, heapDisplayName);
				else
					DecorateDependent(heapBlock, regions, heapDisplayName);
			}
			heapNr++;
		}
		if (dependOnLowerLevel)
			Simplify(regions);

		CleanUp(regions);

		return true;
	}

	private void DecorateDependent(IHeapBlock entry, IMemoryRegionCollection map, string displayName)
	{
		IMemoryRegionList mapImpl = (IMemoryRegionList)map;

		// identify the block
		MemoryAddress baseAddress = entry.BaseAddress;
		Int64 extent = entry.Extent;

		// this may raise an exception
		try
		{
			// A RegionSplitException from the lookup is logged with the block's range. The block
			// is then skipped and the map stays unchanged for it.
			IMemoryRegion block = map.GetRegionForVirtualAddress(baseAddress, extent);
			if (block == null && extent < entry.Extent)
				// a similar exception may be thrown by the Split below
				throw new RegionSplitException(
					String.Format("Region {0} with extent {1} isn't listed in the map (in DecorateRegion).", 
					entry.BaseAddress, entry.Extent));
		}
		catch (RegionSplitException)
		{
			Console.WriteLine(
				String.Format("Offending range: {0} + {1} extent {2} (in DecorateRegion).", 
				entry.BaseAddress, entry.Extent, extent));
			return;
		}
					
		// The block's exact range becomes its own region, labelled free or allocated from the
		// block's flag.
		IMemoryRegion block2 = mapImpl.Split(baseAddress, extent);
		((IMemoryRegionWriter)block2).Set_ContentSubType(entry.IsFree ? ContentSubType.WindowsPageHeapFree : ContentSubType.WindowsPageHeapAllocated);
		((IMemoryRegionWriter)block2).Set_DisplayName(displayName);
	}

	/// <summary>
	/// Tallies the block on every page region it covers instead of splitting at block granularity.
	/// Many small blocks can share a page.
	/// </summary>
	private void DecorateIndependent(IHeapBlock entry, IMemoryRegionCollection map, string displayName)
	{
		IMemoryRegionList mapImpl = (IMemoryRegionList)map;
		MemoryAddress baseAddress = entry.BaseAddress;
		Int64 extent = entry.Extent;

		// come up with a page aligned range
		baseAddress = baseAddress.AlignDown(_platformInformation);
		extent = PageMath.AlignToPageSize(extent + MemoryAddress.Difference(entry.BaseAddress, baseAddress), _platformInformation);

		// loop through all aligned pages
		long pageSize = _platformInformation.PageSize;
		// A whole-page extent of 0x3000 with a 0x1000 page size gives three iterations.
		long pages = extent/pageSize;
		MemoryAddress currentAddress = baseAddress;
		for (long i = 0; i < pages; i++)
		{
			// A page missing from the map is logged and skipped, and the address still advances so
			// later pages are tallied.
			if (map.GetRegionForVirtualAddress(currentAddress, pageSize) == null)
			{
				Console.WriteLine(
					String.Format("Offending range: {0} + {1} (index {2}, in DecorateRegionIndependent).", 
					entry.BaseAddress, entry.Extent, currentAddress));
				currentAddress = currentAddress.NextPage(_platformInformation);
				continue;
			}
			IMemoryRegion block = mapImpl.Split(currentAddress, pageSize);
			IMemoryRegionWriter impl = block as IMemoryRegionWriter;
			// Counts accumulate across all blocks and heaps that touch this page until Simplify
			// consumes them.
			impl.TotalBlocks += 1;
			if (entry.IsFree)
				impl.FreeBlocks += 1;
			impl.Set_DisplayName(displayName);

			currentAddress = currentAddress.NextPage(_platformInformation);
		}
	}

	/// <summary>
	/// A page counts as allocated when at most half its tallied blocks are free, using integer
	/// division. 3 free of 6 gives allocated; 4 free of 7 gives free (4 &gt; 3).
	/// </summary>
	private void Simplify(IMemoryRegionCollection map)
	{
		foreach(IMemoryRegion block in map)
		{
			IMemoryRegionWriter impl = (IMemoryRegionWriter)block;
			if (impl.TotalBlocks > 0)
			{
				impl.Set_ContentSubType(impl.FreeBlocks <= impl.TotalBlocks/2 ? ContentSubType.WindowsPageHeapAllocated : ContentSubType.WindowsPageHeapFree);
				// The counters are reset so a later Decorate starts from zero. Regions with no
				// tally keep their subtype.
				impl.TotalBlocks = 0;
				impl.FreeBlocks = 0;
			}
		}
	}

	#endregion

	#region IDebugTarget Members

	/// <summary>
	/// If the heap source is itself a debug target, it is attached first. If that attach fails,
	/// this object stays detached.
	/// </summary>
	public bool Attach(int processID)
	{
		if (_isAttached) return false;

		if (_processHeaps != null && _processHeaps is IDebugTarget && (!((IDebugTarget)_processHeaps).Attach(processID)))
			return false;

		_processID = processID;
		_isAttached = true;

		return true;
	}

	public bool IsAttached
	{
		get { return _isAttached; }
	}

	public void Detach()
	{
		if (!_isAttached) return;

		if (_processHeaps != null && _processHeaps is IDebugTarget)
			((IDebugTarget)_processHeaps).Detach();

		_isAttached = false;
		_processID = 0;
	}
	
	#endregion

	#region IDisposable Members

	/// <summary>
	/// Disposes the heap source if it is disposable, and this runs only once. It does not detach
	/// first.
	/// </summary>
	public void Dispose()
	{
		if (!_isDisposed)
		{
			if (_processHeaps != null && _processHeaps is IDisposable)
				((IDisposable)_processHeaps).Dispose();
			_isDisposed = true;
		}
	}

	#endregion
}
