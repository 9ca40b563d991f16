using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The changes in source control that are not yet in the database, as the get-latest list
    /// shows them; the engine builds it from the workspace.
    /// </summary>
    public abstract class ToRetrieveChangeSet : IChangeSetWithWorkspace
    {
        public abstract IDatabaseConnection LiveDatabaseConnection { get; }

        public abstract bool DoCaseSensitiveComparison { get; }

        public abstract ICompareDifferences SchemaDifferences { get; }

        public virtual DifferenceList Changes { get; } = new DifferenceList();

        public virtual IEnumerable<IDifference> RawChanges => Changes;

        public virtual int NumberOfFilteredObjects => 0;

        public event Action RelinquishReadLockRequested;

        /// <summary>
        /// Gets these changes into the database under a progress dialog; its post task runs
        /// afterwards whatever the dialog's outcome.
        /// </summary>
        public abstract ICancellableOperationWithPostTask GetCancellableRetrieve(IWarningsAccepter warningsAccepter, IDependencyCallBacks dependencyCallBacks, IEngineOptions engineOptions);
    }
}
