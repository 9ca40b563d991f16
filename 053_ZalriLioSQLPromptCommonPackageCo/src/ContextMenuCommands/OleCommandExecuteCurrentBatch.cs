/*
 * Context-menu handler for running the batch under the cursor: it is visible and enabled exactly
 * when the license is active and an editor window is open, and each click builds a new
 * ExecuteCurrentBatchCommand over the editor window controller and runs it.
 */
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Commands.ScopeExecution;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonPackageCommands.ContextMenuCommands
{
	public class OleCommandExecuteCurrentBatch : PromptOleMenuCommand
	{
		private readonly IEditorWindowController _editorWindowController;
		private readonly ISqlPromptOptions _options;

		/// <summary>
		/// Registers under ID 7 of the environment-specific command group; the GUID and ID together
		/// select which menu entry this handler answers.
		/// </summary>
		public OleCommandExecuteCurrentBatch(ISqlPromptOptions options, IPackageGuids packageGuids, IEditorWindowController editorWindowController)
			: base(new (packageGuids.SQLPromptEnvironmentSpecificCommandsGuid, 7))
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
			var command = new ExecuteCurrentBatchCommand(EnvironmentSpecificCommandNames.ExecuteCurrentBatch.Name(), string.Empty, _editorWindowController);
			command.Execute();
		}
	}
}
