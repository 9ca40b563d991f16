/*
 * Keeps the default scripts folder path as a string setting under the "UI" registry key. Its
 * default is a Folders directory inside the application-named folder in the user's documents. The
 * constructor creates that default folder when needed, and ScriptsFolder reads and writes the
 * setting.
 */
using System;
using System.IO;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Services.ScriptsFolders
{
    internal class ScriptsFolderSettingService : IScriptsFolderSettingService
    {
        private readonly StringSetting m_ScriptsFolder;
        /// <summary>
        /// For example, with documents at D:\Docs and an application name App, this yields
        /// D:\Docs\App\Folders.
        /// </summary>
        private static string GetDefaultScriptsFolder()
        {
            var personalFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            return Path.Combine(Path.Combine(personalFolder, SQLApplication.Name),"Folders");
        }

        public string ScriptsFolder {
            get { return m_ScriptsFolder.Value; }
            set { m_ScriptsFolder.Value = value; }
        }

        public ScriptsFolderSettingService(IApplicationDetailsService applicationDetailsService)
        {
            var settingsRootKey = applicationDetailsService.GetRegistryKey("UI");
            m_ScriptsFolder = new StringSetting(settingsRootKey, "DefaultScriptsFolder", GetDefaultScriptsFolder());
            // Runs after the setting exists, because the check reads ScriptsFolder through it.
            CreateFolderIfNecessary();
        }

        private void CreateFolderIfNecessary()
        {
            try
            {
                // Only the unchanged default path is created; a user-chosen path that no longer
                // exists is left as stored. If creation fails, the setting is rewritten to the
                // documents folder, which no longer equals the default, so later constructions
                // skip this block. Any exception from the outer check is swallowed and leaves the
                // setting unchanged.
                if (ScriptsFolder == GetDefaultScriptsFolder() && !Directory.Exists(ScriptsFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(ScriptsFolder);
                    }
                    catch
                    {
                        // If the default folder does not exist and we cannot create it, then set it to My Documents..
                        ScriptsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
