/*
 * Reads and writes a per-user consent flag kept as a text value under the current-user registry
 * hive, going through an injected registry manager. Get maps the stored text to true, to false, or
 * to null when the value is absent, unrecognised or unreadable; Set stores "true" or "false". Both
 * methods catch registry exceptions and log them as warnings instead of passing them on.
 */
using System;
using Microsoft.Win32;
using Zalrilio.Client.Common;
using Zalrilio.Client.Common.Providers;

namespace ZalriLio.Client.Shims.Common
{
    public class FeatureUsageConsentFlagProvider : IFeatureUsageConsentFlagProvider
    {
        private const string c_HkcuFeatureUsageKey = @"Software\ZalriLio\Usage";
        private const string c_FeatureUsageValueName = "featureUsageEnabled";

        private readonly IRegistryManager m_RegistryManager;
        private readonly IZalriLioClientLogger m_Logger;

        public FeatureUsageConsentFlagProvider(IRegistryManager registryManager, IZalriLioClientLogger logger)
        {
            if (registryManager == null)
            {
                throw new ArgumentNullException("registryManager");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            m_RegistryManager = registryManager;
            m_Logger = logger;
        }

        public bool? Get()
        {
            try
            {
                var usageEnabled =
                    m_RegistryManager.GetValue(RegistryHive.CurrentUser, c_HkcuFeatureUsageKey, c_FeatureUsageValueName);

                if (usageEnabled == null)
                {
                    return null;
                }

                // Lowering the case first makes "TRUE" or "Yes" match, and ToString lets a
                // non-string stored value be compared as text.
                var lowerCaseUsageEnabled = usageEnabled.ToString().ToLowerInvariant();
                if (lowerCaseUsageEnabled == "1" || lowerCaseUsageEnabled == "true" || lowerCaseUsageEnabled == "yes")
                {
                    return true;
                }

                if (lowerCaseUsageEnabled == "0" || lowerCaseUsageEnabled == "false" || lowerCaseUsageEnabled == "no")
                {
                    return false;
                }

                // Any other text, such as "2" or "on", is treated like an absent value, not as a
                // refusal.
                return null;
            }
            catch (Exception e)
            {
                m_Logger.Warn("Could not get feature usage consent flag", e);
                return null;
            }
        }

        public void Set(bool consented)
        {
            try
            {
                // The word form written here is one that Get reads back case-insensitively.
                var usageEnabled = consented ? "true" : "false";

                m_RegistryManager.SetValue(RegistryHive.CurrentUser, c_HkcuFeatureUsageKey,
                    c_FeatureUsageValueName, usageEnabled);
            }
            catch (Exception e)
            {
                m_Logger.Warn("Could not set feature usage consent flag", e);
            }
        }
    }
}
