using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands
{
    /// <summary>
    /// The menu entry copies the results-grid selection as an IN clause. It builds its own
    /// controller from the given results window and persister and hands execution to that
    /// controller.
    /// </summary>
    public sealed class CopyAsInClauseMenuCommand : IMenuCommand
    {
        private readonly ILicensingStatus _licensingStatus;
        private readonly CopyAsInClauseController _copyAsInClauseController;

        public CopyAsInClauseMenuCommand(
            ILicensingStatus licensingStatus, 
            IResultsWindow resultsWindow,
            ICapabilityUsagePersister capabilityUsagePersister)
        {
            _licensingStatus = licensingStatus;
            _copyAsInClauseController = new CopyAsInClauseController(resultsWindow, capabilityUsagePersister);
        }

        /// <summary>
        /// No caption is supplied from this class.
        /// </summary>
        public string Text => null;

        /// <summary>
        /// Visible and Enabled use the same test on each query: licensed, and the controller
        /// reports a valid current selection. Execute does not repeat this test.
        /// </summary>
        public bool Visible => _licensingStatus.IsEnabled && _copyAsInClauseController.CurrentSelectionIsValid();

        public bool Enabled => _licensingStatus.IsEnabled && _copyAsInClauseController.CurrentSelectionIsValid();

        public bool Checked => false;

        public void Execute()
        {
            _copyAsInClauseController.Execute();
        }
    }
}
