using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// Carries the changes the user chose over to a freshly fetched change set (written from the
    /// callers).
    /// </summary>
    public interface IChangeSetMapper
    {
        /// <summary>
        /// Ticks exactly the chosen changes. Throws IDifferences.InvalidChangeSelectionException when
        /// a chosen change is no longer in the change set.
        /// </summary>
        void MapStateToEngineChanges(IEnumerable<VcsTaskModel> state, DifferenceList changes);
    }
}
