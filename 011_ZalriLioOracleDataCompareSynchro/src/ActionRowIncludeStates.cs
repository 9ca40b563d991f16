/*
 * Wraps a shared RowIncludeStates so that it covers only one row comparison result type. The
 * indexer reports whether a given row is included, and IncludedRowCount counts the included rows
 * of that type alone.
 */
using System;
using ZalriLio.Oracle.DataCompare.Results;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	/// <summary>
	/// A collection of RowIncludeState objects.
	/// </summary>
	public class ActionRowIncludeStates
	{
		private readonly RowIncludeStates m_States;
		private readonly RowComparisonResultType m_RowResultType;

		internal ActionRowIncludeStates(RowIncludeStates rowIncludeStates, RowComparisonResultType rowResultType)
		{
			m_States = rowIncludeStates;
			m_RowResultType = rowResultType;
		}

		public bool this[RowComparisonResult rowComparisonResult]
		{
			get
			{
				// A row of any other result type throws, so an action cannot read include states
				// outside its own type.
				if (rowComparisonResult.ComparisonResultType != m_RowResultType)
					throw new InvalidOperationException("Incorrect RowResultType");
				return m_States[rowComparisonResult];
			}
		}

		public int IncludedRowCount => m_States.GetIncludedRowCount(m_RowResultType);
	}
}
