/*
 * Sorts one source/target service pair into create, alter or drop entries on the injected
 * ServicesChanges, and delegates permission and extended property work. Dropping goes through
 * PrepareServiceForDropOrRebuild. That method always queues the target service for drop, and only
 * when IncludeDependencies is enabled does it also drop the target's event notifications,
 * recording each as a dependency of the service's Difference. When that helper is given a source
 * service, same-named source notifications are queued for create again.
 */
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.Utils.Exceptions;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    ///<summary>
    /// ServiceChangesCalculator calculates what needs to be done to make
    /// two services match.
    ///</summary>
    internal class ServiceChangesCalculator
    {
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly Differences m_Differences;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly EventNotificationsChanges m_EventNotificationsChanges;
        private readonly ServicesChanges m_ServicesChanges;

        public ServiceChangesCalculator(ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, PermissionChangesCalculator permissionChangesCalculator, DependenciesCollector dependenciesCollector, Differences differences, EventNotificationsChanges eventNotificationsChanges, ServicesChanges servicesChanges)
        {
            m_DependenciesCollector = dependenciesCollector;
            m_Differences = differences;
            m_EventNotificationsChanges = eventNotificationsChanges;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_ServicesChanges = servicesChanges;
        }


        /* Operations:
         * Alter a service
         * Alter permissions
         * Alter extended properties
         */
        public void CalculateWork(Service service, Service targetService, Options options, IFeatureChecker targetFeatures)
        {
            if (service == null)
            {
                // A missing source means the target is dropped. Passing null as the source makes
                // the helper drop the dependent notifications without re-creating any of them.
                PrepareServiceForDropOrRebuild(null, targetService, options);
                return;
            }
            if (targetService == null)
            {
                m_ServicesChanges.ServicesToCreate.AddIfNotExists(service);
                m_PermissionChangesCalculator.AlterPermissionsAfterCreate(service, options);
                // extended properties
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(service.ExtendedProperties, null, options, null, targetFeatures);
                return;
            }

            // Extended properties and permissions are excluded here because they are compared
            // separately below. The target mapping is recorded only when an alter is queued.
            if (!service.Equals(targetService, options.Plus(Options.IgnoreExtendedProperties, Options.IgnorePermissions)))
            {
                m_ServicesChanges.ServiceTargets[service] = targetService;
                m_ServicesChanges.ServicesToAlter.AddIfNotExists(service);
            }

            // Do Permissions
            m_PermissionChangesCalculator.AlterPermissions(service, targetService, options);

            // extended properties
            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(service.ExtendedProperties, targetService.ExtendedProperties, options, targetService, targetService.Database.GetSupportedFeatures());
        }

        /// <summary>
        /// With a non-null service, each target notification is dropped, and a source notification
        /// with the same fully qualified name is queued for create. With null, notifications are
        /// only dropped.
        /// </summary>
        public void PrepareServiceForDropOrRebuild(Service service, Service targetService, Options options)
        {
            m_ServicesChanges.ServicesToDrop.AddIfNotExists(targetService);

            // Without IncludeDependencies, only the service itself is queued for drop and its
            // event notifications are not touched here.
            if (!options.AreAnyEnabled(Options.IncludeDependencies))
            {
                return;
            }

            Difference targetServiceDifference = m_Differences.GetDifferenceFromObject(targetService);
            EventNotifications eventNotificationsList = m_EventNotificationsChanges.EventNotificationsToDrop;

            if (service == null)
            {
                foreach (EventNotification targetEventNotification in targetService.EventNotifications)
                {
                    // Links the notification's Difference to the target service's Difference in
                    // the dependency collector, and then queues the notification for drop.
                    m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(targetEventNotification),
                                                          targetServiceDifference, false);

                    eventNotificationsList.AddIfNotExists(targetEventNotification);
                }
                return;
            }

            foreach (EventNotification targetEventNotification in targetService.EventNotifications)
            {
                m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(targetEventNotification), targetServiceDifference, false);
                eventNotificationsList.AddIfNotExists(targetEventNotification);

                // The source notification is looked up by the target's fully qualified name, and
                // the check below treats a null result as absent from the source.
                EventNotification sourceEventNotification = service.EventNotifications[targetEventNotification.FullyQualifiedName];
                if (sourceEventNotification != null)
                {
                    // Only source notifications whose target counterpart was dropped are
                    // re-created here. Source-only notifications are not added by this loop.
                    m_EventNotificationsChanges.EventNotificationsToCreate.AddIfNotExists(sourceEventNotification);
                }
            }
        }
    }
}
