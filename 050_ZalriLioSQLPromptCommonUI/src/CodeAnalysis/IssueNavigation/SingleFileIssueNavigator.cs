/*
 * Takes the user to an issue in the file already open in an editor window by focusing that window
 * and putting the caret at the start of the issue's area.
 */
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.IssueNavigation
{
    internal sealed class SingleFileIssueNavigator: IIssueNavigator
    {
        private readonly IEditorWindow _editorWindow;

        public SingleFileIssueNavigator(IEditorWindow editorWindow)
        {
            _editorWindow = editorWindow;
        }
        
        public void Navigate(IAnalysisIssue issue)
        {
            _editorWindow.Focus();
            // Only the start of the area is used, so nothing is selected.
            _editorWindow.CaretPosition = issue.Area.Start;
        }
    }
}
