/*
 * Returns the recently used project folders and records a newly used one.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Services.MRU
{
    public interface IProjectFolderMRUListerService
    {
        IEnumerable<string> GetMRUProjectFolders();
        void AddRecentlyUsedProjectFolder(string folderName);
    }
}
