/*
 * Works out search property list changes between a source and a target database and queues them in
 * SearchPropertyListsChanges. A missing source means drop. A missing target means create, with
 * permissions handled as for a new object. A pair present on both sides is mapped source to
 * target, queued for alter only if the two differ under the current options, and always has its
 * permissions diffed. No extended-property step is taken for these lists.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.QueuePopulation;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    internal class SearchPropertyListChangesCalculator : IChangesCalculator
    {
        private readonly Messages m_Warnings;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly SearchPropertyListsChanges m_SearchPropertyListsChanges;
        private readonly Options m_Options;
        private readonly IFeatureChecker m_TargetFeatures;

        public SearchPropertyListChangesCalculator(Messages warnings, SearchPropertyListsChanges searchPropertyListsChanges, PermissionChangesCalculator permissionChangesCalculator, Options options, IFeatureChecker targetFeatures)
        {
            m_Warnings = warnings;
            m_SearchPropertyListsChanges = searchPropertyListsChanges;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_Options = options;
            m_TargetFeatures = targetFeatures;
        }

        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
        {
            var sourceSpl = sourceObject as SearchPropertyList;
            var targetSpl = targetObject as SearchPropertyList;

            // The blocking warning does not return here, so the drop, create or alter below is
            // still queued alongside the message. This differs from the Service Broker
            // calculators, which stop after warning.
            if (!m_TargetFeatures.SupportsSearchPropertyLists)
            {
                m_Warnings.Add(new Message("TargetUnsupportedSearchPropertyList", "Search Property List not supported", (sourceSpl ?? targetSpl), WarningSeverity.Blocking, "The search property list {0} is not supported in the target database version.", sourceSpl?.FullyQualifiedName ?? targetSpl.FullyQualifiedName));
            }

            if (sourceSpl == null)
            {
                QueueObjectForDrop(targetSpl);  // source null, so drop from target
                return;
            }

            if (targetSpl == null)
            {
                QueueObjectForCreate(sourceSpl);  // target null, so create in target
                return;
            }

            QueueObjectForAlter(sourceSpl, targetSpl);
        }

        private void QueueObjectForDrop(SearchPropertyList targetSpl)
        {
            m_SearchPropertyListsChanges.SearchPropertyListsToDrop.AddIfNotExists(targetSpl);
        }

        private void QueueObjectForCreate(SearchPropertyList sourceSpl)
        {
            m_SearchPropertyListsChanges.SearchPropertyListsToCreate.AddIfNotExists(sourceSpl);
            // Permissions go through the after-create call, since no target list exists to diff
            // them against.
            m_PermissionChangesCalculator.AlterPermissionsAfterCreate(sourceSpl);
        }

        private void QueueObjectForAlter(SearchPropertyList sourceSpl, SearchPropertyList targetSpl)
        {
            // The mapping is recorded before the equality test, so every matched pair has an entry
            // whether or not it ends up altered.
            m_SearchPropertyListsChanges.SearchPropertyListTargets[sourceSpl] = targetSpl;

            if (!sourceSpl.Equals(targetSpl, m_Options))
            {
                m_SearchPropertyListsChanges.SearchPropertyListsToAlter.AddIfNotExists(sourceSpl);
            }

            // Runs whether or not the list was queued for alter, so permissions are diffed for
            // every matched pair.
            m_PermissionChangesCalculator.ProcessPermissions(sourceSpl, targetSpl);
        }
    }
}
