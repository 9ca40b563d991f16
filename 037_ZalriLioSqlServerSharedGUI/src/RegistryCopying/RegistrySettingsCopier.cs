/*
 * Copies the current user's settings tree from the previous major version's registry key into the
 * current version's key, just once. A per-user flag under the current key allows the copy while it
 * is missing or non-zero, and it is set to 0 afterwards even when there was nothing to copy.
 * Exceptions are not caught here.
 */
using System;
using Microsoft.Win32;
using ZalriLio.Compare.CommonUI.Shared.Services;

namespace ZalriLio.SqlServer.SharedGUI.RegistryCopying
{
    public class RegistrySettingsCopier
    {
        private const string c_ShouldCopySettingsValue = "ShouldCopySettingsFromPreviousVersion";
        private readonly IApplicationDetailsService m_ApplicationDetailsService;

        public RegistrySettingsCopier(IApplicationDetailsService applicationDetailsService)
        {
            m_ApplicationDetailsService = applicationDetailsService;
        }

        public void CopySettingsFromPreviousVersion()
        {
            if (!ShouldCopySettingsFromPreviousVersion()) return;

            var previousVersion = new Version(
                m_ApplicationDetailsService.ApplicationVersion.Major - 1,
                m_ApplicationDetailsService.ApplicationVersion.Minor,
                m_ApplicationDetailsService.ApplicationVersion.Build,
                m_ApplicationDetailsService.ApplicationVersion.Revision);

            var applicationRegistryKey = m_ApplicationDetailsService.GetRegistryKey();
            var previousVersionRegistryKey = m_ApplicationDetailsService.GetRegistryKey(previousVersion);

            using (var target = Registry.CurrentUser.CreateSubKey(applicationRegistryKey))
            {
                using (var source = Registry.CurrentUser.OpenSubKey(previousVersionRegistryKey))
                {
                    // A missing previous-version key skips the copy but still clears the flag
                    // below, so the copy is never tried again.
                    if (source != null) CopyKey(source, target);

                    // Set after the copy so that a flag value copied from the old key cannot
                    // overwrite it.
                    target?.SetValue(c_ShouldCopySettingsValue, 0);
                }
            }
        }

        /// <summary>
        /// Depth-first recursive copy. Values keep their registry kind, same-named target values
        /// are overwritten, target entries absent from the source stay, and missing subkeys are
        /// created.
        /// </summary>
        private static void CopyKey(RegistryKey source, RegistryKey target)
        {
            foreach (var valueName in source.GetValueNames())
            {
                target.SetValue(valueName, source.GetValue(valueName), source.GetValueKind(valueName));
            }

            foreach (var subKeyName in source.GetSubKeyNames())
            {
                using (var sourceKey = source.OpenSubKey(subKeyName))
                {
                    using (var targetKey = target.CreateSubKey(subKeyName))
                    {
                        CopyKey(sourceKey, targetKey);
                    }
                }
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
            return value == null || (int)value != 0;
        }
    }
}
