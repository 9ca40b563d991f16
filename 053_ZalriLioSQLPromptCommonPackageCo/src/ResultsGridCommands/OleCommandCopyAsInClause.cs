/*
 * Results-grid handler for copying the selection as an IN clause; a controller built over the
 * results window both checks the selection and performs the copy.
 */
using ZalriLio.SQLPrompt.CommonUI.Commands;
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonPackageCommands.ResultsGridCommands
{
	public class OleCommandCopyAsInClause : PromptOleMenuCommand
	{
		private readonly CopyAsInClauseController _copyAsInClauseController;
		private readonly ISqlPromptOptions _options;

		public OleCommandCopyAsInClause(
			ISqlPromptOptions options,
			IResultsWindow resultsWindow,
			IPackageGuids packageGuids
		)
			: base(new(packageGuids.SQLPromptEnvironmentSpecificCommandsGuid, 13))
		{
			_options = options;
			_copyAsInClauseController = new CopyAsInClauseController(resultsWindow);
		}

		protected override void Execute()
		{
			_copyAsInClauseController.Execute();
		}

		protected override void UpdateStatus()
		{
			var licensed = _options.IUIOptions.Licensed;
			// Selection validity is re-checked on every status query, so the item is shown and
			// enabled only while licensed with a selection the controller accepts.
			var currentSelectionIsValid = _copyAsInClauseController.CurrentSelectionIsValid();
			Visible = licensed && currentSelectionIsValid;
			Enabled = licensed && currentSelectionIsValid;
		}
	}
}
