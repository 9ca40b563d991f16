using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;

namespace ZalriLio.Vcs.Common.Common
{
    /// <summary>
    /// One revision of a source-control history: who committed what and when, the paths it
    /// changed (keyed by path), and how to read a file's text at a revision, so the history grid
    /// can show a changed file's text before and after.
    /// </summary>
    public class HistoryEntry : IHistoryEntry
    {
        private readonly Dictionary<string, HistoryChange> m_Changes;
        private readonly SourceControlRevision m_PreviousRevision;
        private readonly Func<string, SourceControlRevision, ICancellableOperationStatus, string> m_ReadFile;
        private readonly string m_CopiedFromPath;

        /// <param name="previousRevision">The revision before this one; null for the first.</param>
        /// <param name="readFile">Reads a changed path's text at a revision.</param>
        /// <param name="copiedFromPath">The path the folder was copied from, when this revision made a branch; else null.</param>
        public HistoryEntry(DateTime date, SourceControlRevision revision, string user, string message,
            Dictionary<string, HistoryChange> changes, SourceControlRevision previousRevision,
            Func<string, SourceControlRevision, ICancellableOperationStatus, string> readFile, string copiedFromPath)
        {
            Date = date;
            Revision = revision;
            User = user;
            Message = message;
            m_Changes = changes;
            m_PreviousRevision = previousRevision;
            m_ReadFile = readFile;
            m_CopiedFromPath = copiedFromPath;
        }

        public SourceControlRevision Revision { get; }

        public DateTime Date { get; }

        public string User { get; }

        public string Message { get; }

        public bool IsBranch() => m_CopiedFromPath != null;

        public PathDictionary<HistoryChange> GetChangedFiles(ICancellableOperationStatus status)
        {
            var changedFiles = new PathDictionary<HistoryChange>();
            foreach (var change in m_Changes)
                changedFiles[change.Key] = change.Value;
            return changedFiles;
        }

        /// <summary>
        /// A created file has no text before, a deleted one none after.
        /// </summary>
        public Func<ICancellableOperationStatus, FileRevision> GetFileDiffFunc(string path, HistoryChange change)
        {
            return status => new FileRevision(
                m_PreviousRevision?.ToString() ?? string.Empty,
                m_PreviousRevision == null || change.BasicType == BasicHistoryChangeType.Created ? string.Empty : m_ReadFile(path, m_PreviousRevision, status),
                Revision.ToString(),
                change.BasicType == BasicHistoryChangeType.Deleted ? string.Empty : m_ReadFile(path, Revision, status));
        }
    }
}
