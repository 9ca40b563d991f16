/*
 * Migrates the update channel once per user: if a per-user flag is missing or non-zero, it reads
 * the application's Channel string from the 32-bit HKLM update key, writes it to the shared Update
 * key, then sets the flag to 0. Any failure is logged as a warning and never reaches the caller.
 */
using System;
using Microsoft.Win32;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Services;

namespace ZalriLio.SqlServer.SharedGUI.RegistryCopying
{
    public class CfuChannelMigrator
    {
        /// <summary>
        /// Per-user DWORD flag. Missing or non-zero means the migration still has to run.
        /// </summary>
        private const string c_ShouldCopySettingsValue = "ShouldCopyCfuChannelFromPreviousVersion";
        private readonly IApplicationDetailsService m_ApplicationDetailsService;
        private readonly ILogger m_Logger;

        public CfuChannelMigrator(IApplicationDetailsService applicationDetailsService, ILoggingService logging)
        {
            m_ApplicationDetailsService = applicationDetailsService;
            m_Logger = logging.GetLogger(nameof(CfuChannelMigrator));
        }

        public void CopyCfuChannelFromPreviousVersion()
        {
            try
            {
                if (!ShouldCopySettingsFromPreviousVersion())
                    return;

                var applicationRegistryKey = m_ApplicationDetailsService.GetRegistryKey();
                var applicationName = m_ApplicationDetailsService.ApplicationName;

                string cfuChannel;
                // The path names WOW6432Node explicitly. A missing key gives null, so cfuChannel
                // stays null and nothing is written below.
                using (var cfuKey = Registry.LocalMachine
                    .OpenSubKey($"SOFTWARE\\WOW6432Node\\ZalriLio\\Update\\{applicationName}"))
                {
                    cfuChannel = cfuKey?.GetValue("Channel") as string;
                }

                using (var hkltUpdateKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\ZalriLio\Update", true))
                {
                    if (cfuChannel != null)
                    {
                        hkltUpdateKey?.SetValue(m_ApplicationDetailsService.GetCfuChannelSettingName(), cfuChannel);
                    }
                }

                // The flag is cleared even when no channel was found or the Update key is absent.
                // If an earlier step throws, this is skipped, so the next call tries again.
                using (var key = Registry.CurrentUser.CreateSubKey(applicationRegistryKey))
                {
                    key?.SetValue(c_ShouldCopySettingsValue, 0);
                }
            }
            catch (Exception ex)
            {
                m_Logger.Warn("Failed to migrate Cfu channel setting", ex);
            }
        }


        private bool ShouldCopySettingsFromPreviousVersion()
        {
            var applicationRegistryKey = m_ApplicationDetailsService.GetRegistryKey();
            object value;
            using (var shouldCopyKey = Registry.CurrentUser.OpenSubKey(applicationRegistryKey))
            {
                value = shouldCopyKey?.GetValue(c_ShouldCopySettingsValue);
            }
            // A missing key or value means copy, a stored 0 skips, and 1 copies. A non-integer
            // value makes the cast throw, and the caller's catch logs it.
            return value == null || (int)value != 0;
        }
    }
}
