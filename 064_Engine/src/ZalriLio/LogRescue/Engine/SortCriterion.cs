/*
 * Immutable pairing of a FilteredLogEntryExtracts.SortBy key with a reverse flag, set by the
 * public constructor and read through two properties.
 */
namespace ZalriLio.LogRescue.Engine
{
	public class SortCriterion
	{
		private FilteredLogEntryExtracts.SortBy m_sortBy;
		private bool m_reverseSort;

		public SortCriterion(FilteredLogEntryExtracts.SortBy sortBy, bool reverse)
		{
			m_sortBy = sortBy;
			m_reverseSort = reverse;
		}

		//prevent use of default constructor
		private SortCriterion()
		{
		}

		public FilteredLogEntryExtracts.SortBy SortBy
		{
			get
			{
				return m_sortBy;
			}
		}

		public bool IsReverseSort
		{
			get
			{
				return m_reverseSort;
			}
		}
	}
}
