using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// Written from the callers: the migration script covers the ticked database objects.
    /// </summary>
    public static class ChangeSetExtensions
    {
        public static IEnumerable<IDatabaseObjectIdDifference> GetSelectedSchemaDifferences(this IChangeSet changeSet)
        {
            return changeSet.Changes.OfType<IDatabaseObjectIdDifference>().Where(d => d.Selected);
        }

        /// <summary>Ticks the chosen object changes and only those.</summary>
        public static void SelectDifferences(this IChangeSet changeSet, IEnumerable<IDatabaseObjectIdDifference> chosenDifferences)
        {
            var chosen = new HashSet<IDatabaseObjectIdDifference>(chosenDifferences);
            foreach (var difference in changeSet.Changes.OfType<IDatabaseObjectIdDifference>())
                difference.Selected = chosen.Contains(difference);
        }
    }
}
