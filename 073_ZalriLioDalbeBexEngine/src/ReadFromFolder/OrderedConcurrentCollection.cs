/*
 * Lets producers add values under keys in any order from any thread, while a single consumer
 * receives them in the key order given at construction. The consumer waits for each key in turn,
 * waking on each Add or every 100 ms to check cancellation, and removes the entry once it arrives.
 * Keys outside the list are stored but never yielded.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    class OrderedConcurrentCollection<TKey, TValue>
    {
        readonly IList<TKey> m_SortedKeys;
        readonly EventWaitHandle m_AddedNotifier = new AutoResetEvent(false);
        readonly CancellationToken m_CancellationToken;
        readonly TimeSpan m_MaxCancelResponseTime = TimeSpan.FromMilliseconds(100);
        readonly ConcurrentDictionary<TKey, TValue> m_Dictionary;

        public OrderedConcurrentCollection(IEnumerable<TKey> orderedKeys, CancellationToken cancellationToken)
        {
            m_SortedKeys = orderedKeys.ToList();
            m_Dictionary = new ConcurrentDictionary<TKey, TValue>();
            m_CancellationToken = cancellationToken;
        }

        public void Add(TKey key, TValue value)
        {
            // A second Add for the same key overwrites the value not yet taken.
            m_Dictionary[key] = value;
            m_AddedNotifier.Set();
        }

        public IEnumerable<TValue> GetConsumingEnumerable()
        {
            return m_SortedKeys.Select(WaitToRemove);
        }

        TValue WaitToRemove(TKey key)
        {
            while (!m_Dictionary.ContainsKey(key))
            {
                // The timeout bounds how long cancellation goes unnoticed; a signal for some other
                // key just repeats the check.
                m_AddedNotifier.WaitOne(m_MaxCancelResponseTime);
                m_CancellationToken.ThrowIfCancellationRequested();
            }
            TValue removed;
            var success = m_Dictionary.TryRemove(key, out removed);            
            Aver.True(success,
                      "Race condition detected: GetConsumingEnumerable must only be called by a single consumer thread");
            return removed;
        }
    }
}
