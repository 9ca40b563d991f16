/*
 * Holds state shared by reading and writing: a two-way map between binding keys and small integer
 * IDs, and progress reporting back to the DatabaseSerializer.
 */
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    internal abstract class SerializerStateBase
    {
        private readonly DatabaseSerializer m_Serializer;
        private readonly uint m_ObjectCount;
        private uint m_ProcessedCount;
        private int m_LastPercent = -1;
        private readonly Dictionary<object, int> m_BindingKeysByKey;
        private readonly Dictionary<int, object> m_BindingKeysById;

        protected SerializerStateBase(DatabaseSerializer serializer, uint objectCount)
        {
            m_Serializer = serializer;
            m_ObjectCount = objectCount;
            m_BindingKeysByKey = new Dictionary<object, int>();
            m_BindingKeysById = new Dictionary<int, object>();
        }

        /// <summary>
        /// A new key gets the current dictionary size as its ID, so the first distinct key gets 0
        /// and the next gets 1, while a repeated key returns its existing ID.
        /// </summary>
        public int GetBindingKeyUniqueId(object bindingKey)
        {
            int id;
            if (!m_BindingKeysByKey.TryGetValue(bindingKey, out id))
            {
                id = m_BindingKeysByKey.Count;
                m_BindingKeysByKey.Add(bindingKey, id);
                m_BindingKeysById.Add(id, bindingKey);
            }
            return id;
        }

        /// <summary>
        /// An unknown ID gets a fresh placeholder object, so every request for that ID during the
        /// pass returns the same object.
        /// </summary>
        public object GetBindingKey(int id)
        {
            object key;
            if (!m_BindingKeysById.TryGetValue(id, out key))
            {
                key = new object();
                m_BindingKeysByKey.Add(key, id);
                m_BindingKeysById.Add(id, key);
            }
            return key;
        }

        public void ObjectProcessed()
        {
            // Integer math truncates: with 200 objects the third call gives 300 / 200 = 1 percent.
            // Status is sent only when this whole number changes, and the starting value of -1
            // makes the first call always report, even at 0. An objectCount of 0 makes the
            // division throw.
            int percent = (int)(++m_ProcessedCount * 100u / m_ObjectCount);
            if (percent != m_LastPercent)
            {
                m_Serializer.StatusMessage(percent);
                m_LastPercent = percent;
            }
        }
    }
}
