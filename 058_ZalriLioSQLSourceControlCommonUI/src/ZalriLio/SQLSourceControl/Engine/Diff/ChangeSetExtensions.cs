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
    }
}
