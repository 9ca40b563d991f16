/*
 * Persists the synchronization wizard's choices under the "UI" registry key: the synchronization
 * method plus four on/off options. Recompare defaults to true and the other flags to false. Each
 * property reads and writes its setting directly. The method is kept as an int and converted to
 * and from SynchronizationMethod at the property.
 */
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Services.Settings {

    internal class SynchronizationWizardSettingsService : ISynchronizationWizardSettingsService {

        private readonly BoolSetting m_CreateTargetSnapshotBeforeSynchronization;
        private readonly BoolSetting m_OpenExplorerAfterSynchronization;
        private readonly BoolSetting m_RecompareAfterSynchronization;
        private readonly BoolSetting m_SaveACopyOfTheSynchronizationScript;
        /// <summary>
        /// Stored as an int because it holds an enum value.
        /// </summary>
        private readonly IntSetting m_SynchronizationMethod;

        public SynchronizationWizardSettingsService(IApplicationDetailsService applicationDetails) {
            var settingsRootKey = applicationDetails.GetRegistryKey("UI");
            // Several registry names differ from their properties: "SynchronizationAction",
            // "LaunchFolderInExplorer" and "AutoSaveSQLScripts". Renaming them would lose stored
            // values.
            m_SynchronizationMethod = new IntSetting(settingsRootKey, "SynchronizationAction", 0);
            m_RecompareAfterSynchronization = new BoolSetting(settingsRootKey, "RecompareAfterSync", true);
            m_OpenExplorerAfterSynchronization = new BoolSetting(settingsRootKey, "LaunchFolderInExplorer", false);
            m_CreateTargetSnapshotBeforeSynchronization = new BoolSetting(settingsRootKey, "CreateTargetSnapshotBeforeSynchronization", false);
            m_SaveACopyOfTheSynchronizationScript = new BoolSetting(settingsRootKey, "AutoSaveSQLScripts", false); 
        }
        public SynchronizationMethod SynchronizationMethod {
            // Any stored int is cast without a range check, so a value outside the enum's members
            // comes back as an undefined SynchronizationMethod.
            get { return (SynchronizationMethod) m_SynchronizationMethod.Value; }
            // Writes the enum's underlying int, which is what the getter casts back.
            set { m_SynchronizationMethod.Value = (int) value; }
        }

        public bool RecompareAfterSynchronization {
            get { return m_RecompareAfterSynchronization.Value; }
            set { m_RecompareAfterSynchronization.Value = value; }
        }

        public bool OpenExplorerAfterSynchronization {
            get { return m_OpenExplorerAfterSynchronization.Value; }
            set { m_OpenExplorerAfterSynchronization.Value = value; }
        }

        public bool CreateTargetSnapshotBeforeSynchronization {
            get { return m_CreateTargetSnapshotBeforeSynchronization.Value; }
            set { m_CreateTargetSnapshotBeforeSynchronization.Value = value; }
        }

        public bool SaveACopyOfTheSynchronizationScript
        {
            get { return m_SaveACopyOfTheSynchronizationScript.Value; }
            set { m_SaveACopyOfTheSynchronizationScript.Value = value; }
        }
    }
}
