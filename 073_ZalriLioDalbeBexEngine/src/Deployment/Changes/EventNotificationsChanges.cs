/*
 * Holds event notifications to create and to drop; both collections take the constructor's
 * caseSensitive flag and stay the same instances for the object's lifetime.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class EventNotificationsChanges
    {
        public EventNotifications EventNotificationsToCreate { get; private set; }
        public EventNotifications EventNotificationsToDrop { get; private set; }

        
        public EventNotificationsChanges(bool caseSensitive)
        {
            EventNotificationsToCreate = new EventNotifications(caseSensitive);
            EventNotificationsToDrop = new EventNotifications(caseSensitive);
        }
    }
}
