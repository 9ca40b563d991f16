/*
 * Keeps the shared projects directory as a string setting under the "UI" registry key. Its default
 * is a SharedProjects folder inside the application-named folder in the user's documents. The
 * constructor creates that default folder when it is still the chosen path, and ProjectDirectory
 * reads and writes the setting.
 */
using System;
using System.IO;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Services.Settings
{
    internal class ProjectSettingsService : IProjectSettingsService
    {
        private readonly StringSetting m_ProjectDirectory;
        private static string GetDefaultProjectDirectory()
        {
            var personalFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // For example, with documents at D:\Docs and an application name App, this gives
            // D:\Docs\App\SharedProjects.
            return Path.Combine(Path.Combine(personalFolder, SQLApplication.Name),"SharedProjects");
        }

        public string ProjectDirectory {
            get { return m_ProjectDirectory.Value; }
            set { m_ProjectDirectory.Value = value; }
        }

        public ProjectSettingsService(IApplicationDetailsService applicationDetails, IEventAggregator eventAggregatorService)
        {
            var settingsRootKey = applicationDetails.GetRegistryKey("UI");
            m_ProjectDirectory = new StringSetting(settingsRootKey, "SharedProjectDirectory", GetDefaultProjectDirectory());
            // Must follow the setting's creation, since the check reads ProjectDirectory.
            CreateFolderIfNecessary();
        }

        private void CreateFolderIfNecessary()
        {
            try
            {
                // Only the unchanged default is created; any other stored path is left alone even
                // if it is missing. A failed create resets the setting to the documents folder,
                // which differs from the default, so this block is skipped from then on.
                // Exceptions from the check itself are swallowed.
                if (ProjectDirectory == GetDefaultProjectDirectory() && !Directory.Exists(ProjectDirectory))
                {
                    try
                    {
                        Directory.CreateDirectory(ProjectDirectory);
                    }
                    catch
                    {
                        // If the default project directory does not exist and we cannot create it, then set it to My Documents..
                        ProjectDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
