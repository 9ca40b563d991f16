/*
 * Keeps the current-project state in memory: a settable synchronization direction and comparison
 * options, no current project, and commands left null. Each read of either comparison source
 * builds a new source whose image delegate points back at this service. The tint it draws with
 * therefore follows SynchronizationDirection at the moment an image is requested, not when the
 * source was made. SwitchSynchronizationDirection flips that direction, which changes both the
 * arrow and the side colours. The project, comparison and deployment methods do nothing, return
 * null or report false.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Input;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;

namespace ZalriLio.SqlServer.SharedGUI.Services.Fake
{
    public class FakeCurrentProjectService : ICurrentProjectService
    {
        public SynchronizationDirection SynchronizationDirection { get; set; }

        /// <summary>
        /// This builds a new object on every read, so two reads never return the same reference.
        /// </summary>
        public IComparisonSource LeftComparisonSource => new FakeComparisonSource { ImageFunc = GetLeftDataSourceImage };
        public Image GetArrowImage(ArrowImageSize imageSize) => ArrowImagesHelper.GetArrow(SynchronizationDirection, imageSize, Hue.White);
        public IComparisonSource RightComparisonSource => new FakeComparisonSource { ImageFunc = GetRightDataSourceImage };

        public IComparisonState ComparisonState => null;
        /// <summary>
        /// These explicit interface commands have no setter or initializer, so they always read as
        /// null.
        /// </summary>
        ICommand ICurrentProjectService.SwitchSynchronizationDirection { get; }
        ICommand ICurrentProjectService.RefreshComparison { get; }
        ICommand ICurrentProjectService.ShowSynchronizationWizard { get; }
        ICommand ICurrentProjectService.ToggleFilterPanelVisibility { get; }
        public bool IsCurrentProject => false;

        public IProject CurrentProject { get; private set; }

        public bool IncludeIdenticalRecords { get; set; }
        public bool IgnoreWhiteSpace { get; set; }
        public bool CaseSensitive { get; set; }
        public void LoadProjectComparisonResults(IComparisonState comparisonState) { }
        public void CloseProject() { }
        public void UpdateProject(IProject newProject) { }
        public bool CanDeploy() => false;

        public static void ShowSynchronizationWizard()
        {
            System.Windows.Forms.MessageBox.Show("Showing the Deployment Wizard");
        }

        public Image GetLeftDataSourceImage(DataSourceImageSize imageSize)
        {
            // The fore colour depends on both the side and the direction, so swapping the
            // direction recolours the folder image.
            var color = ProjectHeaderColors.GetForeColor(DataSourceSide.Left, SynchronizationDirection);
            return DataSourceImagesHelper.GetDataSourceImage(DataSourceType.Folder, DataSourceImageSize.Size32, color);
        }

        public Image GetRightDataSourceImage(DataSourceImageSize imageSize)
        {
            var color = ProjectHeaderColors.GetForeColor(DataSourceSide.Right, SynchronizationDirection);
            return DataSourceImagesHelper.GetDataSourceImage(DataSourceType.Folder, DataSourceImageSize.Size32, color);
        }

        public void SwitchSynchronizationDirection()
        {
            SynchronizationDirection = SynchronizationDirection.Swap();
        }

        public void RefreshComparison()
        {
        }

        public void ToggleFilterPanelVisibility()
        {
        }

        public object RunPopulationAndComparison(IWin32Window parent, IProject project)
        {
            return null;
        }
    }

}
