/*
 * Editor command, bound to F2 in the SQL scope, that starts an in-place rename of the identifier
 * at the caret. It requires suggestions to be on, and offers to enable and save that setting
 * first. It then places every rename position into one hot-spot collection in the editor.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Options.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
	public sealed class RenameScriptedObjectCommand : DefaultCommandImpl
	{
		private readonly IEditorWindowController _editorWindowController;
		private readonly IUIOptionsSaver _uiOptionsSaver;

		public RenameScriptedObjectCommand(string commandName, string caption, IEditorWindowController editorWindowController, IUIOptionsSaver uiOptionsSaver) : base(commandName, caption, shortcuts: "SQL::F2")
		{
			_editorWindowController = editorWindowController;
			_uiOptionsSaver = uiOptionsSaver;
		}
		protected override void DoAction()
		{
			var currentWindow = _editorWindowController.CurrentEditorWindow;
			if (currentWindow == null) return;

			if (!currentWindow.PromptingEnabled)
			{
				var result = MessageBox.Show("You need to enable suggestions to use Rename.\r\nWould you like to enable suggestions?",
					"SQL Prompt",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question);

				// Only Yes and No are offered, so any answer but No goes on to enable suggestions.
				if (result == DialogResult.No)
				{
					return;
				}

				currentWindow.Options.UI.SuggestionsEnabled = true;
				// The change goes through the options saver rather than only being set on this
				// window's options.
				_uiOptionsSaver.Save(currentWindow.Options.UI);
				UsageReportingService.GetUsageReporter(true).ReportFeatureUsage("suggestions.enabled", new PayloadItem("origin_menu", "smart_rename"));
			}
			
			if (currentWindow.TryGetRenamePositionsAtCaret(out var renameAtPosition))
			{
				// A zero-length range at the end of the first rename position, passed as the
				// end-of-expression position; a first position ending at 42 gives the range 42 to
				// 42.
				var endOfExpressionPosition = new ZalriLio.SqlPrompt.Metadata.Utils.Range(renameAtPosition[0].End, renameAtPosition[0].End);
				currentWindow.CreateHotSpotMarkersAtPositions(
					new ZalriLio.SqlPrompt.Metadata.Engine.Snippets.HotSpotCollectionReferences[]{new ZalriLio.SqlPrompt.Metadata.Engine.Snippets.HotSpotCollectionReferences(string.Empty, renameAtPosition)}, endOfExpressionPosition, true);
			}
		}

		public override CommandStatus Status
		{
			get
			{
				var currentWindow = _editorWindowController.CurrentEditorWindow;
				if (currentWindow == null) return CommandStatus.DisabledAndUnchecked;

				// Enabled whenever the caret has a position, even with no renameable identifier
				// under it; DoAction then creates no markers.
				if (!currentWindow.CaretPosition.IsEmptyPosition) return CommandStatus.SupportedAndEnabled;

				return CommandStatus.DisabledAndUnchecked;
			}
		}
	}
}
