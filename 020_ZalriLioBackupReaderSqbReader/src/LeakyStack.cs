/*
 * Bounded last-in-first-out store shared between threads. Every member locks one monitor. Push
 * adds at the front and, once the count passes the limit, drops the oldest item at the back. Pop
 * blocks until an item exists. ExtentProvider uses it both for read-ahead requests, where stale
 * ones fall off, and for its buffer pools.
 */
using System.Collections.Generic;
using System.Threading;

namespace ZalriLio.BackupReader.SqbReader
{
    /// <summary>
    /// A thread-safe stack which can lose the last element, or simply be empty (discards items if full already)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    sealed internal class LeakyStack<T>
    {
        private LinkedList<T> m_List;
        /// <summary>
        /// Kept equal to m_List.Count; every add or remove updates both under the lock.
        /// </summary>
        private int m_Items;
        private int m_MaxSize;

        private object m_Monitor = new object();

        public LeakyStack(int maxSize)
        {
            m_List = new LinkedList<T>();
            m_Items = 0;
            m_MaxSize = maxSize;
        }

        public void Push(T item)
        {
            lock (m_Monitor)
            {
                m_List.AddFirst(item);
                m_Items++;
                // Overflow discards the oldest entry: with max size 2, pushing A, B, C leaves C
                // then B, and A is lost.
                if (m_Items > m_MaxSize)
                {
                    m_List.RemoveLast();
                    m_Items--;
                }

                // Wakes every thread waiting in Pop; each rechecks m_Items, so extra wakeups do no
                // harm.
                Monitor.PulseAll(m_Monitor);
            }
        }

        public T Pop()
        {
            lock (m_Monitor)
            {
                // Looping rather than a single wait copes with another waiter taking the item
                // first after the same pulse.
                while (m_Items == 0)
                {
                    Monitor.Wait(m_Monitor);
                }

                T item = m_List.First.Value;

                m_List.RemoveFirst();
                m_Items--;

                return item;
            }
        }

        /// <summary>
        /// Returns default(T) when empty; for reference types that null is indistinguishable from a
        /// pushed null.
        /// </summary>
        public T TryPop()
        {
            lock (m_Monitor)
            {
                if (m_Items > 0)
                {
                    T item = m_List.First.Value;

                    m_List.RemoveFirst();
                    m_Items--;

                    return item;
                }
                else
                {
                    return default(T);
                }
            }
        }

        public T Peek()
        {
            lock (m_Monitor)
            {
                if (m_Items > 0)
                {
                    return m_List.First.Value;
                }
                else
                {
                    return default(T);
                }
            }
        }

        public bool Contains(T item)
        {
            lock (m_Monitor)
            {
                return m_List.Contains(item);
            }
        }

        /// <summary>
        /// Returns true if the item was removed, false if it didn't exist.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Remove(T item)
        {
            lock (m_Monitor)
            {
                // LinkedList.Remove deletes only the first matching node, so a duplicate stays and
                // the count drops by one.
                bool found = m_List.Remove(item);
                if (found)
                {
                    m_Items--;
                }
                return found;
            }
        }

        public int Count
        {
            get
            {
                lock (m_Monitor)
                {
                    return m_Items;
                }
            }
        }
    }
}
