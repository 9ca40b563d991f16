using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The dependencies of a database, each held once, enumerated in the order they were added.
    /// </summary>
    public sealed class Dependencies : IDependencies
    {
        private readonly HashSet<Dependency> m_Set = new HashSet<Dependency>();
        private readonly List<Dependency> m_List = new List<Dependency>();
        // Filled by Populate: each difference mapped to the differences whose objects reference it.
        private readonly Dictionary<ISchemaObjectDifference, List<ISchemaObjectDifference>> m_Dependents =
            new Dictionary<ISchemaObjectDifference, List<ISchemaObjectDifference>>();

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

        public void AddRange(IEnumerable<Dependency> dependencies)
        {
            foreach (var dependency in dependencies)
                Add(dependency);
        }

        public bool Contains(Dependency dependency)
        {
            lock (m_List)
                return m_Set.Contains(dependency);
        }

        /// <summary>
        /// Links the comparison's differences through one side's dependencies (the source's or the
        /// target's); a dependency whose objects have no difference on that side is skipped.
        /// </summary>
        public void Populate(DatabaseComparison comparison, bool source)
        {
            var database = source ? comparison.Source : comparison.Target;
            var differences = new Dictionary<ObjectReference, ISchemaObjectDifference>();
            foreach (ISchemaObjectDifference difference in comparison)
            {
                var obj = source ? difference.ObjectInSource : difference.ObjectInTarget;
                if (obj != null)
                    differences[new ObjectReference(obj)] = difference;
            }

            m_Dependents.Clear();
            foreach (Dependency dependency in database.Dependencies)
            {
                if (differences.TryGetValue(dependency.Referencing, out var referencing) &&
                    differences.TryGetValue(dependency.Referenced, out var referenced))
                {
                    if (!m_Dependents.TryGetValue(referenced, out var dependents))
                        m_Dependents.Add(referenced, dependents = new List<ISchemaObjectDifference>());
                    if (!dependents.Contains(referencing))
                        dependents.Add(referencing);
                }
            }
        }

        /// <summary>
        /// The (dependent, depended on) pairs reached from the given differences, following
        /// dependents of dependents when recursive.
        /// </summary>
        public Set<Tuple<ISchemaObjectDifference, ISchemaObjectDifference>> FindAllDependentObjects(Set<ISchemaObjectDifference> differences, bool recursive)
        {
            var result = new Set<Tuple<ISchemaObjectDifference, ISchemaObjectDifference>>();
            var visited = new HashSet<ISchemaObjectDifference>();
            var pending = new Queue<ISchemaObjectDifference>(differences);
            while (pending.Count > 0)
            {
                var difference = pending.Dequeue();
                if (!visited.Add(difference) || !m_Dependents.TryGetValue(difference, out var dependents))
                    continue;
                foreach (var dependent in dependents)
                {
                    result.AddIfNotExists(Tuple.Create(dependent, difference));
                    if (recursive)
                        pending.Enqueue(dependent);
                }
            }
            return result;
        }

        public Set<Tuple<ISchemaObjectDifference, ISchemaObjectDifference>> FindAllDependentObjects(ISchemaObjectDifference difference)
        {
            return FindAllDependentObjects(new Set<ISchemaObjectDifference> { difference }, true);
        }

        /// <summary>
        /// The pairs of FindAllDependentObjects whose dependent is not included in the deployment.
        /// </summary>
        public Set<Tuple<ISchemaObjectDifference, ISchemaObjectDifference>> FindExcludedDependentObjects(Set<ISchemaObjectDifference> differences)
        {
            return new Set<Tuple<ISchemaObjectDifference, ISchemaObjectDifference>>(
                FindAllDependentObjects(differences, true).Where(pair => !pair.Item1.Include));
        }

        public IEnumerator<Dependency> GetEnumerator() => m_List.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
