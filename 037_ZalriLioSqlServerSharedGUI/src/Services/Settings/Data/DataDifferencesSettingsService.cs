/*
 * Two persisted on/off flags for the data differences view, each a BoolSetting under the "UI"
 * registry key. ShowFind is given false as its default and ShowIdenticalColumns true. Each
 * property read or write goes straight through to its setting, so nothing is cached here.
 */
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Services.Settings.Data
{
    internal class DataDifferencesSettingsService : IDataDifferencesSettingsService
    {
        private readonly BoolSetting m_ShowFind;
        private readonly BoolSetting m_ShowIdenticalColumns;

        public DataDifferencesSettingsService(IApplicationDetailsService applicationDetailsService)
        {
            var settingsRootKey = applicationDetailsService.GetRegistryKey("UI");
            m_ShowFind = new BoolSetting(settingsRootKey, "ShowFind", false);
            m_ShowIdenticalColumns = new BoolSetting(settingsRootKey, "ShowIdenticalColumns", true);
        }

        public bool ShowFind
        {
            get { return m_ShowFind.Value; }
            set { m_ShowFind.Value = value; }
        }

        public bool ShowIdenticalColumns
        {
            get { return m_ShowIdenticalColumns.Value; }
            set { m_ShowIdenticalColumns.Value = value; }
        }
    }
}
