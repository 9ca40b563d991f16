/*
 * Walks an ISCEnumerable by index from 0 up to the count read at construction, fetching the item
 * from the set on every Current call.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    class SCEnumerator : System.Collections.Generic.IEnumerator<IBindable>
    {
        readonly ISCEnumerable m_Set;
        /// <summary>
        /// Captured once, so items added to or removed from the set afterwards do not change how
        /// far MoveNext goes.
        /// </summary>
        readonly int m_Count;
        int m_Position = -1;

        internal SCEnumerator(ISCEnumerable set)
        {
            m_Set = set;
            m_Count = set.Count;
            Reset();
        }

        public bool MoveNext()
        {
            m_Position++;
            return (m_Position < m_Count);
        }

        public void Dispose()
        {
        }

        public void Reset()
        {
            m_Position = -1;
        }

        public IBindable Current
        {
            get
            {
                // Converts an IndexOutOfRangeException from the set, for instance at position -1
                // before the first MoveNext, into the InvalidOperationException that enumerator
                // callers expect.
                try
                {
                    return m_Set[m_Position];
                }
                catch (System.IndexOutOfRangeException)
                {
                    throw new System.InvalidOperationException();
                }
            }
        }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                try
                {
                    return m_Set[m_Position];
                }
                catch (System.IndexOutOfRangeException)
                {
                    throw new System.InvalidOperationException();
                }
            }
        }
    }
}
