/*
 * Results-grid handler that opens the selected results in Excel through an OpenInExcelController
 * built once from the DTE services, results window and capability usage persister. Each status
 * query shows and enables the item only when licensed and the controller accepts the current
 * selection; clicks go straight to the controller.
 */
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SQLPrompt.CommonUI.Excel;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonPackageCommands.ResultsGridCommands
{
	public class OleCommandOpenInExcel : PromptOleMenuCommand
	{
		private readonly OpenInExcelController _openInExcelController;
		private readonly ISqlPromptOptions _options;

		public OleCommandOpenInExcel(
			ISqlPromptOptions options,
			IDteAddinServices dteAddinServices,
			IResultsWindow resultsWindow,
			IPackageGuids packageGuids,
			ICapabilityUsagePersister capabilityUsagePersister)
		: base(new(packageGuids.SQLPromptEnvironmentSpecificCommandsGuid, 14))
		{
			_options = options;
			_openInExcelController = new OpenInExcelController(dteAddinServices, resultsWindow, capabilityUsagePersister);
		}

		protected override void UpdateStatus()
		{
			var licensed = _options.IUIOptions.Licensed;
			// The selection check runs even when unlicensed, since both values are read before
			// they are combined.
			var currentSelectionIsValid = _openInExcelController.CurrentSelectionIsValid();
			Visible = licensed && currentSelectionIsValid;
			Enabled = licensed && currentSelectionIsValid;
		}

		protected override void Execute()
		{
			_openInExcelController.Execute();
		}
	}
}
