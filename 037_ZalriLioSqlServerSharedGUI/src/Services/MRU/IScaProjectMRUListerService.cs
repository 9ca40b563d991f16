/*
 * Returns the recent Sca project paths and records a newly used project path.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Services.MRU
{
    public interface IScaProjectMRUListerService
    {
        IEnumerable<string> GetRecentProjects();
        void AddRecentlyUsedProject(string projectPath);
    }
}
