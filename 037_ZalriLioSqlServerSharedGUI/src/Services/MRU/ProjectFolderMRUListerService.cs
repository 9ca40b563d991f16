/*
 * Keeps a registry-backed list of recently used project folders in the ProjectDirectoryHistory
 * value under the UI key. Reading returns the stored array. Adding rebuilds the list through
 * MRUList with a cap of 10 and writes the result back as a new array.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Services.MRU
{
    class ProjectFolderMRUListerService : IProjectFolderMRUListerService
    {
        private const int c_MaxMruCount = 10;

        readonly StringArraySetting m_RegistrySetting;

        public ProjectFolderMRUListerService(IApplicationDetailsService appDetails, IProjectSettingsService projectSettings)
        {
            var baseKey = appDetails.GetRegistryKey("UI");
            // The third argument is a one-element array that holds the project directory current
            // when the service is built.
            m_RegistrySetting = new StringArraySetting(baseKey, "ProjectDirectoryHistory", new[] { projectSettings.ProjectDirectory });
        }

        public IEnumerable<string> GetMRUProjectFolders() => m_RegistrySetting.Value;

        public void AddRecentlyUsedProjectFolder(string folderName)
        {
            // The cap c_MaxMruCount (10) goes to MRUList, which sets the order and trimming; only
            // its output is stored.
            var mru = new MRUList<string>(c_MaxMruCount, GetMRUProjectFolders());
            mru.AddRecentlyUsed(folderName);
            m_RegistrySetting.Value = mru.GetRecentlyUsed().ToArray();
        }
    }
}
