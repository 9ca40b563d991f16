/// <summary>
/// What a mapped region holds, as far as the engine can tell.
/// </summary>
public enum ContentKind
{
	Unknown,
	NativeContent,
	STL_Content
}

/// <summary>
/// Finer kind of a region's content, set by the region decorators and read by the map display.
/// </summary>
public enum ContentSubType
{
	None,
	Stack,
	DLL,
	HeapIndex,
	HeapInternal,
	HeapSpare,
	HeapUnused,
	WindowsPageHeapAllocated,
	WindowsPageHeapFree,
	DotNetCLRGCHeap,
	DotNetCLRLoaderHeap
}

/// <summary>
/// Thrown when a range does not fall inside one region of the map.
/// </summary>
public class RegionSplitException : System.ApplicationException
{
	public RegionSplitException(string message) : base(message) {}
}
