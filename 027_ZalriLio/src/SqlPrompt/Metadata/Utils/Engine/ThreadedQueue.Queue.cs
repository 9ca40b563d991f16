using System.Collections.Generic;
using System.Threading;

namespace ZalriLio.SqlPrompt.Metadata.Utils.Engine
{
    /// <summary>
    /// The queue between ThreadedQueue's producer thread and its consumer. Enqueue waits while
    /// Capacity items are held and throws QueueAdandonedException once the consumer has abandoned
    /// the queue; DequeueAll(true) waits for items and returns an empty array only after Close.
    /// </summary>
    public sealed class ThreadedQueue<T>
    {
        private readonly Queue<T> m_Items = new Queue<T>();
        private bool m_Closed;
        private bool m_Abandoned;

        /// <summary>
        /// Zero or less means no limit.
        /// </summary>
        public int Capacity { get; set; }

        public void Enqueue(T item)
        {
            lock (m_Items)
            {
                while (!m_Abandoned && Capacity > 0 && m_Items.Count >= Capacity)
                {
                    Monitor.Wait(m_Items);
                }
                if (m_Abandoned)
                {
                    throw new QueueAdandonedException();
                }
                m_Items.Enqueue(item);
                Monitor.PulseAll(m_Items);
            }
        }

        public void Close()
        {
            lock (m_Items)
            {
                m_Closed = true;
                Monitor.PulseAll(m_Items);
            }
        }

        public void Abandon()
        {
            lock (m_Items)
            {
                m_Abandoned = true;
                m_Items.Clear();
                Monitor.PulseAll(m_Items);
            }
        }

        public T[] DequeueAll(bool wait)
        {
            lock (m_Items)
            {
                while (wait && m_Items.Count == 0 && !m_Closed && !m_Abandoned)
                {
                    Monitor.Wait(m_Items);
                }
                var items = m_Items.ToArray();
                m_Items.Clear();
                Monitor.PulseAll(m_Items);
                return items;
            }
        }
    }
}
