/*
 * Gets the results panel of a Visual Studio query view from its TargetResultsPanel property,
 * ignoring whether the lookup succeeded.
 */
using ZalriLio.SQLPrompt.CommonUI.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    public class VsResultsGrid : IResultsGrid
    {
        public object GetResultsPage(object view)
        {
            object result;
            view.TryGetPropertyValue("TargetResultsPanel", out result);
            return result;
        }
    }
}
