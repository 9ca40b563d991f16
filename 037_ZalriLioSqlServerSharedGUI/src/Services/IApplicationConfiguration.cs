using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces.ProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Honeycomb.Switcher.Interface;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// Per-product switches, images and defaults that let the shared UI serve different products.
    /// </summary>
    public interface IApplicationConfiguration
    {
        // The configuration can set up different UI options
        bool EnableFilter { get; }

        /// <summary>
        /// These flags turn snapshot, report and banner features on or off for the product.
        /// </summary>
        bool EnableSnapshots { get; }

        bool EnableReports { get; }

        bool ShowInProductNotificationBanner { get; }

        // And has a number of images for each different product
        Icon Icon { get; }

        /// <summary>
        /// Small and large variants of the product image.
        /// </summary>
        Image SmallBlackProductImage { get; }

        Image LargeBlackProductImage { get; }

        Image Splash { get; }

        Image ProjectIcon { get; }

        // And a default options setting for new projects
        string[] DefaultOptions { get;  }

        // Enable individual dependency deployment
        bool EnableIndividualDependencyDeployment { get; }

        /// <summary>
        /// Icon shown on the product's dialogs.
        /// </summary>
        Image DialogueIcon { get; }

        // Can show the application options form
        DialogResult ShowApplicationOptions();
        // Create and return a product switcher that is compatible with this product
        IProductSwitcher CreateProductSwitcher(IProjectService projectService, ICurrentProjectService currentProjectService);
    }
}
