using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.UI.Services.Changes
{
    /// <summary>
    /// What the changes page asks of the add-in (written from the callers).
    /// </summary>
    public interface IChangesCallbacks
    {
        SimpleChanges Refresh();

        SimpleChanges UpdateSelection(IEnumerable<SelectionStateDataModel> selections);
    }
}
