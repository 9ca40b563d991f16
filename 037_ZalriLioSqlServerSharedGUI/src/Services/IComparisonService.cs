using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Model;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// ComparisonService.
    /// </summary>
    public interface IComparisonService
    {
        /// <summary>
        /// Runs the population and comparison.
        /// </summary>
        /// <param name="parentWindow">The parent window.</param>
        /// <param name="project">The project.</param>
        /// <param name="forceReregistration">if set to <c>true</c> [force reregistration].</param>
        /// <returns><c>null</c> if user pressed cancel</returns>
        IComparisonState RunPopulationAndComparison(WindowHandleWrapper parentWindow, IProject project, bool forceReregistration, bool isDifferentProject);
    }
}
