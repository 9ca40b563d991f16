/*
 * Status handler for the set-active-style menu entry in the formatting group: it only toggles
 * visibility, showing the entry when licensed with an editor window open.
 */
using System.ComponentModel.Design;
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonPackageCommands.ContextMenuCommands
{
	public class OleCommandSetActiveStyleSubMenu : PromptOleMenuCommand
	{
		private const int c_SetActiveStyleMenuId = 1024;
		private readonly IEditorWindowController _editorWindowController;
		private readonly ISqlPromptOptions _options;

		public OleCommandSetActiveStyleSubMenu(ISqlPromptOptions options, IPackageGuids packageGuids, IEditorWindowController editorWindowController)
			: base(new (packageGuids.SQLPromptFormattingMenuCommandsGuid, c_SetActiveStyleMenuId))
		{
			_options = options;
			_editorWindowController = editorWindowController;
		}

		protected override void UpdateStatus()
		{
			// Enabled is left unchanged here, and the base defaults are not applied because this
			// override replaces them.
			Visible = _options.IUIOptions.Licensed && _editorWindowController.CurrentEditorWindow != null;
		}

		protected override void Execute()
		{
		}
	}
}
