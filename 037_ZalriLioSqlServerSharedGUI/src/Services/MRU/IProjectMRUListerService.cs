/*
 * Returns the recently used project files and records a newly used one.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Services.MRU
{
    public interface IProjectMRUListerService
    {
        IEnumerable<string> GetMRUProjects();
        void AddRecentlyUsedProject(string projectFilename);
    }
}
