/*
 * Rejects any difference that touches the same object as a difference the user left unselected. An
 * object is matched by its type and its fully qualified name, and either side of the difference
 * can cause the exclusion.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.ComparisonInterfaces.TSql;

namespace ZalriLio.DalbeBex.Engine.MigrationBlocks
{
    public class ExcludeUnselectedDifferenceFilterer : IDifferenceFilterer
    {
        private readonly IEnumerable<IDatabaseObjectDifference<ITSqlObject>> m_UnselectedDifferences;

        public ExcludeUnselectedDifferenceFilterer(IEnumerable<IDatabaseObjectDifference<ITSqlObject>> differences)
        {
            // Where is deferred, so the Selected flags are checked each time the filter is queried
            // rather than only once at construction.
            m_UnselectedDifferences = differences.Where(x => ((IDifference) x).Selected == false);
        }

        public bool ShouldIncludeInDeployment(IDatabaseObjectDifference<ITSqlObject> difference)
        {
            return ShouldNotExcludeFromDeployment(difference);
        }

        private bool ShouldNotExcludeFromDeployment(IDatabaseObjectDifference<ITSqlObject> difference)
        {
            return ShouldNotExcludeObject(difference.ObjectIn1) && ShouldNotExcludeObject(difference.ObjectIn2);
        }

        private bool ShouldNotExcludeObject(ITSqlObject tSqlObject)
        {
            // A missing side, as when an object exists in only one database, never causes
            // exclusion on its own.
            return tSqlObject == null || ShouldIncludeThisObject(tSqlObject);
        }

        private bool ShouldIncludeThisObject(ITSqlObject tSqlObject)
        {
            // Each unselected difference is represented by ObjectIn1, or by ObjectIn2 when
            // ObjectIn1 is null.
            return !m_UnselectedDifferences.Select(x => x.ObjectIn1 ?? x.ObjectIn2).Any(x => x.ObjectType == tSqlObject.ObjectType && x.FullyQualifiedName == tSqlObject.FullyQualifiedName);
        }
    }
}
