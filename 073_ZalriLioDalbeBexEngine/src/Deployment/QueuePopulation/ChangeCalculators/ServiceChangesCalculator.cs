/*
 * Works out service changes and records them in ServicesChanges, bringing in event notifications
 * through EventNotificationChangesCalculator and DependenciesCollector. CalculateWork stops with a
 * blocking warning when the target lacks Service Broker. Otherwise it drops, creates, or compares
 * the pair with permissions and extended properties left out, and then diffs those two separately.
 * Dropping a service also drops its event notifications when dependencies are included.
 * QueueObjectForDrop and QueueObjectForRebuild are internal, so a service can be dropped or
 * rebuilt through the same lists from elsewhere.
 */
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.QueuePopulation;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    internal class ServiceChangesCalculator : IChangesCalculator
    {
        private readonly Messages m_Warnings;
        private readonly ServicesChanges m_ServicesChanges;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly EventNotificationChangesCalculator m_EventNotificationChangesCalculator;
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly Options m_Options;
        private readonly IFeatureChecker m_TargetFeatures;
        
        public ServiceChangesCalculator(Messages warnings, ServicesChanges servicesChanges, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, PermissionChangesCalculator permissionChangesCalculator, EventNotificationChangesCalculator eventNotificationChangesCalculator, DependenciesCollector dependenciesCollector, Options options, IFeatureChecker targetFeatures)
        {
            m_Warnings = warnings;
            m_ServicesChanges = servicesChanges;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_EventNotificationChangesCalculator = eventNotificationChangesCalculator;
            m_DependenciesCollector = dependenciesCollector;
            m_Options = options;
            m_TargetFeatures = targetFeatures;
        }

        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
        {
            var sourceService = sourceObject as Service;
            var targetService = targetObject as Service;

            if (!m_TargetFeatures.SupportsServiceBroker)
            {
                m_Warnings.Add(new Message("TargetUnsupportedService", "Service not supported", (sourceService ?? targetService), WarningSeverity.Blocking, "The service {0} is not supported in the target database version.", sourceService?.FullyQualifiedName ?? targetService.FullyQualifiedName));
                return;
            }

            if (sourceService == null)
            {
                QueueObjectForDrop(targetService);  // source null, so drop from target
                return;
            }

            if (targetService == null)
            {
                QueueObjectForCreate(sourceService);  // target null, so create in target
                return;
            }

            bool sameGeneralAttributes = sourceService.Equals(targetService, m_Options.Plus(Options.IgnoreExtendedProperties, Options.IgnorePermissions)); // we'll compare permissions and extendedproperties separately

            // Example: two services differing only in permissions compare equal above. The service
            // is then not queued for alter, but its permissions are still diffed in
            // QueueSubObjectsForAlter.
            if (!sameGeneralAttributes)
            {
                QueueObjectForAlter(sourceService, targetService);
            }
            else
            {
                QueueSubObjectsForAlter(sourceService, targetService);
            }
        }

        internal void QueueObjectForDrop(Service targetService)
        {
            m_ServicesChanges.ServicesToDrop.AddIfNotExists(targetService);

            // Without IncludeDependencies, only the service is queued, and its event notifications
            // get no drop from here.
            if (!m_Options.AreAnyEnabled(Options.IncludeDependencies))
                return;

            // Each notification is recorded as a dependency of the service for the UI and queued
            // for drop in the shared event notification list.
            foreach (var en in targetService.EventNotifications)
            {
                m_DependenciesCollector.AddDependencyForUi(en, targetService);
                m_EventNotificationChangesCalculator.QueueObjectForDrop(en);
            }
        }

        private void QueueObjectForCreate(Service sourceService)
        {
            m_ServicesChanges.ServicesToCreate.AddIfNotExists(sourceService);
            m_PermissionChangesCalculator.AlterPermissionsAfterCreate(sourceService);
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceService.ExtendedProperties, null, null);
        }
        
        private void QueueObjectForAlter(Service sourceService, Service targetService)
        {
            // The source-to-target mapping is recorded only when general attributes differ and the
            // service is queued for alter.
            m_ServicesChanges.ServiceTargets[sourceService] = targetService;
            m_ServicesChanges.ServicesToAlter.AddIfNotExists(sourceService);
            QueueSubObjectsForAlter(sourceService, targetService);
        }

        /// <summary>
        /// Needs a non-null targetService, because its notifications are walked. A null
        /// sourceService leaves only the drop.
        /// </summary>
        internal void QueueObjectForRebuild(Service sourceService, Service targetService)
        {
            QueueObjectForDrop(targetService);
            if (sourceService != null)
            {
                QueueObjectForCreate(sourceService);
                // Only notifications found on both sides by fully qualified name get a create. A
                // lookup that returns null, meaning the source lacks that notification, is
                // skipped, so no create is queued for it.
                foreach (var en in targetService.EventNotifications)
                {
                    var sourceEN = sourceService.EventNotifications[en.FullyQualifiedName];
                    if (sourceEN != null)
                    {
                        m_EventNotificationChangesCalculator.QueueObjectForCreate(sourceEN);  // this is necessary as the drop always has Alter=false and we may not be dropping all event notifications. Doing the create separately ensures everything happens correctly.
                    }
                }
            }
        }

        private void QueueSubObjectsForAlter(Service sourceService, Service targetService)
        {
            // Runs for both the altered and the unchanged service, so permission and
            // extended-property differences are queued even when the service itself is not
            // altered.
            m_PermissionChangesCalculator.ProcessPermissions(sourceService, targetService, m_Options); 
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceService.ExtendedProperties, targetService.ExtendedProperties, targetService);
        }
    }
}
