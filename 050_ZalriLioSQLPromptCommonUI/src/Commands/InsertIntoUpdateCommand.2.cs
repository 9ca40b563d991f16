/*
 * Registers the INSERT-to-UPDATE refactoring as an editor command bound to the Ctrl+B, Ctrl+P
 * chord in SQL scope. Each invocation first reports a feature-usage event, then converts the caret
 * position to a character index and passes it to the shared refactoring routine.
 */
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Refactor;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.FeatureUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Reporting;
namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    public class InsertIntoUpdateCommand : EditorWindowCommand
    {
        public InsertIntoUpdateCommand(string name, IEditorWindowController editorWindowController)
            : base(name, "Refactor INSERT into UPDATE", DoRefactoring, editorWindowController, null, true, MenuIcons.None, new[] { "SQL::Ctrl+B, Ctrl+P" })
        {
        }


        /// <summary>
        /// Reports usage before refactoring, so the event is counted even when nothing at the caret
        /// can be refactored.
        /// </summary>
        private static void DoRefactoring(IEditorWindow editorWindow)
        {
            SendInsertIntoUpdateRefactoringMetric();
            // The caret is a line/column position, but the refactoring works on a flat character
            // index into the script text.
            var caretPositionIndex = editorWindow.ScriptProvider.IndexFromPosition(editorWindow.CaretPosition);
            Refactor.Refactor.InsertIntoUpdate(editorWindow, caretPositionIndex);
        }


        private static void SendInsertIntoUpdateRefactoringMetric()
        {
            var insertIntoUpdateRefactoringUsage = FeatureUsageEventTypeFactory.InsertIntoUpdateRefactoring();

            var usageReporter = UsageReportingService.GetUsageReporter();
            usageReporter.ReportFeatureUsage(insertIntoUpdateRefactoringUsage);
        }
    }
}
