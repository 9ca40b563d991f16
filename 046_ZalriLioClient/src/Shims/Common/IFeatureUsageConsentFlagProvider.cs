/*
 * Declares reading a nullable consent flag and writing a definite one.
 */
namespace ZalriLio.Client.Shims.Common
{
    public interface IFeatureUsageConsentFlagProvider
    {
        bool? Get();
        void Set(bool consented);
    }
}
