/*
 * Records recently opened project files in registry values named from the File{0} pattern under
 * the MostRecentlyUsedFiles key, capped at 10. Adding a project rebuilds the list through MRUList
 * and stores it. It then saves the file's folder as the current project directory, sends
 * MruProjectListChanged through the event aggregator and adds the file to the Windows jump list's
 * recent category.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Shell;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Events;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Services.MRU
{
    class ProjectMRUListerService : IProjectMRUListerService
    {
        const int c_MaxMruCount = 10;

        readonly IEventAggregator m_EventAggregator;
        readonly IProjectSettingsService m_ProjectSettingsService;
        readonly RegistryValuesList m_Registry;

        public ProjectMRUListerService(IApplicationDetailsService appDetails, ILoggingService loggingService, IEventAggregator eventAggregator, IProjectSettingsService projectSettingsService)
        {
            m_EventAggregator = eventAggregator;
            m_ProjectSettingsService = projectSettingsService;
            var registryBaseKey = appDetails.GetRegistryKey("MostRecentlyUsedFiles");
            m_Registry = new RegistryValuesList(loggingService, c_MaxMruCount, registryBaseKey, "File{0}");
        }

        public IEnumerable<string> GetMRUProjects() => m_Registry.GetValues();

        public void AddRecentlyUsedProject(string projectFilename)
        {
            var mru = new MRUList<string>(c_MaxMruCount, GetMRUProjects());
            mru.AddRecentlyUsed(projectFilename);
            m_Registry.SetValues(mru.GetRecentlyUsed().ToList());
            // Path.GetDirectoryName strips the file name, so Projects\Db.sdp gives Projects.
            m_ProjectSettingsService.ProjectDirectory = Path.GetDirectoryName(projectFilename);

            // The registry is written before this message is sent, so a handler that calls
            // GetMRUProjects reads a list that already holds the new file.
            m_EventAggregator.SendMessage<MruProjectListChanged>();
            JumpList.AddToRecentCategory(projectFilename);
        }
    }
}
