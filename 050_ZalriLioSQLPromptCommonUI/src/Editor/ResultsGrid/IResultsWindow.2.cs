/*
 * Gives a results window's connection properties and a sequence of its results grid selections.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    public interface IResultsWindow
    {
        ConnectionProperties GetConnectionProperties();

        IEnumerable<ResultsGridSelection> GetSelections();
    }
}
