using ZalriLio.Memory.Engine;
using System.Collections;

/// <summary>
/// Represents a collection of ranges owned by a heap or reserved.
/// </summary>
/// <remarks>
/// The Ranges can be enumerated over through <see cref="Entries" />.
/// </remarks>
public class HeapDescriptor : IHeapDescriptor
{
  #region Public properties

  /// <summary>
  /// Whether this heap is the default process heap.
  /// </summary>
  public bool IsDefault
  {
    get
    {
      // Both flags are assigned only at initialization, so they are always false.
      return myIsDefault;
    }
  } // IsDefault

  /// <summary>
  /// Whether this heap is shared between processes.
  /// </summary>
  public bool IsShared
  {
    get
    {
      return myIsShared;
    }
  } // IsShared

  /// <summary>
  /// Allows enumeration of the memory ranges owned by the heap.
  /// </summary>
  public IHeapEntries Entries
  {
    get
    {
      // Wraps the live list rather than a copy, so ranges added later show up, and adding while
      // enumerating makes the ArrayList enumerator throw.
      return new HeapEntryList(myEntries);
    }
  } // Entries

  #endregion Public properties

  #region Public methods

  /// <summary>
  /// Adds a memory range to the heap.
  /// </summary>
  public void AddEntry(IHeapBlock val)
  {
    // No check for null or duplicates; entries keep insertion order.
    myEntries.Add(val);
  } // AddEntry

  #endregion Public methods

  #region Private data

  private bool myIsDefault = false;
  private bool myIsShared = false;

  private ArrayList myEntries = new ArrayList();

  #endregion Private data
}
