/*
 * Looks up the stored field mappings for a compared table pair, or for the history tables of a
 * system-versioned temporal pair. Both public methods first replace the difference with its
 * original difference when there is one. Both then delegate to GetTableMapping.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment
{
	internal static class MappingsConverter
	{
		public static DalbeBexFieldMappings GetFieldMappings(Difference difference,
			DalbeBexTableMappings tableMappings, bool runOnTwo)
		{
			difference = difference.OriginalDifference ?? difference;
			DalbeBexTableMapping tableMapping = GetTableMapping(tableMappings, difference.ObjectIn1, difference.ObjectIn2, runOnTwo);
			return tableMapping?.FieldMappings;
		}

		public static DalbeBexFieldMappings GetHistoricalFieldMappings(Difference difference,
			DalbeBexTableMappings tableMappings, bool runOnTwo)
		{
			difference = difference.OriginalDifference ?? difference;
			var systemVersionedTemporalTable = (Table)difference.ObjectIn1;
			var systemVersionedTemporalTableTwo = (Table)difference.ObjectIn2;

			var historyTable = systemVersionedTemporalTable.GetHistoryTableForTemporalTable();
			var historyTableTwo = systemVersionedTemporalTableTwo.GetHistoryTableForTemporalTable();

			DalbeBexTableMapping tableMapping = GetTableMapping(tableMappings, historyTable, historyTableTwo, runOnTwo);
			return tableMapping?.FieldMappings;
		}

		/// <summary>
		/// Uses side two's name when runOnTwo is set and that object exists, and side one's name
		/// otherwise. Returns null without mappings or objects.
		/// </summary>
		private static DalbeBexTableMapping GetTableMapping(DalbeBexTableMappings tableMappings, IDatabaseObject in1, IDatabaseObject in2, bool runOnTwo)
		{

			if (tableMappings == null)
			{
				return null;
			}

			DalbeBexTableMapping tableMapping = null;

			if (runOnTwo && in2 != null)
			{
				tableMapping = tableMappings.FromTwo(in2.FullyQualifiedName);
			}
			else if (in1 != null)
			{
				tableMapping = tableMappings.FromOne(in1.FullyQualifiedName);
			}
			return tableMapping;
		}
	}
}
