/*
 * Contract for a results window that reports its connection properties and its current grid
 * selections.
 */
using System.Collections.Generic;

using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid {
    public interface IResultsWindow {
        ConnectionProperties GetConnectionProperties();
        IEnumerable<ResultsGridSelection> GetSelections();
    }
}
