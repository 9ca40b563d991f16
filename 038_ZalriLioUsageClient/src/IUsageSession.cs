namespace ZalriLio.Usage.Client
{
    /// <summary>
    /// Provides methods to report product and feature usage.
    /// </summary>
    public interface IUsageSession
    {
        /// <summary>
        /// Reports a single product usage event of the specified event type,
        /// with the specified payload contents.
        /// </summary>
        /// <param name="eventType">
        /// Determines the payload contents.
        /// </param>
        /// <param name="payload">
        /// The usage event payload.
        /// </param>
        void ReportProductUsage(string eventType, object payload);

        /// <summary>
        /// Reports a single feature usage event of the specified event type,
        /// with the specified payload contents.
        /// </summary>
        /// <param name="eventType">
        /// Determines the payload contents.
        /// </param>
        /// <param name="payload">
        /// The usage event payload.
        /// </param>
        void ReportFeatureUsage(string eventType, object payload);
    }
}
