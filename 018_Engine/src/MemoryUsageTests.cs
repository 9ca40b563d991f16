/*
 * Attaches a DebugEngine to the test's own process, reads its managed heap, large object heap and
 * loader heap segments, and prints each segment's base and size. The engine is detached only if
 * the attach succeeded, and it is disposed in every case.
 */
using ZalriLio.Memory.Engine;
using System;
using System.Diagnostics;
using NUnit.Framework;

/// <summary>
/// Tests of the DebugEngine class.
/// </summary>
[TestFixture]
public class MemoryUsageTests
{
  /// <summary>
  /// Test we can start the dbgeng engine.
  /// </summary>
  [Test(Description="Test we can start the dbgeng engine.")]
  [Category("Standard")]
  public void CanAttachAndReadClrMemory()
  {
    Process proc = Process.GetCurrentProcess();

    DebugEngine me = new DebugEngine();

    // OnAttach throws when the symbol path is null or empty, so it has to be set before Attach.
    me.SymbolPath = ProcessSession.GetSymbolCacheFolder();

    me.TextOut += new TextOutEventHandler(OnTextOut);
    me.EchoToConsole = true;

    bool connected = false;
    try
    {
    // If Attach returns false the assertion throws, and the finally block below still disposes the
    // engine without detaching it.
    connected = me.Attach(proc.Id);
    Assert.IsTrue(connected, "failed to connect to process" );

    #region Get CLR memory usage

    // The segment lists come from parsing the text of !eeheap commands run through the attached
    // engine.
    IClrMemoryUsage usage = me.GetCLRMemoryUsage();

    Console.WriteLine("GC Heap Segments ({0} bytes)", usage.GarbageCollectedHeap.Extent);
    foreach (IHeapSegment seg in usage.GarbageCollectedHeap)
      Console.WriteLine("    base:0x{0:x8} {1} bytes", seg.BaseAddress, seg.Extent);

    Console.WriteLine("LOH Segments ({0} bytes)", usage.LargeObjectHeap.Extent);
    foreach (IHeapSegment seg in usage.LargeObjectHeap)
      Console.WriteLine("    base:0x{0:x8} {1} bytes", seg.BaseAddress, seg.Extent);

    Console.WriteLine("Loader Heaps ({0} bytes)", usage.LoaderHeap.Extent);
    foreach (IHeapSegment heap in usage.LoaderHeap)
      Console.WriteLine("    base:0x{0:x8} {1} bytes {2}", heap.BaseAddress, heap.Extent, heap.Heap);

    #endregion

    }
    finally
    {
      if (connected)
        me.Detach();

      me.Dispose();
    }
  }

  private void OnTextOut(object sender, TextOutEventArgs e)
  {
  }

  private IProcessList myProcessList = new ProcessList();
} // MemoryUsageTests
