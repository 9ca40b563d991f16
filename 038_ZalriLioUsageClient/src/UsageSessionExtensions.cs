namespace ZalriLio.Usage.Client
{
    public static class UsageSessionExtensions
    {
        /// <summary>
        /// Reports a product usage event that carries no payload.
        /// </summary>
        public static void ReportProductUsage(this IUsageSession usageSession, string eventType)
        {
            usageSession.ReportProductUsage(eventType, null);
        }
    }
}
