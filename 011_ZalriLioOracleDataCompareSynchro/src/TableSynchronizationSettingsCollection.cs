/*
 * Creates one settings object per table comparison result at construction, then lets callers
 * enumerate all of them or look one up by its result.
 */
using System.Collections;
using System.Collections.Generic;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.DataCompare.Synchronization;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	public class TableSynchronizationSettingsCollection : IEnumerable<TableSynchronizationSettings>
	{
		private readonly Dictionary<TableComparisonResult, TableSynchronizationSettings> m_Settings = new Dictionary<TableComparisonResult, TableSynchronizationSettings>();

		internal TableSynchronizationSettingsCollection(IEnumerable<TableComparisonResult> tableResults)
		{

			foreach (TableComparisonResult tableResult in tableResults)
			{
				// Add throws if the same result key appears twice in the input, so each result
				// must occur only once.
				m_Settings.Add(tableResult, new TableSynchronizationSettings(tableResult));
			}
		}

		public IEnumerator<TableSynchronizationSettings> GetEnumerator() => m_Settings.Values.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		/// <summary>
		/// Looking up a result that was not in the constructor's input throws KeyNotFoundException
		/// rather than returning null.
		/// </summary>
		public TableSynchronizationSettings this[TableComparisonResult tableResult]
		{
			get
			{
				return m_Settings[tableResult];
			}
		}
	}
}
