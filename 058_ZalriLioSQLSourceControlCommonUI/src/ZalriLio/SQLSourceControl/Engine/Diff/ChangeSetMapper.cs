using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// Matches chosen changes to the change set's by SimpleChange.Id (written from the callers).
    /// </summary>
    public sealed class ChangeSetMapper : IChangeSetMapper
    {
        public void MapStateToEngineChanges(IEnumerable<VcsTaskModel> state, DifferenceList changes)
        {
            var chosen = new HashSet<string>(state.Select(s => s.Id));
            var selectable = changes.Where(d => d.CanBeSelected).ToList();
            // Checked before anything is ticked, so a stale selection leaves the change set as it was.
            var missing = chosen.Except(selectable.Select(SimpleChange.IdOf)).ToList();
            if (missing.Any())
                throw new ChangeSets.IDifferences.InvalidChangeSelectionException(missing);

            foreach (var difference in selectable)
                difference.Selected = chosen.Contains(SimpleChange.IdOf(difference));
        }
    }
}
