/*
 * Decides how a service binding pair is deployed and records the work in ServiceBindingsChanges.
 * After the Service Broker check and the missing-side cases, MustRebuild compares the two remote
 * service values under the current options. That result, or the script-actions flag, selects the
 * compare path; otherwise the target binding is dropped and the source recreated. On the compare
 * path, general attributes are compared with permissions and extended properties ignored, choosing
 * between a full alter and a sub-object-only update. Both of those branches diff permissions and
 * extended properties against the target.
 */
using System;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.SQL;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.QueuePopulation;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    internal class ServiceBindingChangesCalculator : IChangesCalculator
    {
        private readonly Messages m_Warnings;
        private readonly ServiceBindingsChanges m_ServiceBindingsChanges;
        private readonly PermissionChangesCalculator m_PermissionChangeCalculator;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly Options m_Options;
        private readonly IFeatureChecker m_TargetFeatures;
        /// <summary>
        /// Set at construction. When true, a matched pair always takes the compare path rather than
        /// drop and create, whatever the remote services are.
        /// </summary>
        private readonly bool m_GeneratingScriptActions;

        public ServiceBindingChangesCalculator(Messages warnings, ServiceBindingsChanges serviceBindingsChanges, PermissionChangesCalculator permissionChangeCalculator, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, Options options, IFeatureChecker targetFeatures, bool generatingScriptActions)
        {
            m_Warnings = warnings;
            m_ServiceBindingsChanges = serviceBindingsChanges;
            m_PermissionChangeCalculator = permissionChangeCalculator;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_Options = options;
            m_TargetFeatures = targetFeatures;
            m_GeneratingScriptActions = generatingScriptActions;
        }

        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
        {
            var sourceServiceBinding = sourceObject as ServiceBinding;
            var targetServiceBinding = targetObject as ServiceBinding;

            // As in the service calculator, this warning returns, so no work is queued for an
            // unsupported target.
            if (!m_TargetFeatures.SupportsServiceBroker)
            {
                m_Warnings.Add(new Message("TargetUnsupportedServiceBinding", "Service binding not supported", (sourceServiceBinding ?? targetServiceBinding), WarningSeverity.Blocking, "The service binding {0} is not supported in the target database version.", sourceServiceBinding?.FullyQualifiedName ?? targetServiceBinding.FullyQualifiedName));
                return;
            }

            if (sourceServiceBinding == null)
            {
                QueueObjectForDrop(targetServiceBinding);  // source null, so drop from target
                return;
            }

            if (targetServiceBinding == null)
            {
                QueueObjectForCreate(sourceServiceBinding);  // target null, so create in target
                return;
            }

            // Example: remote services that are identical under m_Options give true and take the
            // compare path. Different remote services with m_GeneratingScriptActions false fall to
            // the drop and create in the else branch.
            var mustRebuild = MustRebuild(sourceServiceBinding, targetServiceBinding);
            if(mustRebuild||m_GeneratingScriptActions) 
            {
                bool sameGeneralAttributes = sourceServiceBinding.Equals(targetServiceBinding, m_Options.Plus(Options.IgnoreExtendedProperties, Options.IgnorePermissions)); // we'll compare permissions and extendedproperties separately
                // When only permissions or extended properties differ, the binding itself is not
                // queued for alter; only its sub-objects are.
                if (!sameGeneralAttributes)
                {
                    QueueObjectForAlter(sourceServiceBinding, targetServiceBinding);
                }
                else
                {
                    QueueSubObjectsForAlter(sourceServiceBinding, targetServiceBinding);
                }
            }
            else
            {
                // The create call handles the source's permissions through the after-create call
                // and its extended properties against null, so nothing is diffed against the
                // dropped target.
                QueueObjectForDrop(targetServiceBinding);
                QueueObjectForCreate(sourceServiceBinding);
            }
        }

        /// <summary>
        /// Returns the IdenticalStrings result for the two RemoteService values under m_Options.
        /// The null-conditional access passes null instead of throwing when a binding is null.
        /// </summary>
        private bool MustRebuild(ServiceBinding sourceServiceBinding, ServiceBinding targetServiceBinding)
        {
            return Utils.IdenticalStrings(sourceServiceBinding?.RemoteService, targetServiceBinding?.RemoteService, m_Options);
        }

        private void QueueObjectForDrop(ServiceBinding targetServiceBinding)
        {
            m_ServiceBindingsChanges.ServiceBindingsToDrop.AddIfNotExists(targetServiceBinding);
        }

        private void QueueObjectForCreate(ServiceBinding sourceServiceBinding)
        {
            m_ServiceBindingsChanges.ServiceBindingsToCreate.AddIfNotExists(sourceServiceBinding);
            m_PermissionChangeCalculator.AlterPermissionsAfterCreate(sourceServiceBinding);
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceServiceBinding.ExtendedProperties, null, null);
        }
        
        private void QueueObjectForAlter(ServiceBinding sourceServiceBinding, ServiceBinding targetServiceBinding)
        {
            // The source-to-target mapping is recorded only on this alter path, not when just
            // sub-objects change.
            m_ServiceBindingsChanges.ServiceBindingTargets[sourceServiceBinding] = targetServiceBinding;
            m_ServiceBindingsChanges.ServiceBindingsToAlter.AddIfNotExists(sourceServiceBinding);
            QueueSubObjectsForAlter(sourceServiceBinding, targetServiceBinding);
        }

        /// <summary>
        /// Shared by the alter branch and the equal-attributes branch, so permissions and extended
        /// properties are diffed against the existing target either way.
        /// </summary>
        private void QueueSubObjectsForAlter(ServiceBinding sourceServiceBinding,
                                                               ServiceBinding targetServiceBinding)
        {
            m_PermissionChangeCalculator.ProcessPermissions(sourceServiceBinding, targetServiceBinding);
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceServiceBinding.ExtendedProperties, targetServiceBinding.ExtendedProperties, targetServiceBinding);
        }
    }
}
