using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
    /// <summary>
    /// A dictionary whose keys each hold a collection of values.
    /// </summary>
    public interface IMultiDictionary<TKey, TValue, TValueCollection> : ICollection<KeyValuePair<TKey, TValueCollection>>
        where TValueCollection : ICollection<TValue>
    {
        void Add(TKey key, TValue value);
        void AddKey(TKey key);
        bool ContainsKey(TKey key);
        bool Remove(TKey key);
        bool TryGetValues(TKey key, out ICollection<TValue> value);
        ICollection<TValue> this[TKey key] { get; }
        ICollection<TKey> Keys { get; }
    }
}
