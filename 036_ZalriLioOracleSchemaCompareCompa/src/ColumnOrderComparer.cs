using System;
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	internal static class ColumnOrderComparer
	{
		/// <summary>
		/// Walks source columns in order and returns true as soon as one maps to an earlier target
		/// index than the previous one. Example: source A,B against target B,A gives indexes 1 then
		/// 0, so true.
		/// </summary>
		public static bool IsColumnOrderDifferent(List<string> sourceColumns, List<string> targetColumns)
		{
			int num = 0;
			foreach (string sourceColumn in sourceColumns)
			{
				int num2 = targetColumns.FindIndex((string c) => c == sourceColumn);
				if (num2 < 0)
				{
					// A column missing from the target counts as last, so every later source
					// column found in the target reports a different order.
					num2 = int.MaxValue;
				}
				if (num2 < num)
				{
					return true;
				}
				num = num2;
			}
			return false;
		}
	}
}
