/*
 * Results-grid handler for scripting the selected rows as INSERT statements. A
 * ScriptAsInsertController, built once from the query window factory, results window and
 * capability usage persister, decides whether the selection qualifies and does the scripting. The
 * item is shown and enabled only when that check passes and the license is active.
 */
using ZalriLio.SQLPrompt.CommonUI;
using ZalriLio.SQLPrompt.CommonUI.Commands;
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;

namespace ZalriLio.SQLPrompt.CommonPackageCommands.ResultsGridCommands
{
	public class OleCommandScriptAsInsert : PromptOleMenuCommand
	{
		private readonly ISqlPromptOptions _options;
		private readonly ScriptAsInsertController _scriptAsInsertController;

		public OleCommandScriptAsInsert(
			ISqlPromptOptions options,
			IQueryWindowFactory queryWindowFactory,
			IResultsWindow resultsWindow,
			ActiveWindowForVSAndSsms activeWindow,
			IPackageGuids packageGuids,
			ICapabilityUsagePersister capabilityUsagePersister)
			: base(new(packageGuids.SQLPromptEnvironmentSpecificCommandsGuid, 12))
		{
			_options = options;
			// GetConnectionProperties is passed as a method group, so the controller can read the
			// connection when it needs it rather than at construction.
			_scriptAsInsertController = new ScriptAsInsertController(queryWindowFactory, resultsWindow, resultsWindow.GetConnectionProperties, capabilityUsagePersister);
		}

		protected override void UpdateStatus()
		{
			var licensed = _options.IUIOptions.Licensed;
			var currentSelectionIsValid = _scriptAsInsertController.CurrentSelectionIsValid();
			Visible = licensed && currentSelectionIsValid;
			Enabled = licensed && currentSelectionIsValid;
		}

		protected override void Execute()
		{
			_scriptAsInsertController.Execute();
		}
	}
}
