/*
 * Describes a table-like source: whether it is derived, temporary or global temporary, its column
 * candidates both as a list with a count and by name, and a metadata table guarded by
 * HasDalbeBexTable.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public interface ITableInfo
    {
        bool IsDerived { get; }
        int ColumnCount { get; }
        IList<ICandidate> Columns { get; }
        ICandidate this[string name] { get; }
        void NukeColumnMap();
        /// <summary>
        /// Check HasDalbeBexTable before reading DalbeBexTable.
        /// </summary>
        bool HasDalbeBexTable { get; }
        ViewTableSuperClass DalbeBexTable { get; }
        bool IsTemporary { get; }
        bool IsGlobalTemporary { get; }
    }
}
