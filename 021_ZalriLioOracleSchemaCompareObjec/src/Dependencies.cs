using System.Collections;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The dependencies of a database, each held once, enumerated in the order they were added.
    /// </summary>
    public sealed class Dependencies : IDependencies
    {
        private readonly HashSet<Dependency> m_Set = new HashSet<Dependency>();
        private readonly List<Dependency> m_List = new List<Dependency>();

        public void Add(Dependency dependency)
        {
            lock (m_List)
            {
                if (m_Set.Add(dependency))
                    m_List.Add(dependency);
            }
        }

        public void Add(ObjectReference referencing, ObjectReference referenced)
        {
            Add(new Dependency(referencing, referenced));
        }

        public bool Contains(Dependency dependency)
        {
            lock (m_List)
                return m_Set.Contains(dependency);
        }

        public IEnumerator<Dependency> GetEnumerator() => m_List.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
