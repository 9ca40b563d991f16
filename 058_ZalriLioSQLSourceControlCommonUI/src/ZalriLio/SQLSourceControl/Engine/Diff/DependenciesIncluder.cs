using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.Compare;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// Finds the changes the chosen ones depend on but that were left out, and asks the user
    /// whether they go along (written from the callers: the dependencies are those the compare
    /// engine's work found for the built differences, kept when they are among the changes listed).
    /// </summary>
    public abstract class DependenciesIncluder
    {
        /// <summary>
        /// True with an empty list when nothing is left out; otherwise the user's answer, with the
        /// objects that were offered.
        /// </summary>
        public bool ConfirmDependenciesIfAny(ICompareWork work, IEnumerable<IDifference> changes, bool caseSensitive, out IEnumerable<DatabaseObjectId> dependencyObjectIds)
        {
            var comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            var listed = changes.ToList();
            var ids = ((CompareWork)work).Work.Dependencies.Keys.Where(d => !d.Selected)
                .Select(d => d.ObjectIn1 ?? d.ObjectIn2)
                .Where(o => listed.Any(c => string.Equals(c.OwnerName, o.Owner, comparison) && string.Equals(c.ObjectName, o.Name, comparison)))
                .Select(o => new DatabaseObjectId(o.Name, o.Owner, o.ObjectType)).Distinct().ToList();
            dependencyObjectIds = ids;
            return ids.Count == 0 || Confirm(new IncludedDependencies(ids));
        }

        protected abstract bool Confirm(IDependencies dependencies);

        private class IncludedDependencies : IDependencies
        {
            public IncludedDependencies(IEnumerable<DatabaseObjectId> objects)
            {
                SatisfyingObjects = objects;
            }

            public IEnumerable<DatabaseObjectId> SatisfyingObjects { get; }

            /// <summary>A migration script compares the database with source control only: no conflicts.</summary>
            public IEnumerable<IConflictedDifference> ConflictedSatisfyingDifferences => Enumerable.Empty<IConflictedDifference>();
        }
    }
}
