using System;
using ZalriLio.Usage.Client.DefaultProviders;

namespace ZalriLio.Usage.Client.Providers.Registry
{
    /// <summary>
    /// The opt-in stored in the usage registry key: the current user's value first, then the
    /// machine's. Setting a flag writes the current user's value. A failed read is logged and
    /// gives null.
    /// </summary>
    internal sealed class RegistryUsageEnabledProvider : IUsageEnabledProvider, IUsageOptOutProvider
    {
        private const string c_ProductUsageEnabled = "productUsageEnabled";
        private const string c_FeatureUsageEnabled = "featureUsageEnabled";

        private readonly DefaultProviders.IRegistryProvider m_RegistryProvider;
        private readonly IUsageLogger m_Logger;

        public RegistryUsageEnabledProvider(DefaultProviders.IRegistryProvider registryProvider, IUsageLogger logger)
        {
            m_RegistryProvider = registryProvider ?? throw new ArgumentNullException(nameof(registryProvider));
            m_Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public bool? ProductUsageEnabled
        {
            get { return Get(c_ProductUsageEnabled); }
            set { Set(c_ProductUsageEnabled, value); }
        }

        public bool? FeatureUsageEnabled
        {
            get { return Get(c_FeatureUsageEnabled); }
            set { Set(c_FeatureUsageEnabled, value); }
        }

        private bool? Get(string name)
        {
            try
            {
                return UsageEnabledValue.Parse(m_RegistryProvider.GetValueCurrentUser(name))
                       ?? UsageEnabledValue.Parse(m_RegistryProvider.GetValueLocalMachine(name));
            }
            catch (RegistryAccessException e)
            {
                m_Logger.LogRegistryAccessError(name, e);
                return null;
            }
        }

        private void Set(string name, bool? value)
        {
            try
            {
                m_RegistryProvider.SetValueCurrentUser(name, value.HasValue ? (value.Value ? "true" : "false") : string.Empty);
            }
            catch (RegistryAccessException e)
            {
                m_Logger.LogRegistryAccessError(name, e);
            }
        }
    }
}
