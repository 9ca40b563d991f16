/*
 * Keeps the snapshot directory as a string setting under the "UI" registry key. Its default is a
 * Snapshots folder inside the application-named folder in the user's documents. The constructor
 * creates that default folder when needed, and SnapshotDirectory reads and writes the setting.
 */
using System;
using System.IO;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Services.Settings
{
    public class SnapshotSettingsService : ISnapshotSettingsService
    {
        private readonly StringSetting m_SnapshotDirectory;

        private static string GetDefaultSnapshotDirectory()
        {
            var personalFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // For example, with documents at D:\Docs and an application name App, this gives
            // D:\Docs\App\Snapshots.
            return Path.Combine(Path.Combine(personalFolder, SQLApplication.Name),"Snapshots");
        }

        public SnapshotSettingsService(IApplicationDetailsService applicationDetails)
        {
            var settingsRootKey = applicationDetails.GetRegistryKey("UI");
            m_SnapshotDirectory = new StringSetting(settingsRootKey, "DefaultSnapshotFolder", GetDefaultSnapshotDirectory());
            // Called last, because it reads SnapshotDirectory through the setting created just
            // above.
            CreateFolderIfNecessary();
        }

        public string SnapshotDirectory
        {
            get { return m_SnapshotDirectory.Value; }
            set { m_SnapshotDirectory.Value = value; }
        }

        private void CreateFolderIfNecessary()
        {
            try
            {
                // Only the default path is created, never a custom one. If creation fails, the
                // setting becomes the documents folder, which no longer matches the default, so
                // later constructions do nothing here. Any exception from the comparison or
                // existence check is swallowed.
                if (SnapshotDirectory == GetDefaultSnapshotDirectory() && !Directory.Exists(SnapshotDirectory))
                {
                    try
                    {
                        Directory.CreateDirectory(SnapshotDirectory);
                    }
                    catch
                    {
                        // If the default folder does not exist and we cannot create it, then set it to My Documents..
                        SnapshotDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
