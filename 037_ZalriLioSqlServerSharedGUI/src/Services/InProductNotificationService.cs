using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Zalrilio.Client.Common;
using Zalrilio.Client.Common.Domain;
using ZalriLio.Compare.CommonUI.Interfaces.LicensingService;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Client.NotificationPluginShim;
using ZalriLio.Client.Shims.Common;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// Provides notifications on products.
    /// </summary>
    public class InProductNotificationService : Compare.CommonUI.Interfaces.IInProductNotificationService
    {
        private readonly Compare.CommonUI.Shared.LoggingService.ILogger m_Log;
        private readonly Task<string> m_notificationJson;
        private readonly NotificationShim m_NotificationShim;
        private string m_NotificationId;

        public InProductNotificationService(ProductInformation productInformation, Compare.CommonUI.Shared.LoggingService.ILoggingService log, ILicensingService licensingService)
        {
            m_Log = log.GetLogger(nameof(InProductNotificationService));

            // Routes the notification client's logging into this service's logger.
            var logger = new DefaultZalriLioClientLogger(
                logInfo: m_Log.Info,
                logWarn: m_Log.Warn,
                logError: m_Log.Error,
                logWarnWithException: m_Log.Warn,
                logErrorWithException: m_Log.Error
                );

            m_NotificationShim = new NotificationShim(logger);

            // The fetch starts on a background task as soon as the service is built, so startup
            // does not wait on the network.
            m_notificationJson = Task.Factory.StartNew(() =>
                m_NotificationShim.GetLatestNotification(productInformation.ProductCode, productInformation.MajorVersion,
                    productInformation.MinorVersion, licensingService.AuthorisationToken));
        }

        /// <summary>
        /// Gets the notification object asynchronously so as not to impact startup time.
        /// This method blocks until the task has finished so use it only when data is required
        /// </summary>
        /// <returns>
        /// A list of message parts with text and, optionally, a url
        /// Gets an empty list if there are no notifications or if there is an error
        /// </returns>
        public IList<Tuple<string, string>> GetNotificationObject()
        {
            // Blocks until the background fetch completes. The task runs once, so later calls
            // reuse the same reply without fetching again.
            var notificationJson = m_notificationJson.Result;

            if (notificationJson != null && !string.IsNullOrEmpty(notificationJson))
            {
                try
                {
                    var notification = JsonConvert.DeserializeObject<Notification>(notificationJson);
                    if (notification != null)
                    {
                        // This is the only place the id is set, so Defer and Dismiss do nothing
                        // until a notification has been parsed here.
                        m_NotificationId = notification.NotificationId;
                        // Each tuple holds the text as Item1 and the link as Item2, which stays
                        // null for parts without one.
                        return (notification.MessageParts ?? Enumerable.Empty<MessagePart>())
                            .Select(mp => new Tuple<string, string>(mp.Text, mp.Url))
                            .ToList();
                    }
                }
                catch (JsonReaderException ex)
                {
                    m_Log.Error("In product notification response was not valid JSON:\n" + notificationJson, ex);
                }
            }
            else
            {
                m_Log.Error("Null or empty notification response received from client");
            }

            // if there is an error return an empty collection
            return new List<Tuple<string, string>>();
        }

        /// <summary>
        /// Tells the API to defer the notification
        /// </summary>
        public void DeferNotification()
        {
            // Only a notification that has already been read through GetNotificationObject can be
            // deferred.
            if (m_NotificationId != null)
                m_NotificationShim.DeferNotification(m_NotificationId);
        }

        /// <summary>
        /// Tells the API to dismiss the notification to confirm that the user is aware and doesnt need reminding
        /// </summary>
        public void DismissNotification()
        {
            if (m_NotificationId != null)
                m_NotificationShim.DismissNotification(m_NotificationId);
        }

        /// <summary>
        /// These types mirror the reply's JSON. Renaming a property changes which JSON key it binds
        /// to.
        /// </summary>
        private sealed class Notification
        {
            public string NotificationId { get; set; }
            public IEnumerable<MessagePart> MessageParts { get; set; }
        }

        private sealed class MessagePart
        {
            public string Text { get; set; }
            public string Url { get; set; }
        }
    }
}
