using System;

namespace ZalriLio.Usage.Client.Providers
{
    /// <summary>
    /// Reads the opt-in from the RGProductUsageEnabled and RGFeatureUsageEnabled environment
    /// variables; an unset or unrecognised variable gives null.
    /// </summary>
    internal sealed class EnvironmentUsageEnabledProvider : IUsageEnabledProvider
    {
        private const string c_ProductUsageEnabled = "RGProductUsageEnabled";
        private const string c_FeatureUsageEnabled = "RGFeatureUsageEnabled";

        private readonly IEnvironmentVariableReader m_EnvironmentVariableReader;

        public EnvironmentUsageEnabledProvider(IEnvironmentVariableReader environmentVariableReader)
        {
            m_EnvironmentVariableReader = environmentVariableReader ?? throw new ArgumentNullException(nameof(environmentVariableReader));
        }

        public bool? ProductUsageEnabled => UsageEnabledValue.Parse(m_EnvironmentVariableReader.GetValue(c_ProductUsageEnabled));

        public bool? FeatureUsageEnabled => UsageEnabledValue.Parse(m_EnvironmentVariableReader.GetValue(c_FeatureUsageEnabled));
    }
}
