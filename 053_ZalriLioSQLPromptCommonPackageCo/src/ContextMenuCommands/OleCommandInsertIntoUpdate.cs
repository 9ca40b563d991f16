/*
 * Context-menu handler for the insert-into-update command, shown and enabled together when the
 * license is active and an editor window is open; a click creates an InsertIntoUpdateCommand and
 * runs it.
 */
using ZalriLio.SQLPrompt.CommonUI.Commands;
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonPackageCommands.ContextMenuCommands
{
	public class OleCommandInsertIntoUpdate : PromptOleMenuCommand
	{
		private readonly IEditorWindowController _editorWindowController;
		private readonly ISqlPromptOptions _options;

		public OleCommandInsertIntoUpdate(
			ISqlPromptOptions options, IPackageGuids packageGuids, IEditorWindowController editorWindowController)
			: base(new (packageGuids.SQLPromptCommonCommandsGuid, 45))
		{
			_options = options;
			_editorWindowController = editorWindowController;
		}

		protected override void Execute()
		{
			// Unlike the sibling handlers, this command takes only its name and the controller,
			// with no empty second string.
			var insertIntoUpdateCommand = new InsertIntoUpdateCommand(
				CommonCommandNames.InsertIntoUpdate.Name(), _editorWindowController);
			insertIntoUpdateCommand.Execute();
		}

		protected override void UpdateStatus()
		{
			// Computed once so that both flags always match.
			var isVisible = _options.IUIOptions.Licensed && _editorWindowController.CurrentEditorWindow != null;
			Visible = isVisible;
			Enabled = isVisible;
		}
	}
}
