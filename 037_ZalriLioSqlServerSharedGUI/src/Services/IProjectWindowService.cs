/*
 * Opens project windows to edit the current project, create a new one, open a different project by
 * object, by file name or by choice, respond to a product switcher context, or list the user's
 * projects. Each of these asynchronously yields an EditProjectWindowResult. The synchronous
 * members save a project, save it under a new name, write it to file, and give a save-as
 * directory.
 */
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface IProjectWindowService
    {
        /// <summary>
        /// Opens on the DataSource tab unless the caller passes another tab.
        /// </summary>
        Task<EditProjectWindowResult> ShowWindowForEditingCurrentProject(IProject project,
                                           ProjectConfigurationTab tabToOpen = ProjectConfigurationTab.DataSource);

        Task<EditProjectWindowResult> ShowWindowForNewProject();
        
        Task<EditProjectWindowResult> ShowWindowForOpeningDifferentProject(IProject project);
        Task<EditProjectWindowResult> ShowWindowForOpeningDifferentProject(string filename);
        Task<EditProjectWindowResult> ShowWindowForOpeningDifferentProject();
        
        Task<EditProjectWindowResult> ShowWindowForProductSwitcherContext(Honeycomb.Switcher.Interface.ProductContext contextData);
        
        Task<EditProjectWindowResult> ShowMyProjectsDialog();

        bool Save(IProject project);
        bool SaveAs(IProject project);

        bool WriteProjectToFile(IProject project);
        string SaveAsDirectory(IProject prj);

    }
}
