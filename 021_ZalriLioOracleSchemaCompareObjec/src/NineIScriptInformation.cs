/*
 * Immutable description of one query: its SQL text, the mapping from its columns to positions in
 * the combined row, and its join type, Left by default.
 */
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    internal sealed class NineIScriptInformation
    {
        private readonly string m_Query;
        private readonly IList<int> m_ColumnMapping;
        private readonly JoinType m_JoinType;

        /// <summary>
        /// The mapping list is kept by reference. Only JoinType.Inner changes behaviour in
        /// JoinDataReader; any other value keeps unmatched base rows.
        /// </summary>
        public NineIScriptInformation(string query, IList<int> columnMapping, JoinType joinType = JoinType.Left)
        {
            m_Query = query;
            m_ColumnMapping = columnMapping;
            m_JoinType = joinType;
        }

        public string Query
        {
            get { return m_Query; }
        }

        public IList<int> ColumnMapping
        {
            get { return m_ColumnMapping; }
        }

        public JoinType JoinType
        {
            get { return m_JoinType; }
        }
    }
}
