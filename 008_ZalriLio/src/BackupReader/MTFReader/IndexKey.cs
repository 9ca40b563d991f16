using System;
using System.Collections.Generic;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader
{
	/// <summary>
	/// This represents the key (an ordered sequence of key columns) that
	/// is used to distinguish an index page or row.
	/// </summary>
	/// <remarks>
	/// This is the first layer of abstraction that (should) hide the compression/
	/// uncompression from the higher levels of the logic.
	/// </remarks>
	internal sealed class IndexKey : IComparable<IndexKey>, IComparable<IRow>
	{
		/// <summary>
		/// Keyed by base column number; 0 stands for the uniquifier.
		/// </summary>
		readonly Dictionary<int, Value> m_Values; // key is the Base column ID, value is value of that key
		readonly int[] m_ColumnMapping;
		readonly bool[] m_DescendingKeys;

		readonly int m_UniquifierKeyColumn;
		readonly int[] m_KeyCheckOrder;
		readonly List<IIndexKeyColumn> m_KeysToUse;

		public IndexKey(bool[] descendingColumns, int[] columnMapping,
			List<IIndexKeyColumn> keysToUse,
			IndexRow row)
		{
			m_Values = new Dictionary<int, Value>(keysToUse.Count);
			m_ColumnMapping = columnMapping;
			foreach (IIndexKeyColumn col in keysToUse)
			{
				// Row values are 1-based by ColNum, hence the -1.
				m_Values.Add(col.BaseColNum, row.Values[col.ColNum - 1]);
			}
			m_DescendingKeys = descendingColumns;
			if (m_Values.ContainsKey(0))
			{
				m_UniquifierKeyColumn = m_ColumnMapping.Length - 1;
				// Scans the mapping from the end for the uniquifier's entry; stays -1 if none is
				// found.
				while (m_UniquifierKeyColumn >= 0 && m_ColumnMapping[m_UniquifierKeyColumn] != 0)
				{
					m_UniquifierKeyColumn--;
				}
			}
			else
			{
				m_UniquifierKeyColumn = -1;
			}
			m_KeysToUse = keysToUse;
			m_KeyCheckOrder = GetKeyCheckList();
		}

		private int[] GetKeyCheckList()
		{
			int[] aOrder = new int[m_Values.Count];
			foreach (IIndexKeyColumn col in m_KeysToUse)
			{
				// BaseOrdKey is 1-based and must form a dense 1..n sequence, or this indexes out
				// of range or leaves zeros.
				aOrder[col.BaseOrdKey - 1] = col.BaseColNum;
			}
			return aOrder;
		}

		public int CompareTo(IndexKey other)
		{
			int iLength = m_KeyCheckOrder.Length;
			int iCompValue = 0;
			// Compares keys in key order, stopping at the first difference. A null sorts before
			// any non-null, and descending columns flip the sign.
			for (int i = 0; iCompValue == 0 && i < iLength; i++)
			{
				int iKey = m_KeyCheckOrder[i];
				Value val = m_Values[iKey];
				Value otherVal = other.m_Values[iKey];
				if (val != null)
				{
					iCompValue = val.CompareTo(otherVal);
				}
				else
				{
					iCompValue = otherVal == null ? 0 : -1;
				}
				// Indexed by base column number, so the array must be at least as long as the
				// highest base column number plus one.
				if (m_DescendingKeys[iKey])
				{
					iCompValue *= -1;
				}
			}
			return iCompValue;
		}

		public int CompareTo(IRow other)
		{
			int iCompValue = 0;
			foreach (IIndexKeyColumn col in m_KeysToUse)
			{
				int iKey = col.BaseColNum;
				int i;
				if (iKey == 0)
				{
					// The uniquifier is taken from the row's last value, not from a column
					// position.
					i = other.Values.Count - 1;
				}
				else
				{
					i = iKey - 1;
				}
				Value val = m_Values[iKey];
				Value otherVal = other.Values[i];
				if (val != null)
				{
					iCompValue = val.CompareTo(otherVal);
				}
				else
				{
					iCompValue = otherVal == null ? 0 : -1;
				}
				if (m_DescendingKeys[iKey])
				{
					iCompValue *= -1;
				}
                
				if(iCompValue!=0)
					return iCompValue;
			}
			return 0;
		}
	}
}
