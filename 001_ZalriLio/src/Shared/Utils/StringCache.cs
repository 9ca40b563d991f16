using System;
using System.Collections.Concurrent;

namespace ZalriLio.Shared.Utils
{
    /// <summary>
    /// For use when inflating objects.  Initialise one of these and pass a reference to it
    /// to the objects you're inflating.  Remember to store a reference to it in the object
    /// for deserialisation callback use.
    /// Cache strings as they're inflated and re-use existing strings rather than making a new object.
    /// Overriding Equals is not sufficient to make the DataContractSerialiser reuse an existing string.
    /// Copying this into a future version might not be sufficient either. Test, test, test.
    /// </summary>
    public class StringCache
    {
        /// <summary>
        /// Zero or a negative value means there is no length limit.
        /// </summary>
        private readonly int m_LengthLimit;
        private readonly ConcurrentDictionary<string, string> m_StringCache = new ConcurrentDictionary<string, string>();

        public StringCache(int lengthLimit)
        {
            m_LengthLimit = lengthLimit;
        }

        public void Cache(object[] data, int length)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            if (length > data.Length)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            for (int i = 0; i < length; i++)
            {
                // Only the first length entries are replaced in place. Entries that are not
                // strings are left as they are.
                data[i] = Cache(data[i]);
            }
        }

        public object Cache(object obj)
        {
            var asString = obj as string;
            if (null == asString)
            {
                return obj;
            }

            return Cache(asString);
        }

        public string Cache(string str)
        {
            if (null == str)
            {
                return null;
            }

            // Avoid wasting time by adding stuff already interned.
            var existingIntern = string.IsInterned(str);
            if (null != existingIntern)
            {
                string removed;
                m_StringCache.TryRemove(existingIntern, out removed);
                return existingIntern;
            }

            // One way to try and manage memory usage in this.
            if (m_LengthLimit > 0 && str.Length > m_LengthLimit)
            {
                return str;
            }

            // For the primary thread, need to handle contested case too.
            if (!m_StringCache.TryGetValue(str, out var cachedString))
            {
                m_StringCache.TryAdd(str, str);
                return str;
            }

            return cachedString;
        }
    }
}
