using ZalriLio.Memory.Engine;
using System.Collections;

/// <summary>
/// Shim to allow public access to heap ranges of HeapDescriptor objects.
/// </summary>
public class HeapEntryList : IHeapEntries, IEnumerable
{
  private IList myList;

  /// <summary>
  /// Initialises a new instance of the <see cref="HeapEntryList" /> class.
  /// </summary>
  public HeapEntryList(IList list)
  {
    // Keeps the reference, so changes to the list show through this wrapper.
    myList = list;
  }

  /// <summary>
  /// Enumerates the heap ranges.
  /// </summary>
  public IEnumerator GetEnumerator()
  {
    return myList.GetEnumerator();
  }
}
