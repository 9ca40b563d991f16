/*
 * Maps an untyped results pane object to an untyped results page.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    public interface IResultsGrid
    {
        object GetResultsPage(object resultsPane);
    }
}
