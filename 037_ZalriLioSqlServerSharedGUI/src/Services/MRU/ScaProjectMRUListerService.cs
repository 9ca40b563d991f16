/*
 * Keeps the 10 most recent SCA project paths in registry values named from the File{0} pattern
 * under the RecentSCAProjectList key.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Services.MRU
{
	class ScaProjectMRUListerService : IScaProjectMRUListerService
	{
		static readonly int MaxEntries = 10;
		readonly RegistryValuesList m_Registry;

		public ScaProjectMRUListerService(IApplicationDetailsService appDetails, ILoggingService loggingService)
		{
			var registryBaseKey = appDetails.GetRegistryKey("RecentSCAProjectList");
			m_Registry = new RegistryValuesList(loggingService, MaxEntries, registryBaseKey, "File{0}");
		}

		public IEnumerable<string> GetRecentProjects() => m_Registry.GetValues();

		public void AddRecentlyUsedProject(string projectPath)
		{
			// Loads the stored paths, gives them and the new path to MRUList with the cap
			// MaxEntries, and writes MRUList's output back through SetValues.
			var mru = new MRUList<string>(MaxEntries, GetRecentProjects());
			mru.AddRecentlyUsed(projectPath);
			m_Registry.SetValues(mru.GetRecentlyUsed().ToList());
		}
	}
}
