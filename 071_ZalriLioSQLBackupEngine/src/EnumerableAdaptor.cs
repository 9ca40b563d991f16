/*
 * Exposes a sequence of a concrete type as a sequence of an interface it implements, without
 * copying: each GetEnumerator call wraps a fresh enumerator over the stored sequence, so later
 * changes show through.
 */
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine
{
    public class EnumerableAdaptor<Interface, Class> : IEnumerable<Interface> where Class : Interface
    {
        private readonly IEnumerable<Class> m_List;

        public EnumerableAdaptor(IEnumerable<Class> list)
        {
            m_List = list;
        }

        public IEnumerator<Interface> GetEnumerator()
        {
            return new EnumeratorAdaptor<Interface, Class>(m_List);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new EnumeratorAdaptor<Interface, Class>(m_List);
        }
    }
}
