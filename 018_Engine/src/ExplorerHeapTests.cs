using ZalriLio.Memory.Engine;
using System;
using NUnit.Framework;

[TestFixture]
public class ExplorerHeapTests
{
	#region Fields
	/// <summary>
	/// ProcessList re-reads the running processes on every foreach, so each test sees the current
	/// set.
	/// </summary>
	IProcessList _processes = new ProcessList();
	#endregion

	#region Test Cases

	[Test(Description="Test we can interate over Explorer's heaps using the ToolHelp API."), Category("Standard")]
	public void EnumerateToolhelpHeaps()
	{
		IIdentifiedItem process = null;

		// grab explorer's pid
		foreach(IIdentifiedItem p in _processes)
			if (p.Name.ToLower().IndexOf("explorer") != -1) 
			{
				process = p;
				break;
			}

		Assert.IsNotNull(process, "Could not find running process called 'explorer'.");

		// attach to it and dump its heaps
		HeapSnapshot heaps = new HeapSnapshot();
		bool ok = false;
		try
		{
		ok = heaps.Attach(process.ID);
		Assert.IsTrue(ok, "Could not attach to running process ID for explorer.");

		foreach(IHeapDescriptor heap in heaps)
		{
			Console.WriteLine("");
			// Only the first ten blocks per heap are printed. The eleventh block prints "..." and
			// ends that heap.
			int blocks = 0; 
			foreach(IHeapBlock block in heap.Entries)
			{
				blocks++;
				if (blocks > 10) {
					Console.WriteLine("...");
					break;
				}
				Console.WriteLine("{0:x8} {1} {2} {3}", 
					block.BaseAddress,
					block.Extent,
					block.IsFixed ? "Fixed" : "Movable",
					block.IsFree ? "Free" : "");
			}
		}
		Console.WriteLine("");

		}
		finally
		{
			// done
			if (ok)
				heaps.Detach();
			heaps.Dispose();
		}
	}

	[Test(Description="Test we can interate over Explorer's heaps using the debug engine."), Category("Standard")]
	public void EnumerateDebugEngineHeaps()
	{
		IIdentifiedItem process = null;

		// grab explorer's pid
		foreach(IIdentifiedItem p in _processes)
			if (p.Name.ToLower().IndexOf("explorer") != -1) 
			{
				process = p;
				break;
			}

		Assert.IsNotNull(process, "Could not find running process called 'explorer'.");

		// attach to it with the debug engine and dump its heaps
		DebugEngine dbg = new DebugEngine();
		// The symbol path is set before Attach. Unlike the Tool Help test, every block of every
		// heap is printed.
		dbg.SymbolPath = ProcessSession.GetSymbolCacheFolder();
		bool ok = false;
		try
		{
		ok = dbg.Attach(process.ID);
		Assert.IsTrue(ok, "Could not attach to running process ID for explorer.");

		HeapSnapshotBase heapDecoration = dbg.GetProcessHeapMemoryUsage(true);
		foreach(IHeapDescriptor usage in heapDecoration)
		{
			Console.WriteLine("");
			foreach(IHeapBlock block in usage.Entries)
			{
				Console.WriteLine("{0:x8} {1} {2} {3}", 
					block.BaseAddress,
					block.Extent,
					block.IsFixed ? "Fixed" : "Movable",
					block.IsFree ? "Free" : "");
			}
		}
		Console.WriteLine("");

		}
		finally
		{
			// done
			if (ok)
				dbg.Detach();
			dbg.Dispose();
		}
	}

	#endregion
}
