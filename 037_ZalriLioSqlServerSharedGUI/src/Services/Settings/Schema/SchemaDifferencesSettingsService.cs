/*
 * Four persisted display options for the schema differences view, all under the "UI" registry key.
 * Line numbers, line differences and grouped SQL are flags defaulting to false, and the diff font
 * size defaults to FontSize.Medium. Each property reads and writes its setting directly.
 */
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Services.Settings.Schema
{
    internal class SchemaDifferencesSettingsService : ISchemaDifferencesSettingsService
    {
        private readonly FontSizeSetting m_DiffsFontSize;
        private readonly BoolSetting m_ShowLineDifferences;
        private readonly BoolSetting m_ShowLineNumbers;
        private readonly BoolSetting m_ViewSqlInGroups;

        public SchemaDifferencesSettingsService(IApplicationDetailsService applicationDetails)
        {
            var settingsRootKey = applicationDetails.GetRegistryKey("UI");
            m_ShowLineNumbers = new BoolSetting(settingsRootKey, "ShowLineNumbers", false);
            m_ShowLineDifferences = new BoolSetting(settingsRootKey, "ShowLineDifferences", false);
            // Stored through FontSizeSetting, so the value round-trips as a FontSize rather than a
            // raw number.
            m_DiffsFontSize = new FontSizeSetting(settingsRootKey, "DiffsFontSize", FontSize.Medium);
            // The registry name "ViewTSQLInGroups" differs from the property name. Renaming it
            // would orphan values already stored under the old name.
            m_ViewSqlInGroups = new BoolSetting(settingsRootKey, "ViewTSQLInGroups", false);
        }

        public bool ShowLineNumbers
        {
            get { return m_ShowLineNumbers.Value; }
            set { m_ShowLineNumbers.Value = value; }
        }

        public bool ShowLineDifferences
        {
            get { return m_ShowLineDifferences.Value; }
            set { m_ShowLineDifferences.Value = value; }
        }

        public FontSize DiffsFontSize
        {
            get { return m_DiffsFontSize.Value; }
            set { m_DiffsFontSize.Value = value; }
        }

        public bool ViewSqlInGroups
        {
            get { return m_ViewSqlInGroups.Value; }
            set { m_ViewSqlInGroups.Value = value; }
        }
    }
}
