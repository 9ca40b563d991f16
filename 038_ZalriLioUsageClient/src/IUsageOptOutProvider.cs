namespace ZalriLio.Usage.Client
{
    /// <summary>
    /// The user's stored opt-in for each usage stream; null means no choice was stored.
    /// </summary>
    public interface IUsageOptOutProvider
    {
        bool? ProductUsageEnabled { get; set; }

        bool? FeatureUsageEnabled { get; set; }
    }
}
