/*
 * Reports whether the source columns' positions in the target list ever step backwards, which
 * means their relative order differs.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	internal static class ColumnOrderComparer
	{
		public static bool IsColumnOrderDifferent(List<string> sourceColumns, List<string> targetColumns)
		{
			int previousIndex = 0;
			foreach (string sourceColumn in sourceColumns)
			{
				int targetIndex = targetColumns.FindIndex((string c) => c == sourceColumn);
				if (targetIndex < 0)
				{
					// A missing column counts as last, so any found column after it reports a
					// difference.
					targetIndex = int.MaxValue;
				}
				if (targetIndex < previousIndex)
				{
					return true;
				}
				previousIndex = targetIndex;
			}
			return false;
		}
	}
}
