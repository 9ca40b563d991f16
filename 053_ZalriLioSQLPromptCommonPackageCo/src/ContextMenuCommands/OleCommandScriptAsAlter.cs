/*
 * Context-menu handler for scripting an object as ALTER, gated on an active license and an open
 * editor window. Unlike its sibling handlers, it builds one ScriptAsAlterCommand in the
 * constructor, wiring in the query window factory and command executor, and reuses that instance
 * for every click.
 */
using ZalriLio.SQLPrompt.CommonUI.Commands;
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonPackageCommands.ContextMenuCommands
{
	public class OleCommandScriptAsAlter : PromptOleMenuCommand
	{
		private readonly IEditorWindowController _editorWindowController;
		private readonly ISqlPromptOptions _options;
		private readonly ScriptAsAlterCommand _scriptAsAlterCommand;

		public OleCommandScriptAsAlter(
			ISqlPromptOptions options, IQueryWindowFactory queryWindowFactory, IDTECommandExecutor commandExecutor,
			IPackageGuids packageGuids, IEditorWindowController editorWindowController)
			: base(new(packageGuids.SQLPromptEnvironmentSpecificCommandsGuid, 11))
		{
			_options = options;
			_editorWindowController = editorWindowController;
			// Because this instance lives as long as the handler, any state it keeps carries over
			// between executions, and its name is resolved only once.
			_scriptAsAlterCommand = new ScriptAsAlterCommand(EnvironmentSpecificCommandNames.ScriptAsAlter.Name(),
				string.Empty, queryWindowFactory, commandExecutor, _editorWindowController);
		}

		protected override void UpdateStatus()
		{
			Visible = _options.IUIOptions.Licensed && _editorWindowController.CurrentEditorWindow != null;
			Enabled = _options.IUIOptions.Licensed && _editorWindowController.CurrentEditorWindow != null;
		}

		protected override void Execute()
		{
			_scriptAsAlterCommand.Execute();
		}
	}
}
