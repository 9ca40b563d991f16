using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Diff.ChangeSets
{
    /// <summary>
    /// No changes: selections are ignored (written from the callers).
    /// </summary>
    public sealed class NullChangesModel : IChangesModel
    {
        public SimpleChanges SimpleChanges => new SimpleChanges(Enumerable.Empty<SimpleChange>());

        public void OnSelectionChanged(IEnumerable<SelectionStateDataModel> changedItems)
        {
        }
    }
}
