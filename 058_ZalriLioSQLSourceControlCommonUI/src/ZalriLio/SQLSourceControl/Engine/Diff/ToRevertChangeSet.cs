using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The database's changes that can be undone back to source control's version, as the undo
    /// list shows them; the engine builds it (written from the callers).
    /// </summary>
    public abstract class ToRevertChangeSet : IChangeSet
    {
        public abstract IDatabaseConnection LiveDatabaseConnection { get; }

        public abstract bool DoCaseSensitiveComparison { get; }

        public abstract ICompareDifferences SchemaDifferences { get; }

        public virtual DifferenceList Changes { get; } = new DifferenceList();

        public virtual IEnumerable<IDifference> RawChanges => Changes;

        public virtual int NumberOfFilteredObjects => 0;

        /// <summary>
        /// The undo of the selected changes, run under a progress dialog; its post task runs
        /// afterwards whatever the dialog's outcome.
        /// </summary>
        public abstract ICancellableOperationWithPostTask GetCancellableRevert();
    }
}
