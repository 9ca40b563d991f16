/*
 * Stores recently read snapshot files in registry values named from File{0} under
 * RecentScriptedFileList, capped at 10.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Services.MRU
{
	public class SnapshotMRUListerService : ISnapshotMRUListerService
	{
		static readonly int MaxEntries = 10;
		readonly RegistryValuesList m_Registry;

		public SnapshotMRUListerService(IApplicationDetailsService appDetails, ILoggingService loggingService)
		{
			var registryBaseKey = appDetails.GetRegistryKey("RecentScriptedFileList");
			m_Registry = new RegistryValuesList(loggingService, MaxEntries, registryBaseKey, "File{0}");
		}

		public IEnumerable<string> GetRecentlyReadSnapshots() => m_Registry.GetValues();

		public void AddRecentlyReadSnapshot(string fileName)
		{
			// Each add reads, changes and writes the registry list: it loads the values, passes
			// them through MRUList with MaxEntries, then stores the result with SetValues.
			var mru = new MRUList<string>(MaxEntries, GetRecentlyReadSnapshots());
			mru.AddRecentlyUsed(fileName);
			m_Registry.SetValues(mru.GetRecentlyUsed().ToList());
		}
	}
}
