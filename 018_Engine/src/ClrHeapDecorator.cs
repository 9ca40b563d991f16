using ZalriLio.Memory.Engine;
using System;

/// <summary>
/// Labels map regions that hold CLR heap segments reported by the debugger engine.
/// </summary>
public class ClrHeapDecorator : DebugEngineBase, IRegionDecorator, IDebugTarget, IDisposable
{
	#region Fields

	private IDebuggerEngine _debugEngine;

	#endregion
	
	#region Con/Destruction

	public ClrHeapDecorator(IDebuggerEngine debugEngine)
	{
		_debugEngine = debugEngine;
	}

	#endregion

	#region IRegionDecorator Members
	
	/// <summary>
	/// Runs GC heap, LOH and loader heap in that order and stops at the first failure. LOH shares
	/// the GC subtype and differs only by display name.
	/// </summary>
	public bool Decorate(IMemoryRegionCollection regions)
	{
		IClrMemoryUsage clrDecoration = _debugEngine.GetCLRMemoryUsage();
		if (!DecorateGCHeap(regions, clrDecoration.GarbageCollectedHeap, "GC Heap", ContentSubType.DotNetCLRGCHeap)) return false;
		if (!DecorateGCHeap(regions, clrDecoration.LargeObjectHeap, "LOH", ContentSubType.DotNetCLRGCHeap)) return false;
		if (!DecorateGCHeap(regions, clrDecoration.LoaderHeap, "Loader Heap", ContentSubType.DotNetCLRLoaderHeap)) return false;
		return true;
	}

	private bool DecorateGCHeap(IMemoryRegionCollection map, IHeapSegmentList gcHeap, string gcHeapDisplayName, ContentSubType AddressMapContentSubType)
	{
		foreach(IHeapSegment heap in gcHeap)
		{
			// Split gives the segment's exact range its own region, so the labels below touch
			// nothing outside it.
			IMemoryRegion blocks = ((IMemoryRegionList)map).Split(heap.BaseAddress, heap.Extent);
			
			((IMemoryRegionWriter)blocks).Set_ContentSubType(AddressMapContentSubType);

			((IMemoryRegionWriter)blocks).Set_DisplayName(gcHeapDisplayName);

			string description = string.Empty;
			if (heap.Domain != null && heap.Domain.Length > 0)
			{
				try
				{
					// int.Parse throws on non-numeric or out-of-range text. Domain "2" gives
					// "AppDomain 2, X heap", while "Shared" gives "Shared AppDomain, X heap". A
					// null or empty domain gives just "X heap".
					int.Parse(heap.Domain); // indicating there's a # in there.
					description += string.Format("AppDomain {0}", heap.Domain);
				}
				catch (Exception)
				{
					description += string.Format("{0} AppDomain", heap.Domain);
				}
				description += ", ";
			}
			description += string.Format("{0} heap", heap.Heap);
				                      
			((IMemoryRegionWriter)blocks).Set_Description(description);
		}
		return true;
	}

	#endregion
}
