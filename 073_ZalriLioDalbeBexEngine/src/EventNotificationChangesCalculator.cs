/*
 * Decides, for one source/target pair of event notifications, whether to drop the target, create
 * the source, or do both, and records each choice in the drop and create lists of the injected
 * EventNotificationsChanges. A null source means drop only, and a null target means create only.
 * Any difference other than extended properties means drop plus create. Extended properties are
 * handed to ExtendedPropertyChangesCalculator in every case except a pure drop.
 */
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    ///<summary>
    /// EventNotificationChangesCalculator calculates what needs to be done to make
    /// two event notifications match.
    ///</summary>
    internal class EventNotificationChangesCalculator
    {
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly EventNotificationsChanges m_EventNotificationsChanges;

        public EventNotificationChangesCalculator(ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator, EventNotificationsChanges eventNotificationsChanges)
        {
            m_EventNotificationsChanges = eventNotificationsChanges;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
        }


        /* Operations:
         * Drop notification
         * Create notification
         * Alter extended properties
         */
        public void CalculateWork(EventNotification eventNotification, EventNotification targetEventNotification, Options options, IFeatureChecker targetFeatures)
        {
            EventNotifications eventNotificationsToDrop = m_EventNotificationsChanges.EventNotificationsToDrop;
            EventNotifications eventNotificationsToCreate = m_EventNotificationsChanges.EventNotificationsToCreate;


            // check if we need to drop
            if (eventNotification == null)
            {
                eventNotificationsToDrop.AddIfNotExists(targetEventNotification);
                return;
            }


            // check if we need to create
            if (targetEventNotification == null)
            {
                eventNotificationsToCreate.AddIfNotExists(eventNotification);
                // The notification is new, so its extended properties are compared against a null
                // target side and a null target object.
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(eventNotification.ExtendedProperties, null, options, null, targetFeatures);
                return;
            }

            // Extended properties are left out of this check because they get their own comparison
            // below. There is no alter list here, so any remaining difference becomes a drop of
            // the target followed by a create of the source.
            if (!eventNotification.Equals(targetEventNotification, options.Plus(Options.IgnoreExtendedProperties)))
            {
                eventNotificationsToDrop.AddIfNotExists(targetEventNotification);
                eventNotificationsToCreate.AddIfNotExists(eventNotification);
                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(eventNotification.ExtendedProperties, null, options, null, targetFeatures);
                return;
            }

            // Reached only when both sides match apart from extended properties. The feature set
            // comes from the target notification's database, not from the targetFeatures argument.
            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(eventNotification.ExtendedProperties, targetEventNotification.ExtendedProperties, options, targetEventNotification, targetEventNotification.Database.GetSupportedFeatures());
        }
    }
}
