using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
    /// <summary>An <see cref="IIndexable{T}"/> over a list; the list is not copied.</summary>
    public class IndexableList<T> : IIndexable<T>
    {
        private readonly IList<T> m_List;

        public IndexableList(IList<T> list)
        {
            m_List = list;
        }

        public long Count => m_List.Count;

        public T this[long index] => m_List[(int) index];

        public IEnumerator<T> GetEnumerator() => m_List.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class IndexableListExtensions
    {
        public static IIndexable<T> Wrap<T>(this IList<T> list) => new IndexableList<T>(list);
    }
}
