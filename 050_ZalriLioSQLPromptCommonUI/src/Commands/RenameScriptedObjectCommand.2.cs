/*
 * Renames the object under the caret, bound to F2 in SQL scope. The command needs suggestions to
 * be on: if they are off, it asks the user, and a Yes turns them on, saves the options and reports
 * the change before the rename goes ahead. The rename itself finds every position that refers to
 * the object and turns them all into linked hot-spot markers in the current editor window.
 */
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.FeatureUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    /// <summary>
    /// A command to that renames the selected object. 
    /// </summary>
    public class RenameScriptedObjectCommand : DefaultCommandImpl
    {
        private readonly IEditorWindowController _editorWindowController;

        public RenameScriptedObjectCommand(string commandName, string caption,
                                   IEditorWindowController editorWindowController)
            : base(commandName, caption, MenuIcons.None, "SQL::F2")
        {
            _editorWindowController = editorWindowController;
        }

        protected override void DoAction()
        {
            // The window is read once so that every later step acts on the same editor, even if
            // the active window changes while the prompt is open.
            var currentEditorWindow = _editorWindowController.CurrentEditorWindow; ;
            if (currentEditorWindow == null) return;

            if (!currentEditorWindow.PromptingEnabled)
            {
                var userChoseToEnablePrompting = MessageBox.Show(
                                    "You need to enable suggestions to use Rename.\r\nWould you like to enable suggestions?",
                                    "SQL Prompt", MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) == DialogResult.Yes;
                // Choosing No ends the command with the options left as they were.
                if (!userChoseToEnablePrompting)
                {
                    return;
                }

                currentEditorWindow.Options.IUIOptions.SuggestionsEnabled = true;
                // The options are saved right away, so suggestions stay on after a restart and not
                // only for this rename.
                currentEditorWindow.Options.IUIOptions.SaveOptions();


                var suggestionsEnabledUsageEvent = FeatureUsageEventTypeFactory.SuggestionsEnabled(new SuggestionsEnabledPayload(SuggestionsEnabledPayload.SuggestionContext.RenameMenuItem));
                var usageReporter = UsageReportingService.GetUsageReporter();
                usageReporter.ReportFeatureUsage(suggestionsEnabledUsageEvent);
            }

            if (currentEditorWindow.TryGetRenamePositionsAtCaret(out var renamePositions))
            {
                // A zero-width range at the end of the first rename position, passed as the place
                // for the markers.
                var place = new SqlPrompt.Metadata.Utils.Range(renamePositions[0].End, renamePositions[0].End);
                currentEditorWindow.CreateHotSpotMarkersAtPositions(new[] {new SqlPrompt.Metadata.Engine.Snippets.HotSpotCollectionReferences(string.Empty, renamePositions)}, place, true);
            }
        }

        /// <summary>
        /// A missing editor window turns the null-conditional into null, and the ?? true then hides
        /// the command just as an empty caret position does.
        /// </summary>
        public override CommandStatus Status => _editorWindowController.CurrentEditorWindow?.CaretPosition.IsEmptyPosition ?? true ? CommandStatus.HiddenAndDisabled : CommandStatus.Enabled;
    }
}
