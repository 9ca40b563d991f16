using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.SqlServer.SharedGUI.Model
{
    public class MRUList<T>
    {
        private readonly int m_Limit;
        private List<T> m_List = new List<T>();

        public MRUList(int limit)
        {
            m_Limit = limit;
        }

        /// <summary>
        /// The initial items are not trimmed to the limit until the next add.
        /// </summary>
        public MRUList(int limit, IEnumerable<T> initial)
        {
            m_List = initial.ToList();
            m_Limit = limit;
        }

        /// <summary>
        /// Inserting first and then calling Distinct keeps the first occurrence, so an existing
        /// item moves to the front. For example, [b, a, c] with a added gives [a, b, c].
        /// </summary>
        public void AddRecentlyUsed(T thing)
        {
            // bump up anything else that was already in the list
            m_List.Insert(0, thing);
            // chop off any duplicates and limit the length
            m_List = m_List.Distinct().Take(m_Limit).ToList();
        }

        public IEnumerable<T> GetRecentlyUsed()
        {
            return m_List;
        }
    }
}
