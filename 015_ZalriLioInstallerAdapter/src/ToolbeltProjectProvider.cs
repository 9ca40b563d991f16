/*
 * Builds the project once in the constructor. It loads the default project file and
 * ProjectItems.xml, turns each project item into an engine product, and applies default settings.
 * Every GetProject call then returns the same cached instance.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.InstallerEngine.ProjectItems;
using ZalriLio.InstallerEngine.Project;

namespace ZalriLio.Installer.Adapter
{
    public class ToolbeltProjectProvider : Interfaces.IProjectProvider
    {
        private readonly Project m_ToolbeltProject;

        public ToolbeltProjectProvider()
        {
            var project = ToolbeltProject.LoadFromDisk(ToolbeltProject.DefaultFileName());
            // A relative name, so it is resolved against the current directory.
            var projectItemSettings = ProjectItemsXml.Load("ProjectItems.xml");

            var products = project.ToolbeltProjectItems.Select(item => new ZalriLio.InstallerEngine.Product(item)).ToList();
            IEnumerable<ZalriLio.InstallerEngine.Product> updatedProducts;
            // Only the returned updatedProducts are used afterwards; the input list is not passed
            // on.
            projectItemSettings.PutDefaultSettingOnProducts(products, out updatedProducts);
            var engineProducts = updatedProducts.Cast<InstallerEngine.Interfaces.IEngineProduct>();
            m_ToolbeltProject = new Project(engineProducts, project.Title, project.EULA);
        }

        public Project GetProject()
        {
            return m_ToolbeltProject;
        }
    }
}
