/*
 * Marks comparison differences as selected when either side of a difference refers to one of the
 * given database objects; it only ever sets Selected to true and never clears it.
 */
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks
{
    internal class CompareDifferenceSelector : ICompareDifferenceSelector
    {
        public void SelectDifferencesContainingObjects(ICompareDifferences compareDifferences, IEnumerable<DatabaseObjectId> databaseObjectIds)
        {
            // Copying the ids into a HashSet drops duplicates and makes each lookup below constant
            // time.
            var objectIdsToSelect = new HashSet<DatabaseObjectId>(databaseObjectIds);

            foreach (var difference in compareDifferences)
                if (IsDifferenceObjectInSet(difference, objectIdsToSelect))
                    difference.Selected = true;
        }

        private static bool IsDifferenceObjectInSet(ICompareDifference difference, HashSet<DatabaseObjectId> objectIdSet)
        {
            return ObjectExistsAndIsInObjectSet(objectIdSet, difference.ObjectIn1) 
                || ObjectExistsAndIsInObjectSet(objectIdSet, difference.ObjectIn2);
        }

        private static bool ObjectExistsAndIsInObjectSet(HashSet<DatabaseObjectId> objectIdSet, ICompareDatabaseObject objectIn1)
        {
            // A null side means the object is absent there, such as ObjectIn1 for an object found
            // only in the second database, so only the other side can match.
            return objectIn1 != null && objectIdSet.Contains(objectIn1.DatabaseObjectId);
        }
    }
}
