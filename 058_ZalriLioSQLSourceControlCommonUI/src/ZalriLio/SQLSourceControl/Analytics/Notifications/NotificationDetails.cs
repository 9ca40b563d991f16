namespace ZalriLio.SQLSourceControl.Analytics.Notifications
{
    /// <summary>
    /// One notification for the main pane's bar (written from the callers): its text, which may
    /// hold a link, and its type.
    /// </summary>
    public sealed class NotificationDetails
    {
        public NotificationDetails(string message, NotificationType type)
        {
            Message = message;
            Type = type;
        }

        public string Message { get; }

        public NotificationType Type { get; }
    }

    /// <summary>
    /// A warning gets the warning look; anything else the information look.
    /// </summary>
    public enum NotificationType
    {
        Information,
        Warning
    }
}
