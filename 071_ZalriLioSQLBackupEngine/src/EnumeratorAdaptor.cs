/*
 * Wraps an enumerator over a concrete type and returns each element typed as the interface; every
 * call is forwarded to the inner enumerator, so MoveNext must come before Current.
 */
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine
{
    public class EnumeratorAdaptor<Interface, Class> : IEnumerator<Interface> where Class : Interface
    {
        private readonly IEnumerator<Class> m_Inner;

        public EnumeratorAdaptor(IEnumerable<Class> list)
        {
            // The inner enumerator is taken here, once per adaptor, so the sequence must not be
            // null.
            m_Inner = list.GetEnumerator();
        }

        public Interface Current
        {
            get { return m_Inner.Current; }
        }

        public void Dispose()
        {
            m_Inner.Dispose();
        }

        object IEnumerator.Current
        {
            get { return m_Inner.Current; }
        }

        public bool MoveNext()
        {
            return m_Inner.MoveNext();
        }

        public void Reset()
        {
            m_Inner.Reset();
        }
    }
}
