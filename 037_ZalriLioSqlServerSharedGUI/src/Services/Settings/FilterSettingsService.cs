using System;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Services.Settings
{
    /// <summary>
    /// Stores the folder of the last filter file opened or saved under "FilterFolder"; the
    /// Personal folder until then.
    /// </summary>
    public class FilterSettingsService : IFilterSettingsService
    {
        private readonly StringSetting m_FilterFolderPath;

        public FilterSettingsService(IApplicationDetailsService applicationDetails)
        {
            m_FilterFolderPath = new StringSetting(applicationDetails.GetRegistryKey("UI"), "FilterFolder", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        }

        public string FilterFolderPath
        {
            get { return m_FilterFolderPath.Value; }
            set { m_FilterFolderPath.Value = value; }
        }
    }
}
