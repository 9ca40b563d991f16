using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
    /// <summary>
    /// A read view of items looked up by a string key (for schema objects, their name).
    /// </summary>
    public interface IKeyedCollection<T> : IEnumerable<T>
    {
        int Count { get; }
        T this[string key] { get; }
        bool ContainsKey(string key);
        bool TryGetValue(string key, out T value);
        string GetKey(T item);
    }

    /// <summary>
    /// A keyed collection that also keeps its items in the order they were added.
    /// </summary>
    public interface IOrderedKeyedCollection<T> : IKeyedCollection<T>
    {
        T this[int index] { get; }
    }
}
