/*
 * Context-menu handler for creating a snippet: it shows the command only while the license is
 * active, an editor window is open and its selection is non-empty. On click it hands the current
 * editor window controller to a new CreateSnippetCommand.
 */
using ZalriLio.SQLPrompt.CommonUI.Commands.Menu;
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonPackageCommands.ContextMenuCommands
{
	public class OleCommandCreateSnippet : PromptOleMenuCommand
	{
		private readonly IEditorWindowController _editorWindowController;
		private readonly ISqlPromptOptions _options;

		public OleCommandCreateSnippet(ISqlPromptOptions options, IPackageGuids packageGuids, IEditorWindowController editorWindowController)
			: base(new(packageGuids.SQLPromptCommonCommandsGuid, 23))
		{
			_options = options;
			_editorWindowController = editorWindowController;
		}

		protected override void UpdateStatus()
		{
			// Command should be enabled and invisible, unless there is a selection to create a snippet from.
			Visible = _options.IUIOptions.Licensed &&
					   _editorWindowController.CurrentEditorWindow != null &&
					   !_editorWindowController.CurrentEditorWindow.Selection.IsEmpty;

			// Enabled skips the selection test, so an open editor with nothing selected leaves the
			// item enabled but hidden.
			Enabled = _options.IUIOptions.Licensed &&
					  (_editorWindowController.CurrentEditorWindow != null);
		}

		protected override void Execute()
		{
			// A fresh command is built on every click.
			CreateSnippetCommand command = new CreateSnippetCommand(CommonCommandNames.CreateSnippet.Name(), string.Empty, _editorWindowController);
			command.Execute();
		}
	}
}
