/*
 * Returns the recently read scripts folders and records a newly read folder.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Services.MRU
{
    public interface IScriptFolderMRUListerService
    {
        IEnumerable<string> GetRecentlyReadScriptsFolders();

        void AddRecentlyReadScriptsFolder(string folder);
    }
}
