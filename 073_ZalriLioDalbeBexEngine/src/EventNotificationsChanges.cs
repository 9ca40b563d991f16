/*
 * Holds only the event notifications to create and to drop. Unlike the other change sets here, it
 * has no alter set and no map between objects.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine
{
    public sealed class EventNotificationsChanges
    {
        public EventNotificationsChanges(bool caseSensitive)
        {
            EventNotificationsToCreate = new EventNotifications(caseSensitive);
            EventNotificationsToDrop = new EventNotifications(caseSensitive);
        }

        public EventNotifications EventNotificationsToCreate { get; }
        public EventNotifications EventNotificationsToDrop { get; }
    }
}
