/*
 * Editor command, bound to Ctrl+B then Ctrl+P in the SQL scope, that hands the current window and
 * the caret's script index to the INSERT-into-UPDATE refactoring.
 */
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Refactor;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
	public class InsertIntoUpdateCommand : EditorWindowCommand
	{
		public InsertIntoUpdateCommand(
			string name,
			IInteractionService interactionService, 
			IEditorWindowController editorWindowController, 
			ICapabilityUsagePersister capabilityUsagePersister)
		: base(name, "Refactor INSERT into UPDATE", (x, _) => DoRefactoring(x, interactionService), capabilityUsagePersister, editorWindowController, null, true, keyboardShortcuts:"SQL::Ctrl+B, Ctrl+P")
		{
		}

		private static void DoRefactoring(IEditorWindow editorWindow, IInteractionService interactionService)
		{
			// Usage is reported before the refactoring runs, so it is counted even if the
			// refactoring then fails or changes nothing.
			UsageReportingService.GetUsageReporter(true).ReportFeatureUsage("refactoring.insertintoupdate.used");
			// The caret position is converted to an index into the script text, which the
			// refactoring takes as its starting point.
			var script = editorWindow.ScriptProvider.IndexFromPosition(editorWindow.CaretPosition);
			Refactor.Refactor.InsertIntoUpdate(editorWindow, interactionService, script);
		}
	}
}
