/*
 * Bookmarks stored as documentation-key strings, removable by key or index and readable by index.
 */
using System.Collections;

namespace Reflector.Application
{
    interface IBookmarkCollection : ICollection, IEnumerable
    {
        void Add(string documentationKey);
        void Remove(string documentationKey);
        void RemoveAt(int index);
        bool Contains(string documentationKey);

        string this[int index] { get; }
    }
}
