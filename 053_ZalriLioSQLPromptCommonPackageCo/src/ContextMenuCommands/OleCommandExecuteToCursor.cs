/*
 * Context-menu handler for executing up to the cursor, gated on an active license and an open
 * editor window. A click restarts the debug session when the debugger is not in design mode, and
 * otherwise runs a new ExecuteToCursorCommand on the current editor window.
 */
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Commands.ScopeExecution;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonPackageCommands.ContextMenuCommands
{
	public class OleCommandExecuteToCursor : PromptOleMenuCommand
	{
		private readonly IEditorWindowController _editorWindowController;
		private readonly ISqlPromptOptions _options;
		private readonly IDteAddinServices _services;

		public OleCommandExecuteToCursor(ISqlPromptOptions options, IDteAddinServices services, IPackageGuids packageGuids, IEditorWindowController editorWindowController)
			: base(new (packageGuids.SQLPromptEnvironmentSpecificCommandsGuid, 8))
		{
			_options = options;
			_services = services;
			_editorWindowController = editorWindowController;
		}

		protected override void UpdateStatus()
		{
			Visible = _options.IUIOptions.Licensed && _editorWindowController.CurrentEditorWindow != null;
			Enabled = _options.IUIOptions.Licensed && _editorWindowController.CurrentEditorWindow != null;
		}

		protected override void Execute()
		{
			// In run or break mode the click issues Debug.Restart instead of executing, which
			// differs from the current-statement handler that stops debugging in the same state;
			// only design mode reaches the execute-to-cursor path.
			if (_services.Application.Debugger.CurrentMode != EnvDTE.dbgDebugMode.dbgDesignMode)
			{
				_services.Application.ExecuteCommand("Debug.Restart");
			}
			else
			{
				var command = new ExecuteToCursorCommand(
					EnvironmentSpecificCommandNames.ExecuteToCursor.Name(),
					string.Empty, _editorWindowController);
				command.Execute();
			}
		}
	}
}
