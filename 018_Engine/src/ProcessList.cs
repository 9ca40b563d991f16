using ZalriLio.Memory.Engine;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections;

/// <summary>
/// The list is rebuilt on construction and on every GetEnumerator call. Starting a second
/// enumeration mid-way makes the first enumerator throw on its next MoveNext.
/// </summary>
internal class ProcessList : IProcessList, IEnumerable
{
	#region Imports

	[DllImport("native.dll", EntryPoint="NativeRefreshRunningProcesses")]
	static extern int RefreshRunningProcesses();
	
	[DllImport("native.dll", EntryPoint="NativeGetRunningProcessCount")]
	static extern int GetRunningProcessCount();
	
	[DllImport("native.dll", EntryPoint="NativeGetRunningProcessID")]
	static extern int GetRunningProcessID([In]int index);
	
	[DllImport("native.dll", EntryPoint="NativeGetRunningProcessName")]
	static extern int GetRunningProcessName([In] int processIndex, 
		[Out] StringBuilder buffer, 
		[In] int length);

	#endregion
	#region Fields
	
	private ArrayList _items = new ArrayList();
			
	#endregion

	#region Con/Destruction

	public ProcessList()
	{
		GetHandles();
	}

	#endregion

	#region IProcessList Members

	public IEnumerator GetEnumerator()
	{
		GetHandles();
		return _items.GetEnumerator();
	}
	
	#endregion

	#region Private Methods

	private bool GetHandles()
	{
		_items.Clear();
		
		// enumerate running processes
		int result = RefreshRunningProcesses();
		// A set high bit, i.e. any negative result, means the refresh failed. The list then stays
		// empty.
		if ((result & 0x80000000L) != 0)
			return false;

		// iterate
		int running = GetRunningProcessCount();
		// Process indexes run from 0 to count − 1 against the native list from the last refresh.
		for (int i = 0; i < running; i++)
		{
			int processId = GetRunningProcessID(i);

			// Capacity and passed length are both 4096 characters. A failed name call leaves an
			// empty name, but the process is still listed.
			StringBuilder buffer = new StringBuilder(4096, 4096);
			if (GetRunningProcessName(i, buffer, 4096) == 0)
				buffer.Remove(0, buffer.Length);

			IIdentifiedItem obj = new ProcessInfo(buffer.ToString(), processId);
			_items.Add(obj);
		}
		
		return true;
	}

	#endregion
}
