/*
 * Immutable value tying a table name to a results-store row type and an integer bookmark; the
 * internal constructor sets all three once and the properties only read them.
 */
namespace ZalriLio.SQLDataCompare.Engine
{
	using ResultsStore;

    public struct SynchronizationRecord
	{
		private readonly string m_TableName;
        private readonly Row.RowType m_resultsStoreType;
		private readonly int m_Bookmark;

		internal SynchronizationRecord (string tableName, Row.RowType resultsStoreType, int bookmark)
		{
			m_TableName = tableName;
			m_resultsStoreType = resultsStoreType;
			m_Bookmark = bookmark;
		}

		public string TableName
		{
			get { return m_TableName; }
		}

		public Row.RowType ResultsStoreType
		{
			get { return m_resultsStoreType; }
		}

		public int Bookmark
		{
			get { return m_Bookmark; }
		}
	}
}
