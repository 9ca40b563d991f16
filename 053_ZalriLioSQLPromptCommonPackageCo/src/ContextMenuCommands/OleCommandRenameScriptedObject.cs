/*
 * Context-menu handler for renaming a scripted object: it is visible and enabled when licensed and
 * an editor window is open. Each click creates a RenameScriptedObjectCommand with the command's
 * registered name and the editor window controller, then executes it.
 */
using ZalriLio.SQLPrompt.CommonUI.Commands;
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonPackageCommands.ContextMenuCommands
{
	public class OleCommandRenameScriptedObject : PromptOleMenuCommand
	{
		private readonly IEditorWindowController _editorWindowController;
		private readonly ISqlPromptOptions _options;

		/// <summary>
		/// Registered as ID 9 of the environment-specific group; the GUID and ID pair identifies
		/// this entry to the menu service.
		/// </summary>
		public OleCommandRenameScriptedObject(ISqlPromptOptions options, IPackageGuids packageGuids, IEditorWindowController editorWindowController)
			: base(new (packageGuids.SQLPromptEnvironmentSpecificCommandsGuid, 9))
		{
			_options = options;
			_editorWindowController = editorWindowController;
		}

		protected override void UpdateStatus()
		{
			Visible = _options.IUIOptions.Licensed && _editorWindowController.CurrentEditorWindow != null;
			Enabled = _options.IUIOptions.Licensed && _editorWindowController.CurrentEditorWindow != null;
		}

		protected override void Execute()
		{
			var command = new RenameScriptedObjectCommand(EnvironmentSpecificCommandNames.RenameScriptedObject.Name(), string.Empty, _editorWindowController);
			command.Execute();
		}
	}
}
