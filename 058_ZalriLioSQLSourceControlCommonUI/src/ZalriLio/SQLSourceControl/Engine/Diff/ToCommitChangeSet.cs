using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The changes of a database not yet in source control, as the commit list shows them; the
    /// engine builds it from the workspace (written from the callers).
    /// </summary>
    public abstract class ToCommitChangeSet : IToCommitChangeSet
    {
        public abstract IDatabaseConnection LiveDatabaseConnection { get; }

        public abstract bool DoCaseSensitiveComparison { get; }

        public abstract ICompareDifferences SchemaDifferences { get; }

        public virtual DifferenceList Changes { get; } = new DifferenceList();

        public virtual IEnumerable<IDifference> RawChanges => Changes;

        public virtual int NumberOfFilteredObjects => 0;

        public event Action RelinquishReadLockRequested;

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// The engine's change set does the commit; this list alone cannot.
        /// </summary>
        public virtual ICommitTask CheckInAndDispose(string logMessage, IWarningsAccepter warningsAccepter, IDependencyCallBacks dependencyCallBacks, IEngineOptions engineOptions) =>
            throw new NotSupportedException();
    }
}
