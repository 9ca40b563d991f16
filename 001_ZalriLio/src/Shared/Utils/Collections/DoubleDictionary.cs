using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
    /// <summary>
    /// A one-to-one map that can be searched from either side: each key and each value is held
    /// once, so ContainsValue is a lookup like ContainsKey. Adding a key or a value that is
    /// already present throws.
    /// </summary>
    public class DoubleDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> m_Forward = new Dictionary<TKey, TValue>();
        private readonly Dictionary<TValue, TKey> m_Reverse = new Dictionary<TValue, TKey>();

        public void Add(TKey key, TValue value)
        {
            m_Reverse.Add(value, key);
            try
            {
                m_Forward.Add(key, value);
            }
            catch
            {
                m_Reverse.Remove(value);
                throw;
            }
        }

        public bool ContainsKey(TKey key) => m_Forward.ContainsKey(key);

        public bool ContainsValue(TValue value) => m_Reverse.ContainsKey(value);

        public ICollection<TValue> Values => m_Forward.Values;
    }
}
