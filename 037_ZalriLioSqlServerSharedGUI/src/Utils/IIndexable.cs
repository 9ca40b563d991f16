/*
 * An enumerable that also offers a long Count and read access by long index.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
    public interface IIndexable<out T> : IEnumerable<T>
    {
        long Count { get; }
        T this[long index] { get; }
    }
}
