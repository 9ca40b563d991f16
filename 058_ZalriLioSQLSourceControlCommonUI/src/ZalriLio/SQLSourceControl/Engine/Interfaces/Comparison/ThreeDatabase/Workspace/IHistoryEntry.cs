using System;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// One revision in a history: the grid's columns (Revision, Date, User, Message) bind to its
    /// properties by name; the changed files and a file's two texts load on demand.
    /// </summary>
    public interface IHistoryEntry
    {
        SourceControlRevision Revision { get; }

        DateTime Date { get; }

        string User { get; }

        string Message { get; }

        /// <summary>True when this revision made the folder by copying it from another path.</summary>
        bool IsBranch();

        PathDictionary<HistoryChange> GetChangedFiles(ICancellableOperationStatus status);

        Func<ICancellableOperationStatus, FileRevision> GetFileDiffFunc(string path, HistoryChange change);
    }
}
