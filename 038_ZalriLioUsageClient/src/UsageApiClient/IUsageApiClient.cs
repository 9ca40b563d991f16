using System;
using System.Collections.Generic;

namespace ZalriLio.Usage.Client.UsageApiClient
{
    /// <summary>
    /// A client of the usage tracking api.
    /// </summary>
    internal interface IUsageApiClient : IDisposable
    {
        /// <summary>
        /// Submits the specified collection of usage events.
        /// </summary>
        /// <param name="usageEvents">the collection of usage events to submit.</param>
        void PostEvents(IEnumerable<UsageEvent> usageEvents);

        /// <summary>
        /// Waits for all usage events to be sent, within the specified <paramref name="timeout"/>.
        /// </summary>
        /// <param name="timeout">the timeout to allow for sending events.</param>
        /// <returns>
        /// True if all events were successfully sent within the specified timeout period, otherwise false.
        /// </returns>
        bool WaitForAllEventsToBeSent(TimeSpan timeout);
    }
}
