using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Metadata.Collections
{
    /// <summary>
    /// A set that may be added to, removed from and enumerated from several threads at once; an
    /// item already in the set is not added twice. Enumeration sees a moment's contents and does
    /// not throw when the set changes meanwhile.
    /// </summary>
    public sealed class ConcurrentSet<T> : IEnumerable<T>
    {
        private readonly ConcurrentDictionary<T, byte> _items = new ConcurrentDictionary<T, byte>();

        public void Add(T item)
        {
            _items.TryAdd(item, 0);
        }

        public void Remove(T item)
        {
            _items.TryRemove(item, out _);
        }

        public IEnumerator<T> GetEnumerator() => _items.Keys.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
