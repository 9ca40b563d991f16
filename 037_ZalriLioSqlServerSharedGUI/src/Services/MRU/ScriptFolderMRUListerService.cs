/*
 * Tracks recently read script folders in registry values named from File{0} under
 * RecentScriptFolderList, at most 10 of them.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Services.MRU
{
	public class ScriptFolderMRUListerService : IScriptFolderMRUListerService
	{
		static readonly int MaxEntries = 10;
		readonly RegistryValuesList m_Registry;

		public ScriptFolderMRUListerService(IApplicationDetailsService appDetails, ILoggingService loggingService)
		{
			var baseRegistryKey = appDetails.GetRegistryKey("RecentScriptFolderList");
			m_Registry = new RegistryValuesList(loggingService, MaxEntries, baseRegistryKey, "File{0}");
		}

		public IEnumerable<string> GetRecentlyReadScriptsFolders() => m_Registry.GetValues();

		public void AddRecentlyReadScriptsFolder(string fileName)
		{
			// Each add reads the stored folders, passes them and the new entry through MRUList
			// capped at MaxEntries, and writes the output back with SetValues.
			// GetRecentlyReadScriptsFolders reads those same values.
			var mru = new MRUList<string>(MaxEntries, GetRecentlyReadScriptsFolders());
			mru.AddRecentlyUsed(fileName);
			m_Registry.SetValues(mru.GetRecentlyUsed().ToList());
		}
	}
}
