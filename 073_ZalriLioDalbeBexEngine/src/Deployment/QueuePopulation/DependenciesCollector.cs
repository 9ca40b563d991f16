/*
 * Records which schema differences depend on which others. Forward links go into a dictionary the
 * caller passes in and shares, and reverse links for strong dependencies go into a dictionary this
 * instance owns. Every instance overload ends in the Difference-based forms. Those forms normalize
 * both ends through Difference.GetOriginalDifference so keys and set members agree. They record a
 * link only when the original dependency is unselected or has type Different. Callers read reverse
 * links back through the two getters after adding.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation
{
    public class DependenciesCollector
    {
        /// <summary>
        /// Caller-owned map from a dependency to the set of differences that depend on it; it is
        /// changed in place, so the caller sees every addition.
        /// </summary>
        private readonly IDictionary<Difference, HashSet<Difference>> m_Dependencies;
        private readonly Differences m_Differences;

        /// <summary>
        /// Returns the live set of dependencies recorded for a dependent through strong links, or
        /// null when none exist, because TryGetValue leaves the out value at its default.
        /// </summary>
        public ICollection<Difference> GetReverseDependentObjects(Difference difference)
        {
            HashSet<Difference> result;
            m_ReverseDependencies.TryGetValue(difference, out result);
            return result;
        }
        
        public ICollection<Difference> GetReverseDependencies()
        {
            // A live view of every dependent that has at least one strong link, not a copy.
            return m_ReverseDependencies.Keys;
        }

        /// <summary>
        /// Keyed the opposite way to m_Dependencies: from a dependent to the dependencies it was
        /// strongly linked to.
        /// </summary>
        readonly IDictionary<Difference, HashSet<Difference>> m_ReverseDependencies =
            new Dictionary<Difference, HashSet<Difference>>();

        public DependenciesCollector(IDictionary<Difference, HashSet<Difference>> dependencies,
                                     Differences differences)
        {
            m_Dependencies = dependencies;
            m_Differences = differences;
        }

        public void AddDependencyForUi(IDatabaseObject dependency, IDatabaseObject dependedOnBy)
        {
            // Both objects are resolved to their differences through m_Differences before the
            // Difference overload applies its filter.
            AddDependencyForUi(m_Differences.GetDifferenceFromObject(dependency), 
                m_Differences.GetDifferenceFromObject(dependedOnBy));
        }

        public void AddDependencyForUi(IDatabaseObject dependency, Difference dependedOnBy)
        {
            AddDependencyForUi(m_Differences.GetDifferenceFromObject(dependency), dependedOnBy);
        }

        public void AddDependencyForUi(Difference dependency, Difference dependedOnBy)
        {
            Difference originalDependency = Difference.GetOriginalDifference(dependency);
            // A selected dependency is skipped unless its type is Different; for example, a
            // selected dependency A of type Different linked from B still yields m_Dependencies[A]
            // = {B}.
            if (!originalDependency.Selected || originalDependency.Type == DifferenceType.Different)
            {
                HashSet<Difference> dependents;
                if (!m_Dependencies.TryGetValue(originalDependency, out dependents))
                {
                    dependents = new HashSet<Difference>();
                    m_Dependencies.Add(originalDependency, dependents);
                }
                dependents.Add(Difference.GetOriginalDifference(dependedOnBy));
            }
        }

        public void AddDependenciesForUi(Difference dependency, IEnumerable<Difference> dependedOnBy)
        {
            Difference originalDependency = Difference.GetOriginalDifference(dependency);
            if (!originalDependency.Selected || originalDependency.Type == DifferenceType.Different)
            {
                HashSet<Difference> dependents;
                if (!m_Dependencies.TryGetValue(originalDependency, out dependents))
                {
                    // A new set is stored even when dependedOnBy is empty, and repeated entries
                    // collapse because it is a HashSet.
                    dependents = new HashSet<Difference>(dependedOnBy.Select(Difference.GetOriginalDifference));
                    m_Dependencies.Add(originalDependency, dependents);
                }
                else
                {
                    foreach (var d in dependedOnBy)
                    {
                        dependents.Add(Difference.GetOriginalDifference(d));
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the instance methods, this applies no filter and no normalization, and it works
        /// for any key type.
        /// </summary>
        public static void AddDependencyToDictionary<T>(IDictionary<T, HashSet<Difference>> dependencies,
                                                          T dependencyName, Difference dependedOnBy)
        {
            HashSet<Difference> dependents;
            if (!dependencies.TryGetValue(dependencyName, out dependents))
            {
                dependents = new HashSet<Difference>();
                dependencies.Add(dependencyName, dependents);
            }
            dependents.Add(dependedOnBy);
        }

        public void AddStrongDependencyForUi(Difference dependency, Difference dependedOnBy)
        {
            AddDependencyForUi(dependency, dependedOnBy);
            // Forward link first, then reverse; adding A strongly with dependents B and C gives
            // m_Dependencies[A] = {B, C} and reverse entries B to {A} and C to {A}.
            AddReverseStrongDependency(dependency, dependedOnBy);
        }

        public void AddStrongDependencyForUi(IDatabaseObject dependency, IDatabaseObject dependedOnBy)
        {
            AddDependencyForUi(dependency, dependedOnBy);
            AddReverseStrongDependency(m_Differences.GetDifferenceFromObject(dependency),
                m_Differences.GetDifferenceFromObject(dependedOnBy));
        }

        private void AddReverseStrongDependency(Difference dependency, Difference dependedOnBy)
        {
            Difference originalDependency = Difference.GetOriginalDifference(dependency);
            // Same filter as the forward link, checked on the dependency, so a strong link is
            // never half recorded by one side's filter and not the other's.
            if (!originalDependency.Selected || originalDependency.Type == DifferenceType.Different)
            {
                var originalDependedOnBy = Difference.GetOriginalDifference(dependedOnBy);
                HashSet<Difference> dependency2;
                if (!m_ReverseDependencies.TryGetValue(originalDependedOnBy, out dependency2))
                {
                    dependency2 = new HashSet<Difference>();
                    m_ReverseDependencies.Add(originalDependedOnBy, dependency2);
                }
                dependency2.Add(Difference.GetOriginalDifference(dependency));
            }
        }

        public static void TreatAsSelected(Difference dependency)
        {
            Difference originalDependency = Difference.GetOriginalDifference(dependency);
            // Flags both the given difference and its original, so the flag holds whichever of the
            // two is consulted later.
            dependency.SelectedAsDependency = true;
            originalDependency.SelectedAsDependency = true;
        }
    }
}
