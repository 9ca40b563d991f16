using ZalriLio.Memory.Engine;
using System;

/// <summary>
/// Holds a copy of one HEAPENTRY32 taken when Current was read, so later Heap32Next calls leave it
/// unchanged.
/// </summary>
internal class HeapEntry : IHeapBlock
{
	#region Construction
			
	public HeapEntry(ToolhelpNative.HeapEntry32 info)
	{
		_info = info;
	}
	#endregion

	#region IHeapBlock

	public IntPtr Handle
	{
		get { return _info.handle; }
	}
	
	public MemoryAddress BaseAddress
	{
		get { return new MemoryAddress(_info.address); }
	}
	
	public Int64 Extent
	{
		get { return _info.blockSize.ToInt64(); }
	}
	
	/// <summary>
	/// The flag bits follow LF32_FIXED = 1, LF32_FREE = 2 and LF32_MOVEABLE = 4.
	/// </summary>
	public bool IsFixed
	{ 
		get { return (_info.flags & 1) == 1; }
	}
	
	public bool IsFree
	{
		get { return (_info.flags & 2) == 2; }
	}
	
	public bool IsMoveable
	{
		get { return (_info.flags & 4) == 4; }
	}
	#endregion

	#region Fields

	ToolhelpNative.HeapEntry32 _info;

	#endregion
}
