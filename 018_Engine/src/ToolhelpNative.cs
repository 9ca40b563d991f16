using ZalriLio.Memory.Engine;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// kernel32 Tool Help imports. The returned ints are nonzero on success.
/// </summary>
internal class ToolhelpNative
{
	#region P/Invokes

	[DllImport("kernel32.dll")]
	public static extern IntPtr CreateToolhelp32Snapshot(int flags, int processID);
	
	[DllImport("kernel32.dll")]
	public static extern void CloseHandle(IntPtr handle);

	[DllImport("kernel32.dll")]
	public static extern int Heap32ListFirst(IntPtr hSnapshot, ref HeapList32 lphl);
	
	[DllImport("kernel32.dll")]
	public static extern int Heap32ListNext(IntPtr hSnapshot, ref HeapList32 lphl);
	
	[DllImport("kernel32.dll")]
	public static extern int Heap32First(ref HeapEntry32 lphe, int th32ProcessID, IntPtr th32HeapID);
	
	[DllImport("kernel32.dll")]
	public static extern int Heap32Next(ref HeapEntry32 lphe);
	
	#endregion

	#region Structures

	/// <summary>
	/// The size must be set to the marshalled struct size before the first Heap32ListFirst call.
	/// </summary>
	public struct HeapList32 
	{
		public IntPtr size;
		public int processId;
		public IntPtr heapId;
		public int flags;
	};

	/// <summary>
	/// Walk position lives in this struct between Heap32First and Heap32Next, so the same instance
	/// must be passed each time.
	/// </summary>
	public struct HeapEntry32 
	{
		public IntPtr size;
		public IntPtr handle;
		public IntPtr address;
		public IntPtr blockSize;
		public int flags;
		public int lockCount;
		public int reserved;
		public int processId;
		public IntPtr heapId;
	};

	#endregion
}
