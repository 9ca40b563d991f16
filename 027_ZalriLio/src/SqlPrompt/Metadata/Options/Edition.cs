/*
 * LoginRequired, 4608, equals 4096 + 512. Bitwise tests for SubscriptionExpired or Full therefore
 * also match it.
 */
namespace ZalriLio.SqlPrompt.Metadata.Options
{
    public enum Edition
    {
        Unknown = 0,
        TrialExpired = 1,
        Trial = 256,
        Full = 512,
        SubscriptionCurrent = 1024,
        SubscriptionStale = 2048,
        SubscriptionExpired = 4096,
        LoginRequired = 4608
    }
}
