/*
 * Asynchronously lists detail view models for the projects found in a given folder.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using ZalriLio.SqlServer.SharedGUI.ViewModels.MyProjects;

namespace ZalriLio.SqlServer.SharedGUI.Services.ProjectLister
{
    public interface IProjectListerService
    {
        Task<List<IProjectDetailsViewModel>> GetProjectList(string projectFolder);
    }
}
