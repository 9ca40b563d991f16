/*
 * Gets a results page for a results pane; both are untyped objects.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid {
    public interface IResultsGrid {
        object GetResultsPage(object resultsPane);
    }
}
