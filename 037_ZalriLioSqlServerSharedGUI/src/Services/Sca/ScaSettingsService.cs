/*
 * Keeps one persisted string, the default folder, which ScaDirectory reads and writes through a
 * StringSetting under the "UI" registry key, with the user's personal documents folder supplied as
 * its default value.
 */
using System;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Services.Sca
{
    internal class ScaSettingsService : IScaSettingsService
    {
        private readonly StringSetting m_ScaDirectory;

        private string GetDefaultScaProjectFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }
        public string ScaDirectory
        {
            get { return m_ScaDirectory.Value; }
            set { m_ScaDirectory.Value = value; }
        }
        
        public ScaSettingsService(IApplicationDetailsService applicationDetails)
        {
            var settingsRootKey = applicationDetails.GetRegistryKey("UI");
            // The default is worked out once here and handed to the setting. Unlike the other
            // folder settings, nothing here creates the folder.
            m_ScaDirectory = new StringSetting(settingsRootKey, "DefaultScaProjectFolder", GetDefaultScaProjectFolder());
        }
    }
}
