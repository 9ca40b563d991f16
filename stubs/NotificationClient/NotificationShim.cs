// Stand-in for ZalriLio.Client.NotificationPluginShim.NotificationShim (the notification client,
// not served here). There is no notification service: no notification is ever returned, and
// deferring or dismissing one does nothing.
namespace ZalriLio.Client.NotificationPluginShim
{
    public class NotificationShim
    {
        /// <summary>The logger is the client logger of the suite's own client library; nothing is logged here.</summary>
        public NotificationShim(object logger)
        {
        }

        /// <summary>The notification's JSON; null, as there is no service to reply.</summary>
        public string GetLatestNotification(int productCode, int majorVersion, int minorVersion, string authorisationToken)
        {
            return null;
        }

        public void DeferNotification(string notificationId)
        {
        }

        public void DismissNotification(string notificationId)
        {
        }
    }
}
