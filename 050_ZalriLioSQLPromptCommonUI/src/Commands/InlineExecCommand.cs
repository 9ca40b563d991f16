using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Refactor;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SQLPrompt.Format.Engine;
using ZalriLio.SQLPrompt.Format.Engine.Styles;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
	public class InlineExecCommand : EditorWindowCommand
	{
		/// <summary>
		/// The editor-window callback ignores its second argument and runs InlineExec on the
		/// current window. The shortcut is the chord Ctrl+B then Ctrl+I.
		/// </summary>
		public InlineExecCommand(
			string name,
			string caption,
			IInteractionService interactionService,
			IEditorWindowController editorWindowController,
			ICapabilityUsagePersister capabilityUsagePersister,
			IFormatter formatter,
			IActiveStyleTracker activeStyleTracker
		) : base(name, caption, (editorWindow, _) => Refactor.Refactor.InlineExec(editorWindow, interactionService, formatter, activeStyleTracker), capabilityUsagePersister, editorWindowController, null, true, shortcuts:"SQL::Ctrl+B, Ctrl+I")
		{
		}
	}
}
