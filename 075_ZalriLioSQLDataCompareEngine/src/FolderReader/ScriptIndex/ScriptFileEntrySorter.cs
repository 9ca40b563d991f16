/*
 * Orders index-row positions by the configured sort columns, so a list of positions can be sorted
 * without moving the rows. Columns are compared in turn, and the first difference decides the
 * result, with its sign flipped for descending columns. Rows that tie on every column are ordered
 * by position, highest first.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader.ScriptIndex
{
	class ScriptFileEntrySorter : IComparer<Int32>
	{
		private readonly List<ScriptFileIndexRow> m_Lsfe;
		private readonly IList<ScriptFileSortParamsEx> m_SortInfo;

		internal ScriptFileEntrySorter(List<ScriptFileIndexRow> lsfe, IList<ScriptFileSortParamsEx> sortInfo)
		{
			m_Lsfe = lsfe;
			m_SortInfo = sortInfo;
		}

		public int Compare(Int32 idx1, Int32 idx2)
		{
			ScriptFileIndexRow sf1 = m_Lsfe[idx1];
			ScriptFileIndexRow sf2 = m_Lsfe[idx2];
			if(m_SortInfo != null && m_SortInfo.Count > 0)
			{
				foreach(ScriptFileSortParamsEx p in m_SortInfo)
				{
					int temp = ScriptFileIndexRow.DoCompare(
						sf1.GetValue(p.m_ColumnID),
						sf2.GetValue(p.m_ColumnID),
						p.m_FieldPair,
						p.m_ComparisonOptions,
						p.m_Version,p.m_BinaryNewDataTypes);
					if(temp != 0)
					{
						// A descending column negates the comparison, so a result of 1 becomes -1.
						return (p.m_Asc ? 1 : -1 ) * temp;
					}
				}
			}
			// For tied positions 3 and 5 this gives 2, so position 5 sorts before position 3.
			return idx2 - idx1; // Always sort in reverse to Ascending order
		}
	}
}
