/*
 * Finds the SSMS grid results page by reading two private fields in turn: the view's results
 * control, then that control's grid results page.
 */
using ZalriLio.SqlPrompt.Core.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    public class SsmsResultsGrid : IResultsGrid
    {
        public object GetResultsPage(object view)
        {
            var resultsControl = view.GetFieldValue<object>("m_sqlResultsControl");
            var gridResultsPage = resultsControl.GetFieldValue<object>("m_gridResultsPage");
            return gridResultsPage;
        }
    }
}
