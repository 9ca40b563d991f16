/*
 * Returns the stored value, or default(V), meaning null or zero, when the key is absent instead of
 * throwing.
 */
using System.Collections.Generic;

namespace ZalriLio.InstallerEngine.Project
{
    internal static class DictionaryExtension
    {
        public static V GetValueOrDefault<K,V>(this IDictionary<K, V> dict, K key)
        {
            V value;
            if (!dict.TryGetValue(key, out value))
            {
                return default(V);
            }
            return value;
        }
    }
}
