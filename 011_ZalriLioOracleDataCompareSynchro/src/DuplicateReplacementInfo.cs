using System;
using System.Collections.Generic;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	/// <summary>
	/// Used to store the information necessary to allow duplicate key rows to be replaced with unique rows
	/// during a synchronization.
	/// </summary>
	public sealed class DuplicateReplacementInfo
	{
		private readonly ISet<long> m_DuplicateSourceRowIDs;
		/// <summary>
		/// This is an enumerator, not a sequence, so its position is consumed as values are taken
		/// and cannot be restarted from here.
		/// </summary>
		private readonly IEnumerator<IComparable> m_FreeValues;
		private readonly int m_ColumnIndex;

		/// <summary>
		/// No argument is checked. Nulls are stored as given.
		/// </summary>
		public DuplicateReplacementInfo(ISet<long> duplicateSourceRowIDs, IEnumerator<IComparable> freeValues, int columnIndex)
		{
			m_DuplicateSourceRowIDs = duplicateSourceRowIDs;
			m_FreeValues = freeValues;
			m_ColumnIndex = columnIndex;
		}

		public ISet<long> DuplicateSourceRowIDs => m_DuplicateSourceRowIDs;

		public IEnumerator<IComparable> FreeValues => m_FreeValues;

		public int ColumnIndex => m_ColumnIndex;
	}
}
