/*
 * Merges several enabled-setting sources. Each property returns the value from the first provider,
 * in constructor order, that has one for that setting, or null when none does, so the two settings
 * may come from different providers.
 */
using System.Linq;

namespace ZalriLio.Usage.Client.Providers
{
    internal sealed class CompositeUsageEnabledProvider : IUsageEnabledProvider
    {
        private readonly IUsageEnabledProvider[] m_Providers;
        public CompositeUsageEnabledProvider(params IUsageEnabledProvider[] providers)
        {
            m_Providers = providers;
        }

        public bool? ProductUsageEnabled
        {
            get { return m_Providers.FirstOrDefault(x => x.ProductUsageEnabled.HasValue)?.ProductUsageEnabled; }
        }

        public bool? FeatureUsageEnabled
        {
            get { return m_Providers.FirstOrDefault(x => x.FeatureUsageEnabled.HasValue)?.FeatureUsageEnabled; }
        }
    }
}
