/*
 * Two hash kinds: one for feature usage reporting, one for error reporting.
 */
namespace SmartAssembly.Shared
{
    public enum HashType
    {
        FeatureUsageReporting,
        ErrorReporting
    }
};
