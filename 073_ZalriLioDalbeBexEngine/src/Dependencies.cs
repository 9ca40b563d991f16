using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.Dependencies;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// The dependencies found while registering a database, as pairs of object ids: the key
    /// depends on the value (a view on the table it selects from, a procedure on a function).
    /// </summary>
    public sealed class DependenciesBuilder : IEnumerable<KeyValuePair<int, int>>
    {
        private readonly List<KeyValuePair<int, int>> m_Dependencies = new List<KeyValuePair<int, int>>();
        private readonly HashSet<KeyValuePair<int, int>> m_Known = new HashSet<KeyValuePair<int, int>>();

        public DependenciesBuilder()
        {
        }

        internal DependenciesBuilder(NullableBinaryReader reader)
        {
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                Add(reader.ReadInt32(), reader.ReadInt32());
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(m_Dependencies.Count);
            foreach (var pair in m_Dependencies)
            {
                writer.Write(pair.Key);
                writer.Write(pair.Value);
            }
        }

        /// <summary>
        /// Records that the object with id <paramref name="dependant"/> depends on the object with
        /// id <paramref name="dependency"/>; a pair already recorded, or an object on itself, is
        /// not recorded again.
        /// </summary>
        public void Add(int dependant, int dependency)
        {
            var pair = new KeyValuePair<int, int>(dependant, dependency);
            if (dependant == dependency || !m_Known.Add(pair))
                return;
            m_Dependencies.Add(pair);
        }

        public int Count => m_Dependencies.Count;

        public DependenciesGraph CreateGraph(Database database)
        {
            return new DependenciesGraph(m_Dependencies);
        }

        public IEnumerator<KeyValuePair<int, int>> GetEnumerator()
        {
            return m_Dependencies.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The object dependencies of a database in the form the older deployment code reads them.
    /// </summary>
    public sealed class Dependencies
    {
        private readonly DependenciesGraph m_Graph;
        // The ids GetUnresetChildren has given since the last ResetNodes.
        private readonly HashSet<int> m_Reached = new HashSet<int>();

        internal Dependencies(DependenciesGraph graph)
        {
            m_Graph = graph;
        }

        public ICollection<int> GetParents(int id)
        {
            return m_Graph.GetParents(id);
        }

        public ICollection<int> GetShallowParents(int id)
        {
            return m_Graph.GetShallowParents(id);
        }

        public ICollection<int> GetChildren(int id)
        {
            return m_Graph.GetChildren(id);
        }

        public void ResetNodes()
        {
            m_Reached.Clear();
        }

        /// <summary>
        /// The children of the id that no call has given since the last <see cref="ResetNodes"/>,
        /// so a walk over several ids meets each child once.
        /// </summary>
        public ICollection<int> GetUnresetChildren(int id)
        {
            return m_Graph.GetChildren(id).Where(m_Reached.Add).ToList();
        }

        /// <summary>
        /// The ids of the map in dependency order: each object after those it depends on.
        /// </summary>
        public ArrayList OrderedList(Hashtable idMap)
        {
            return new ArrayList(m_Graph.SortByDependency(idMap.Keys.Cast<int>()).ToList());
        }
    }
}

namespace ZalriLio.DalbeBex.Engine.Model.Dependencies
{
    /// <summary>
    /// The dependencies between the objects of a database, by object id. An object's parents are
    /// the objects it depends on (directly for the shallow parents, or through others); its
    /// children are the objects that depend on it.
    /// </summary>
    public sealed class DependenciesGraph
    {
        private readonly Dictionary<int, HashSet<int>> m_Parents = new Dictionary<int, HashSet<int>>();
        private readonly Dictionary<int, HashSet<int>> m_Children = new Dictionary<int, HashSet<int>>();

        internal DependenciesGraph(IEnumerable<KeyValuePair<int, int>> dependencies)
        {
            foreach (var pair in dependencies)
            {
                Edges(m_Parents, pair.Key).Add(pair.Value);
                Edges(m_Children, pair.Value).Add(pair.Key);
            }
        }

        private static HashSet<int> Edges(Dictionary<int, HashSet<int>> edges, int id)
        {
            HashSet<int> set;
            if (!edges.TryGetValue(id, out set))
            {
                set = new HashSet<int>();
                edges.Add(id, set);
            }
            return set;
        }

        public ICollection<int> GetShallowParents(int id)
        {
            HashSet<int> set;
            return m_Parents.TryGetValue(id, out set) ? (ICollection<int>)set.ToList() : new List<int>();
        }

        public ICollection<int> GetParents(int id)
        {
            return Reach(m_Parents, id);
        }

        public ICollection<int> GetChildren(int id)
        {
            return Reach(m_Children, id);
        }

        // Everything reachable from the id along the edges, without the id itself; cycles end
        // where an object is met again.
        private static ICollection<int> Reach(Dictionary<int, HashSet<int>> edges, int id)
        {
            var found = new HashSet<int>();
            var pending = new Stack<int>();
            pending.Push(id);
            while (pending.Count > 0)
            {
                HashSet<int> next;
                if (!edges.TryGetValue(pending.Pop(), out next))
                    continue;
                foreach (var other in next)
                {
                    if (other != id && found.Add(other))
                        pending.Push(other);
                }
            }
            return found;
        }

        /// <summary>
        /// The ids ordered so that each comes after the ids (among those given) it depends on;
        /// ids in a cycle keep their given order.
        /// </summary>
        public IEnumerable<int> SortByDependency(IEnumerable<int> ids)
        {
            var given = ids.ToList();
            var wanted = new HashSet<int>(given);
            var done = new HashSet<int>();
            var visiting = new HashSet<int>();
            var result = new List<int>();
            foreach (var id in given)
                Visit(id, wanted, done, visiting, result);
            return result;
        }

        private void Visit(int id, HashSet<int> wanted, HashSet<int> done, HashSet<int> visiting, List<int> result)
        {
            if (done.Contains(id) || !visiting.Add(id))
                return;
            HashSet<int> parents;
            if (m_Parents.TryGetValue(id, out parents))
            {
                foreach (var parent in parents.Where(wanted.Contains))
                    Visit(parent, wanted, done, visiting, result);
            }
            visiting.Remove(id);
            done.Add(id);
            result.Add(id);
        }
    }
}
