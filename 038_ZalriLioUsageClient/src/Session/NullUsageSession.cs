/*
 * Session whose report methods do nothing, ignoring event type and payload.
 */
namespace ZalriLio.Usage.Client.Session
{
    public sealed class NullUsageSession : IUsageSession
    {
        public void ReportProductUsage(string eventType, object payload) { }

        public void ReportFeatureUsage(string eventType, object payload) { }
    }
}
