/*
 * Returns the view's TargetResultsPanel property as the results page, without checking whether the
 * lookup succeeded.
 */
using ZalriLio.SqlPrompt.Core.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    public class VsResultsGrid : IResultsGrid
    {
        public object GetResultsPage(object view)
        {
            view.TryGetPropertyValue<object>("TargetResultsPanel", out var resultsPanel);
            return resultsPanel;
        }
    }
}
