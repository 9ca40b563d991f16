/*
 * Reaches the grid results page of an SSMS query view by reading two private fields through
 * reflection, first m_sqlResultsControl and then m_gridResultsPage.
 */
using System.Data;
using ZalriLio.SQLPrompt.CommonUI.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    public class SsmsResultsGrid : IResultsGrid
    {
        public object GetResultsPage(object view)
        {
            var sqlResultsControl = view.GetFieldValue<object>("m_sqlResultsControl");
            var gridResultsPage = sqlResultsControl.GetFieldValue<object>("m_gridResultsPage");
            return gridResultsPage;
        }
    }
}
