/*
 * Immutable value describing how one result column is sorted: its zero-based index, which side's
 * values the sort reads (source, target or both) and the direction. The constructor sets each
 * field once, and the getters only expose them.
 */
namespace ZalriLio.Oracle.DataCompare.Results
{
    public struct ColumnSortInfo
    {
        private readonly int m_ColumnIndex;
        private readonly SortIdentifier m_Identifier;
        private readonly SortDirection m_Direction;

        public enum SortIdentifier
        {
            Source,
            Target,
            Both
        }

        public ColumnSortInfo(int columnIndex, SortIdentifier identifier, SortDirection direction)
        {
            // Index 0 is accepted; only a negative index throws, and it does so before any field
            // is assigned.
            if (columnIndex < 0)
                throw new System.ArgumentOutOfRangeException(nameof(columnIndex), "columnIndex must be greater than zero.");
            
            m_ColumnIndex = columnIndex;
            m_Identifier = identifier;
            m_Direction = direction;
        }

        public int ColumnIndex
        {
            get { return m_ColumnIndex; }
        }

        public SortIdentifier Identifier
        {
            get { return m_Identifier; }
        }

        public SortDirection Direction
        {
            get { return m_Direction; }
        }
    }
}
