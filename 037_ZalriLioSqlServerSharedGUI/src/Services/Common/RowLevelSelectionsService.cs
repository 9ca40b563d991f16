using System.Collections.Generic;
using System.Linq;
using ZalriLio.Compare.CommonUI.Shared.Data;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Data;

namespace ZalriLio.SqlServer.SharedGUI.Services.Common
{
    /// <summary>
    /// Keeps one set of row-level selections per compared table. A table is known by its two sides'
    /// fully qualified names, as the grid finds its rows again, so the selections outlive a refresh
    /// that makes new difference rows. A table's rows start selected.
    /// </summary>
    internal class RowLevelSelectionsService : IRowLevelSelectionsService
    {
        private readonly Dictionary<string, RowLevelSelections> m_Selections = new Dictionary<string, RowLevelSelections>();

        public IRowLevelSelections GetRowLevelSelections(IDataDifferenceRow dataDifferenceRow)
        {
            if (!m_Selections.TryGetValue(Key(dataDifferenceRow), out var selections))
                m_Selections[Key(dataDifferenceRow)] = selections = new RowLevelSelections();
            // Counts are read from the latest comparison of the table.
            selections.Table = dataDifferenceRow;
            return selections;
        }

        public void ClearUnusedSelections(IEnumerable<IDifferenceRow> differences)
        {
            var used = new HashSet<string>(differences.Select(Key));
            foreach (var key in m_Selections.Keys.Where(k => !used.Contains(k)).ToList())
                m_Selections.Remove(key);
        }

        private static string Key(IDifferenceRow row) => row.LFullyQualifiedName + "\n" + row.RFullyQualifiedName;

        /// <summary>
        /// Per kind of row: whether the kind is selected, and the rows set the other way since.
        /// Any stands for the three kinds a deployment changes.
        /// </summary>
        private sealed class RowLevelSelections : IRowLevelSelections
        {
            private static readonly DataRowType[] s_Kinds = { DataRowType.SourceOnly, DataRowType.Different, DataRowType.TargetOnly };
            private readonly HashSet<DataRowType> m_Unselected = new HashSet<DataRowType>();
            private readonly Dictionary<DataRowType, HashSet<IRow>> m_Exceptions = new Dictionary<DataRowType, HashSet<IRow>>();

            public IDataDifferenceRow Table { private get; set; }

            public TypeSelectionState GetTypeSelected(DataRowType rowType)
            {
                if (rowType == DataRowType.Any)
                {
                    var states = s_Kinds.Where(k => Table.DifferenceCount(k) > 0).Select(GetTypeSelected).Distinct().ToList();
                    return states.Count == 1 ? states[0] : states.Count == 0 ? TypeSelectionState.None : TypeSelectionState.Some;
                }
                var selected = SelectedCount(rowType);
                return selected == 0 ? TypeSelectionState.None
                    : selected == Table.DifferenceCount(rowType) ? TypeSelectionState.All : TypeSelectionState.Some;
            }

            public void SetTypeSelected(DataRowType rowType, bool selected)
            {
                foreach (var kind in rowType == DataRowType.Any ? s_Kinds : new[] { rowType })
                {
                    if (selected) m_Unselected.Remove(kind); else m_Unselected.Add(kind);
                    Exceptions(kind).Clear();
                }
            }

            public int GetSelectedRowCount() => s_Kinds.Sum(SelectedCount);

            public bool IsRowSelected(IRow row) => !m_Unselected.Contains(row.Type) != Exceptions(row.Type).Contains(row);

            public void SetRowSelected(IRow row, bool selected)
            {
                if (selected == !m_Unselected.Contains(row.Type)) Exceptions(row.Type).Remove(row);
                else Exceptions(row.Type).Add(row);
            }

            private int SelectedCount(DataRowType kind) =>
                m_Unselected.Contains(kind) ? Exceptions(kind).Count : Table.DifferenceCount(kind) - Exceptions(kind).Count;

            private HashSet<IRow> Exceptions(DataRowType kind)
            {
                if (!m_Exceptions.TryGetValue(kind, out var rows))
                    m_Exceptions[kind] = rows = new HashSet<IRow>();
                return rows;
            }
        }
    }
}
