using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;

namespace ZalriLio.Vcs.Definitions.Model.History
{
    /// <summary>
    /// Which paths a history is asked for, each up to a revision (written from the callers).
    /// </summary>
    public sealed class HistoryRequest
    {
        private HistoryRequest(ISet<PathWithRevision> paths)
        {
            Paths = paths;
        }

        public ISet<PathWithRevision> Paths { get; }

        public static HistoryRequest CreateRequest(ISet<PathWithRevision> paths) => new HistoryRequest(paths);
    }

    /// <summary>A path of a location (empty: the whole location) at a revision.</summary>
    public sealed class PathWithRevision
    {
        public PathWithRevision(string path, SourceControlRevision revision)
        {
            Path = path;
            Revision = revision;
        }

        public string Path { get; }

        public SourceControlRevision Revision { get; }
    }
}
