/*
 * A read-only collection of ObjectIdentifier values that adds an order-sensitive
 * element-by-element comparison.
 */
using System.Collections.Generic;
using ZalriLio.Shared.SQL;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
  /// <summary>
  /// Read-only collection of ObjectIdentifiers
  /// </summary>
  public class ReadOnlyObjectIdentifierCollection : System.Collections.ObjectModel.ReadOnlyCollection<ObjectIdentifier>
  {
    public ReadOnlyObjectIdentifierCollection(IList<ObjectIdentifier> list)
      : base(list)
    { }

    /// <summary>
    /// Equal counts and pairwise Equals in the same order are required, so [a, b] and [b, a]
    /// differ. A null other throws on other.Count.
    /// </summary>
    public bool ContentEquals(ReadOnlyObjectIdentifierCollection other)
    {
      if (Count != other.Count) return false;
      for (int i = 0, count = Count; i < count; i++)
      {
        if (!this[i].Equals(other[i]))
          return false;
      }
      return true;
    }
  }
}
