using System;

namespace ZalriLio.Usage.Client.Providers.FileProperties
{
    /// <summary>
    /// Reads the opt-in from the productUsageEnabled and featureUsageEnabled properties of the
    /// usage config file; a missing or unrecognised property gives null.
    /// </summary>
    internal sealed class ConfigFileUsageEnabledProvider : IUsageEnabledProvider
    {
        private const string c_ProductUsageEnabled = "productUsageEnabled";
        private const string c_FeatureUsageEnabled = "featureUsageEnabled";

        private readonly IConfigFileHandler m_ConfigFileHandler;

        public ConfigFileUsageEnabledProvider(IConfigFileHandler configFileHandler)
        {
            m_ConfigFileHandler = configFileHandler ?? throw new ArgumentNullException(nameof(configFileHandler));
        }

        public bool? ProductUsageEnabled => Get(c_ProductUsageEnabled);

        public bool? FeatureUsageEnabled => Get(c_FeatureUsageEnabled);

        private bool? Get(string propertyName)
        {
            return m_ConfigFileHandler.TryGetProperty(propertyName, out object value) ? UsageEnabledValue.Parse(value) : null;
        }
    }
}
