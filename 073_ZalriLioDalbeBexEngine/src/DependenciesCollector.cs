/*
 * Builds a map from each difference to the set of differences that depend on it. It writes into a
 * dictionary supplied by the caller and, for strong dependencies only, fills a reverse map held
 * here that points from the depending difference back to what it depends on. Keys and values are
 * the results of Difference.GetOriginalDifference, and the instance methods record an entry only
 * when that original is unselected or of type Equal. The add paths may also set
 * SelectedAsDependency on both the given difference and its original.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces;

namespace ZalriLio.DalbeBex.Engine
{
    public class DependenciesCollector
    {
        /// <summary>
        /// Supplied by the caller and changed in place, so every addition is also visible through
        /// the dictionary passed to the constructor.
        /// </summary>
        private readonly IDictionary<Difference, HashSet<Difference>> m_Dependencies;
        /// <summary>
        /// Filled only through AddStrongDependency; it maps the original depended-on-by difference
        /// to the original dependencies.
        /// </summary>
        private readonly IDictionary<Difference, HashSet<Difference>> m_ReverseDependencies = new Dictionary<Difference, HashSet<Difference>>();

        public DependenciesCollector(IDictionary<Difference, HashSet<Difference>> dependencies)
        {
            m_Dependencies = dependencies;
        }

        /// <summary>
        /// Returns null when the difference has no reverse entry, because TryGetValue leaves the
        /// out value at its default.
        /// </summary>
        public ICollection<Difference> GetReverseDependentObjects(Difference difference)
        {
            HashSet<Difference> dependencies;
            m_ReverseDependencies.TryGetValue(difference, out dependencies);
            return dependencies;
        }

        public ICollection<Difference> GetReverseDependencies()
        {
            // This is a live view of the reverse map's keys, so later additions show up in it.
            return m_ReverseDependencies.Keys;
        }

        public void AddDependency(Difference dependency, Difference dependedOnBy, bool setDependency)
        {
            Difference originalDifference = Difference.GetOriginalDifference(dependency);
            // Differences already selected on their own get no entry unless they are Equal; the
            // flags below are still set when setDependency is true.
            if (!originalDifference.Selected || originalDifference.Type == DifferenceType.Equal)
            {
                HashSet<Difference> dependencies;
                if (!m_Dependencies.TryGetValue(originalDifference, out dependencies))
                {
                    dependencies = new HashSet<Difference>();
                    m_Dependencies.Add(originalDifference, dependencies);
                }
                dependencies.Add(Difference.GetOriginalDifference(dependedOnBy));
            }

            // The flags are set whether or not an entry was recorded above.
            if (setDependency)
            {
                dependency.SelectedAsDependency = true;
                originalDifference.SelectedAsDependency = true;
            }
        }

        private void AddReverseStrongDependency(Difference dependency, Difference dependedOnBy)
        {
            Difference originalDifference = Difference.GetOriginalDifference(dependency);
            // This uses the same filter as the forward map, so a strong dependency lands in both
            // maps or in neither.
            if (!originalDifference.Selected || originalDifference.Type == DifferenceType.Equal)
            {
                Difference originalDependedBy = Difference.GetOriginalDifference(dependedOnBy);
                HashSet<Difference> reverseDependencies;
                if (!m_ReverseDependencies.TryGetValue(originalDependedBy, out reverseDependencies))
                {
                    reverseDependencies = new HashSet<Difference>();
                    m_ReverseDependencies.Add(originalDependedBy, reverseDependencies);
                }
                reverseDependencies.Add(Difference.GetOriginalDifference(dependency));
            }
        }

        public void AddStrongDependency(Difference dependency, Difference dependedOnBy, bool setDependency)
        {
            AddDependency(dependency, dependedOnBy, setDependency);
            // The forward entry and its flags come first, then the reverse entry.
            AddReverseStrongDependency(dependency, dependedOnBy);
        }

        public void AddDependency(Difference dependency, IEnumerable<Difference> dependedOnBy)
        {
            Difference originalDifference = Difference.GetOriginalDifference(dependency);
            if (!originalDifference.Selected || originalDifference.Type == DifferenceType.Equal)
            {
                HashSet<Difference> dependencies;
                if (!m_Dependencies.TryGetValue(originalDifference, out dependencies))
                {
                    // A new key takes the originals of all given differences at once; an existing
                    // set is extended instead, and duplicates collapse in the set.
                    dependencies = new HashSet<Difference>(dependedOnBy.Select(Difference.GetOriginalDifference));
                    m_Dependencies.Add(originalDifference, dependencies);
                }
                else
                {
                    foreach (Difference difference in dependedOnBy)
                    {
                        dependencies.Add(Difference.GetOriginalDifference(difference));
                    }
                }
            }

            // Unlike the single-difference overload, this one always sets the flags, even when no
            // entry was recorded.
            dependency.SelectedAsDependency = true;
            originalDifference.SelectedAsDependency = true;
        }

        /// <summary>
        /// Stores the key and value exactly as given, with no original-difference mapping and no
        /// selection filter; adding the same value twice leaves one copy.
        /// </summary>
        public static void AddDependency<T>(IDictionary<T, HashSet<Difference>> dependencies, T dependencyName, Difference dependedOnBy)
        {
            HashSet<Difference> dependency;
            if (!dependencies.TryGetValue(dependencyName, out dependency))
            {
                dependency = new HashSet<Difference>();
                dependencies.Add(dependencyName, dependency);
            }
            dependency.Add(dependedOnBy);
        }
    }
}
