using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Utils.IO;

namespace ZalriLio.Vcs.Common.Common
{
    /// <summary>
    /// A location's history as the history grid lists it (written from the callers): the entries the
    /// source-control system gave, in its order, newest first.
    /// </summary>
    public sealed class SqlHistoryEntries : IHistoryEntries
    {
        private readonly List<HistoryEntry> m_Entries;

        public SqlHistoryEntries(IFileSystem fileSystem, IEnumerable<HistoryEntry> vcsHistoryEntries)
        {
            m_Entries = vcsHistoryEntries.ToList();
        }

        public IEnumerator<IHistoryEntry> GetEnumerator() => m_Entries.Cast<IHistoryEntry>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
