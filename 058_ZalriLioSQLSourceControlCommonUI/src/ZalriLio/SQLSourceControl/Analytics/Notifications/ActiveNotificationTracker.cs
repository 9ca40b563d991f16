using System;

namespace ZalriLio.SQLSourceControl.Analytics.Notifications
{
    /// <summary>
    /// Plain stand-in for the in-product notification service's tracker (the maker's messages shown
    /// in the main pane's bar): there is no service here, so no notification is ever active.
    /// </summary>
    internal sealed class ActiveNotificationTracker : IActiveNotificationTracker
    {
        public event EventHandler ActiveNotificationChanged
        {
            add { }
            remove { }
        }

        public NotificationDetails ActiveNotification => null;

        public void DismissActiveNotification(bool doNotRemindAgain)
        {
        }
    }
}
