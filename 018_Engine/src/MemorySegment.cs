using ZalriLio.Memory.Engine;
/// <summary>
/// Represents a span of memory in a process.
/// </summary>
public class MemorySegment : IHeapBlock
{
  #region Public properties

  private MemoryAddress myBaseAddress;
  private long myExtent;
  private bool myIsFree;

  /// <summary>
  /// No validation: the extent may be zero or negative. ProcessHeapUsage passes true for heap
  /// segments and false for uncommitted ranges.
  /// </summary>
  public MemorySegment(MemoryAddress baseAddress, long extent, bool isFree)
  {
    myBaseAddress = baseAddress;
    myExtent = extent;
    myIsFree = isFree;
  }

  /// <summary>
  /// The handle of the object owning this range.
  /// </summary>
  public System.IntPtr Handle
  {
    get
    {
      // Always zero; IsFixed is always false and IsMoveable always true, whatever the range.
      return System.IntPtr.Zero;
    }
  } // Handle

  /// <summary>
  /// The base address of the heap range in memory.
  /// </summary>
  public MemoryAddress BaseAddress
  {
    get
    {
      return myBaseAddress;
    }
  } // BaseAddress

  /// <summary>
  /// The size of the heap range, in bytes.
  /// </summary>
  public long Extent
  {
    get
    {
      return myExtent;
    }
  } // Extent

  /// <summary>
  /// Whether this object is fixed in memory.
  /// </summary>
  public bool IsFixed
  {
    get
    {
      return false;
    }
  } // IsFixed

  /// <summary>
  /// Whether this object is free to be moved or committed.
  /// </summary>
  public bool IsFree
  {
    get
    {
      return myIsFree;
    }
  } // IsFree

  /// <summary>
  /// Whether this object can be moved in memory.
  /// </summary>
  public bool IsMoveable
  {
    get
    {
      return true;
    }
  } // IsMoveable

  #endregion Public properties
}
