using System;

namespace ZalriLio.SQLSourceControl.Analytics.Notifications
{
    /// <summary>
    /// The notification the main pane's bar shows now, if any (written from the callers: the
    /// notifications bar). The event may be raised off the UI thread.
    /// </summary>
    public interface IActiveNotificationTracker
    {
        event EventHandler ActiveNotificationChanged;

        /// <summary>
        /// Null when there is nothing to show.
        /// </summary>
        NotificationDetails ActiveNotification { get; }

        /// <summary>
        /// False: remind the user later; true: never show this notification again.
        /// </summary>
        void DismissActiveNotification(bool doNotRemindAgain);
    }
}
