using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// The objects the chosen changes depend on, and the conflicts among them.
    /// </summary>
    public interface IDependencies
    {
        /// <summary>
        /// The objects that satisfy the dependencies (written from the callers: the dependencies grid
        /// and the confirmation texts list them).
        /// </summary>
        IEnumerable<DatabaseObjectId> SatisfyingObjects { get; }

        /// <summary>
        /// The changes among the dependencies that conflict with source control.
        /// </summary>
        IEnumerable<IConflictedDifference> ConflictedSatisfyingDifferences { get; }
    }

    public static class DependenciesExtensions
    {
        /// <summary>
        /// True when some conflicting dependency is set to be resolved in another way than the one
        /// given (written from the callers: get latest asks again about those).
        /// </summary>
        public static bool HasConflictsNotResolvedWith(this IDependencies dependencies, Model.Comparison.ThreeDatabase.ConflictResolution resolution)
            => dependencies.ConflictedSatisfyingDifferences.Any(difference => difference.ConflictResolution != resolution);
    }
}
