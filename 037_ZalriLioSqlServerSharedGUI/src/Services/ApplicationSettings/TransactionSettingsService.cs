/*
 * Persists the transaction isolation level as a string named TransactionIsolationLevel under the
 * application's UI registry key, with Serializable as the default handed to the setting.
 */
using System;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.Compare.CommonUI.Shared.Services.ApplicationSettings;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Services.ApplicationSettings
{
    public class TransactionSettingsService
        : ITransactionSettingsService
    {
        readonly StringSetting m_TransactionIsolationLevel;

        public TransactionSettingsService(IApplicationDetailsService applicationDetails)
        {
            var regKeyStem = applicationDetails.GetRegistryKey("UI");
            m_TransactionIsolationLevel = new StringSetting(regKeyStem, "TransactionIsolationLevel", GetDefaultTransactionIsolationLevel());
        }

        public String TransactionIsolationLevel
        {
            get => m_TransactionIsolationLevel.Value;
            set
            {
                // Null assignments are ignored, so setting null leaves the stored level unchanged
                // rather than clearing it.
                if (value != null)
                    m_TransactionIsolationLevel.Value = value;
            }
        }

        /// <summary>
        /// Used only by the constructor, as the default value passed to StringSetting.
        /// </summary>
        static string GetDefaultTransactionIsolationLevel()
        {
            return "Serializable";
        }
    }
}
