using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Diff.ChangeSets
{
    /// <summary>
    /// A database's changes to commit and which of them are ticked (written from the callers).
    /// </summary>
    public interface IChangesModel
    {
        SimpleChanges SimpleChanges { get; }

        void OnSelectionChanged(IEnumerable<SelectionStateDataModel> changedItems);
    }
}
