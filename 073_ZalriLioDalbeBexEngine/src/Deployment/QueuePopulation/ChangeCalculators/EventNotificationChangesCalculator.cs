/*
 * Decides what deployment work a pair of event notifications needs and records it in the shared
 * EventNotificationsChanges lists. CalculateWork first checks for Service Broker support. It then
 * picks drop, create, drop-and-create, or an extended-property-only update from which sides are
 * present and whether they are equal. The drop and create helpers are internal, so
 * ServiceChangesCalculator queues a service's notifications through these same lists.
 */
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.QueuePopulation;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    internal class EventNotificationChangesCalculator : IChangesCalculator
    {
        private readonly Messages m_Warnings;
        private readonly EventNotificationsChanges m_EventNotificationsChanges;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly Options m_Options;
        private readonly IFeatureChecker m_TargetFeatures;

        public EventNotificationChangesCalculator(Messages warnings, EventNotificationsChanges eventNotificationsChanges, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, Options options, IFeatureChecker targetFeatures)
        {
            m_Warnings = warnings;
            m_EventNotificationsChanges = eventNotificationsChanges;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_Options = options;
            m_TargetFeatures = targetFeatures;
        }

        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
        {
            var sourceEventNotification = sourceObject as EventNotification;
            var targetEventNotification = targetObject as EventNotification;

            // This runs before the null tests, so an unsupported target gets only the blocking
            // warning and no drop or create is queued. The name in the message comes from
            // whichever side is present.
            if (!m_TargetFeatures.SupportsServiceBroker)
            {
                m_Warnings.Add(new Message("TargetUnsupportedEventNotification", "Event notification not supported", (sourceEventNotification ?? targetEventNotification), WarningSeverity.Blocking, "The event notification {0} is not supported in the target database version.", (sourceEventNotification?.FullyQualifiedName) ?? (targetEventNotification?.FullyQualifiedName)));
                return;
            }

            if (sourceEventNotification == null)
            {
                QueueObjectForDrop(targetEventNotification);  // source null, so drop from target
                return;
            }

            if (targetEventNotification == null)
            {
                QueueObjectForCreate(sourceEventNotification);  // target null, so create in target
                return;
            }

            // Extended properties are left out of this comparison. If anything else differs, the
            // notification is dropped and recreated, and the create path handles the source's
            // extended properties. If nothing else differs, the else branch diffs only the
            // extended properties against the target.
            if(!sourceEventNotification.Equals(targetEventNotification, m_Options.Plus(Options.IgnoreExtendedProperties))) // cheating a little bit here for the sake of performance
            {
                QueueObjectForDrop(targetEventNotification);
                QueueObjectForCreate(sourceEventNotification);
            }
            else
            {
                m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceEventNotification.ExtendedProperties, targetEventNotification.ExtendedProperties, targetEventNotification);
            }
        }

        /// <summary>
        /// Internal because ServiceChangesCalculator calls it when it drops a service with
        /// dependencies included. Both callers add to the same drop list.
        /// </summary>
        internal void QueueObjectForDrop(EventNotification targetEventNotification)
        {
            m_EventNotificationsChanges.EventNotificationsToDrop.AddIfNotExists(targetEventNotification);
        }

        /// <summary>
        /// Passes null for the target properties and the target object, since no target
        /// notification exists to compare against.
        /// </summary>
        internal void QueueObjectForCreate(EventNotification sourceEventNotification)
        {
            m_EventNotificationsChanges.EventNotificationsToCreate.AddIfNotExists(sourceEventNotification);
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceEventNotification.ExtendedProperties, null, null);
        }
    }
}
