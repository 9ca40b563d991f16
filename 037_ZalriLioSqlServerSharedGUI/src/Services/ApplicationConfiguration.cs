using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.ProjectService;
using ZalriLio.Honeycomb.Switcher.Interface;
using ZalriLio.SqlServer.SharedGUI.HoneycombProjectContextMapping;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// The schema comparison product's switches: filtering, snapshots and reports are on, and
    /// dependencies are deployed with their objects. The product's art is in no file, so its
    /// images are blank placeholders.
    /// </summary>
    internal class ApplicationConfiguration : IApplicationConfiguration
    {
        public bool EnableFilter => true;

        public bool EnableSnapshots => true;

        public bool EnableReports => true;

        public bool ShowInProductNotificationBanner => true;

        public Icon Icon => SystemIcons.Application;

        public Image SmallBlackProductImage { get; } = new Bitmap(16, 16);

        public Image LargeBlackProductImage { get; } = new Bitmap(32, 32);

        public Image Splash { get; } = new Bitmap(480, 300);

        public Image ProjectIcon { get; } = new Bitmap(32, 32);

        public string[] DefaultOptions => new string[0];

        public bool EnableIndividualDependencyDeployment => false;

        public Image DialogueIcon { get; } = new Bitmap(32, 32);

        /// <summary>The application options window is in no file.</summary>
        public DialogResult ShowApplicationOptions()
        {
            return MessageBox.Show("Application options are not available in this build.", SQLApplication.Name);
        }

        /// <summary>Offers no data source or project of its own to other programs.</summary>
        public IProductSwitcher CreateProductSwitcher(IProjectService projectService, ICurrentProjectService currentProjectService)
        {
            return new ProductSwitcherBase(default(KnownProgram), Enumerable.Empty<DataSourceWithNamingRule>);
        }
    }
}
