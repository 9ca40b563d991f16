using System;
using System.Collections.Generic;

namespace ZalriLio.Usage.Client.UsageApiClient
{
    /// <summary>
    /// The client of a stream whose usage reporting is disabled: events are dropped, nothing is
    /// sent.
    /// </summary>
    internal sealed class NullUsageApiClient : IUsageApiClient
    {
        public void PostEvents(IEnumerable<UsageEvent> usageEvents)
        {
        }

        public bool WaitForAllEventsToBeSent(TimeSpan timeout)
        {
            return true;
        }

        public void Dispose()
        {
        }
    }
}
