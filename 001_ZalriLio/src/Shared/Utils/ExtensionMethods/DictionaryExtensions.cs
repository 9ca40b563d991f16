using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.ExtensionMethods
{
    /// <summary>
    /// Dictionary helpers used by the Oracle parts.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// The value stored under key, or defaultValue when the key is absent.
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
        {
            return dictionary.TryGetValue(key, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// The value stored under key, or the type's default when the key is absent.
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.GetValueOrDefault(key, default(TValue));
        }

        /// <summary>
        /// Adds each pair of items (none when items is null); a key already present throws.
        /// </summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> items)
        {
            if (items == null)
                return;
            foreach (var item in items)
                dictionary.Add(item.Key, item.Value);
        }
    }
}

namespace ZalriLio.Shared.Utils.ExtensionMethods
{
    /// <summary>
    /// Membership test written as value.In(a, b, ...).
    /// </summary>
    public static class InExtensions
    {
        public static bool In<T>(this T value, params T[] values)
        {
            return System.Array.IndexOf(values, value) >= 0;
        }
    }
}
