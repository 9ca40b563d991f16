/*
 * Sorts one source/target search property list pair into drop, create or alter entries on the
 * injected SearchPropertyListsChanges, and passes permission work to PermissionChangesCalculator.
 * A null source drops the target and a null target creates the source. A matched pair is mapped,
 * and it is altered only if the two lists are unequal.
 */
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    ///<summary>
    /// SearchPropertyListChangesCalculator calculates what needs to be done to make
    /// two search property lists match.
    ///</summary>
    internal class SearchPropertyListChangesCalculator
    {
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly SearchPropertyListsChanges m_SearchPropertyListsChanges;

        public SearchPropertyListChangesCalculator(PermissionChangesCalculator permissionChangesCalculator, SearchPropertyListsChanges searchPropertyListsChanges)
        {
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_SearchPropertyListsChanges = searchPropertyListsChanges;
        }


        /* Operations:
         * Drop search property lists
         * Create search property lists
         * Alter search property lists
         * Alter permissions
         */
        public void CalculateWork(SearchPropertyList sourceSpl, SearchPropertyList targetSpl, Options options)
        {
            if (sourceSpl == null)
            {
                m_SearchPropertyListsChanges.SearchPropertyListsToDrop.AddIfNotExists(targetSpl);
                return;
            }
            if (targetSpl == null)
            {
                m_SearchPropertyListsChanges.SearchPropertyListsToCreate.AddIfNotExists(sourceSpl);
                // The list is new, so the after-create permission call is used instead of a
                // source/target comparison.
                m_PermissionChangesCalculator.AlterPermissionsAfterCreate(sourceSpl, options);
                return;
            }

            // This is written before the equality check, so every matched pair is mapped whether
            // or not an alter is queued.
            m_SearchPropertyListsChanges.SearchPropertyListTargets[sourceSpl] = targetSpl;
            // The options are used as given, without the IgnoreExtendedProperties or
            // IgnorePermissions additions that the event notification, service binding and service
            // comparisons make.
            if (!sourceSpl.Equals(targetSpl, options))
            {
                m_SearchPropertyListsChanges.SearchPropertyListsToAlter.AddIfNotExists(sourceSpl);
            }

            // Do Permissions
            m_PermissionChangesCalculator.AlterPermissions(sourceSpl, targetSpl, options);
        }
    }
}
