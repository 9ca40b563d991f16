using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// A table-like candidate's columns by name, built on first lookup from the owner's Columns
    /// and dropped by <see cref="Nuke"/>. When two columns share a name the first one wins, as in
    /// <see cref="AbstractViewTableCandidate"/>'s own map.
    /// </summary>
    internal sealed class ColumnMap
    {
        private readonly ITableInfo m_Owner;
        private IDictionary<string, ICandidate> m_Map;

        public ColumnMap(ITableInfo owner)
        {
            m_Owner = owner;
        }

        /// <summary>
        /// Null when the owner has no column of that name.
        /// </summary>
        public ICandidate GetColumn(string name)
        {
            var map = m_Map;
            if (map == null)
            {
                map = new Dictionary<string, ICandidate>();
                foreach (var column in m_Owner.Columns)
                {
                    if (!map.ContainsKey(column.Name))
                        map.Add(column.Name, column);
                }
                m_Map = map;
            }
            ICandidate candidate;
            map.TryGetValue(name, out candidate);
            return candidate;
        }

        public void Nuke()
        {
            m_Map = null;
        }
    }
}
