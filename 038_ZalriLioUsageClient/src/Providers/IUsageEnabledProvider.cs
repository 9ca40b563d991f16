namespace ZalriLio.Usage.Client.Providers
{
    /// <summary>
    /// A provider for user settings, determining whether Usage Tracking is enabled or not.
    /// </summary>
    internal interface IUsageEnabledProvider
    {
        /// <summary>
        /// Specifies whether usage tracking is enabled for product usage events.
        /// </summary>
        bool? ProductUsageEnabled { get; }

        /// <summary>
        /// Specifies whether usage tracking is enabled for feature usage events.
        /// </summary>
        bool? FeatureUsageEnabled { get; }
    }
}
