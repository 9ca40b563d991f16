using System.Collections.Generic;
using System.Threading;

namespace ZalriLio.BackupReader.SqbReader
{
    /// <summary>
    /// A small most-recently-used cache of values that take work to produce. A caller that finds
    /// a key missing claims the work (BeginWork, GetOrBeginWork), produces the value and hands it
    /// in (EndWork) or gives up (AbortedWork); other callers asking for that key meanwhile wait.
    /// </summary>
    sealed internal class CacheManager<TKey, TValue> where TValue : class
    {
        public delegate void EvictionNotification(TKey key, TValue value);

        public delegate void RetrievedNotification(TKey key, TValue value);

        private readonly int m_Capacity;
        private readonly EvictionNotification m_Evicted;
        private readonly RetrievedNotification m_Retrieved;

        // most recently used first
        private readonly LinkedList<KeyValuePair<TKey, TValue>> m_Entries = new LinkedList<KeyValuePair<TKey, TValue>>();
        private readonly HashSet<TKey> m_InWork = new HashSet<TKey>();
        private readonly object m_Monitor = new object();

        public CacheManager(int capacity, EvictionNotification evicted, RetrievedNotification retrieved)
        {
            m_Capacity = capacity;
            m_Evicted = evicted;
            m_Retrieved = retrieved;
        }

        /// <summary>
        /// Claims the work of producing the value for key. Returns false when the value is already
        /// cached, or (unless waitForOtherWork) when another caller is producing it.
        /// </summary>
        public bool BeginWork(TKey key, bool waitForOtherWork, bool skipIfCached)
        {
            lock (m_Monitor)
            {
                while (m_InWork.Contains(key))
                {
                    if (!waitForOtherWork)
                    {
                        return false;
                    }
                    Monitor.Wait(m_Monitor);
                }

                if (skipIfCached && Find(key) != null)
                {
                    return false;
                }

                m_InWork.Add(key);
                return true;
            }
        }

        /// <summary>
        /// Returns the cached value for key (telling the retrieved handler), or null after claiming
        /// the work of producing it.
        /// </summary>
        public TValue GetOrBeginWork(TKey key)
        {
            lock (m_Monitor)
            {
                while (m_InWork.Contains(key))
                {
                    Monitor.Wait(m_Monitor);
                }

                LinkedListNode<KeyValuePair<TKey, TValue>> node = Find(key);
                if (node != null)
                {
                    m_Entries.Remove(node);
                    m_Entries.AddFirst(node);
                    m_Retrieved(key, node.Value.Value);
                    return node.Value.Value;
                }

                m_InWork.Add(key);
                return null;
            }
        }

        public void EndWork(TKey key, TValue value)
        {
            lock (m_Monitor)
            {
                m_InWork.Remove(key);
                LinkedListNode<KeyValuePair<TKey, TValue>> old = Find(key);
                if (old != null)
                {
                    m_Entries.Remove(old);
                    m_Evicted(old.Value.Key, old.Value.Value);
                }
                m_Entries.AddFirst(new KeyValuePair<TKey, TValue>(key, value));
                while (m_Entries.Count > m_Capacity)
                {
                    KeyValuePair<TKey, TValue> last = m_Entries.Last.Value;
                    m_Entries.RemoveLast();
                    m_Evicted(last.Key, last.Value);
                }
                Monitor.PulseAll(m_Monitor);
            }
        }

        public void AbortedWork(TKey key)
        {
            lock (m_Monitor)
            {
                m_InWork.Remove(key);
                Monitor.PulseAll(m_Monitor);
            }
        }

        private LinkedListNode<KeyValuePair<TKey, TValue>> Find(TKey key)
        {
            for (LinkedListNode<KeyValuePair<TKey, TValue>> node = m_Entries.First; node != null; node = node.Next)
            {
                if (EqualityComparer<TKey>.Default.Equals(node.Value.Key, key))
                {
                    return node;
                }
            }
            return null;
        }
    }
}
