/*
 * Describes the row layout of a heap or B-tree allocation unit as three column groups (fixed,
 * variable, sparse) that subclasses supply, and derives combined views and sizes from them.
 * Columns concatenates the groups in that order. FixedDataLength, MaxColumnNumber and ColumnCount
 * are recomputed on every read. ValueCount and VariableColumnMap are built on first read and then
 * cached in private fields that nothing here resets, so they keep the column arrays and uniquifier
 * flag as they were at that moment.
 */
using System;
using System.Collections.Generic;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader
{
	internal abstract class HobtSchema
	{
		AllocUnitID m_auID;

		protected PageAndFileID m_FirstIAM = PageAndFileID.NULL_PAGEANDFILE_ID;
		protected bool m_HasUniquifier;
		bool m_Virtual;

		int m_ValueCount = -1;

		List<KeyValuePair<int, int>> m_VariableColumnMap; // key is column ID, value is index into the schema's VariableColumns

        public abstract IHobtColumn[] SparseColumns { get; }
     
        public abstract IHobtColumn[] FixedColumns { get; }
     
        public abstract IHobtColumn[] VariableColumns { get; }
        
        public virtual int ColumnCount
			{get{return FixedColumns.Length + VariableColumns.Length + (SparseColumns == null ? 0 : SparseColumns.Length);}}

		public bool HasUniquifier
		{
			get { return m_HasUniquifier; }
			set { m_HasUniquifier = value; }
		}

		public IHobtColumn[] Columns
		{
			get
			{
				IHobtColumn[] fixedCols = FixedColumns;
				IHobtColumn[] variableCols = VariableColumns;
				IHobtColumn[] sparse = SparseColumns;
				IHobtColumn[] aCols
					= new IHobtColumn[fixedCols.Length + variableCols.Length + (sparse == null ? 0 : sparse.Length)];
				Array.Copy(fixedCols, aCols, fixedCols.Length);
				Array.Copy(variableCols, 0, aCols, fixedCols.Length, variableCols.Length);
				if (sparse != null)
				{
					Array.Copy(sparse, 0, aCols, fixedCols.Length + variableCols.Length, sparse.Length);
				}
				return aCols;
			}
		}

		public virtual int FixedDataLength
		{
			get
			{
				// Fixed offsets are measured from a 4-byte start, so the result is the end of the
				// furthest fixed column minus 4; e.g. a column at Xoffset 4 with Length 8 gives 12
				// - 4 = 8, and no fixed columns gives 0.
				int iMax = 4;
				foreach (IHobtColumn col in FixedColumns)
				{
					int iStart = col.Xoffset + col.Length;
					if(iStart > iMax)
					{
						iMax = iStart;
					}
				}
				return iMax - 4;
			}
		}

		public AllocUnitID AllocUnitID
		{
			get { return m_auID; }
			protected set { m_auID = value; }
		}

		public PageAndFileID FirstIAM
		{
			get { return m_FirstIAM; }
			protected set { m_FirstIAM = value; }
		}

		public bool Virtual
		{
			get { return m_Virtual; }
			protected set { m_Virtual = value; }
		}

		public int MaxColumnNumber
		{
			get
			{
				int iMax = 0;
				foreach (IHobtColumn col in Columns)
				{
					if(col.ColNum > iMax)
					{
						iMax = col.ColNum;
					}
				}
				return iMax;
			}
		}

		public int ValueCount
		{
			get
			{
				// A negative value marks the count as not yet computed; e.g. highest ColNum 5 with
				// a uniquifier gives 6, and a later change to HasUniquifier is not reflected.
				if (m_ValueCount < 0)
				{
					m_ValueCount = MaxColumnNumber;
					if (m_HasUniquifier)
						m_ValueCount++;
				}

				return m_ValueCount;
			}
		}

		public List<KeyValuePair<int, int>> VariableColumnMap
		{
			get
			{
				if (m_VariableColumnMap == null)
				{
					m_VariableColumnMap = new List<KeyValuePair<int, int>>(VariableColumns.Length);
					for (int i = 0; i < VariableColumns.Length; i++)
					{
						// The key is -(1 + Xoffset), so Xoffset 0 maps to -1 and Xoffset 2 to -3;
						// the value is the column's position in VariableColumns.
						m_VariableColumnMap.Add(new KeyValuePair<int, int>(-(1 + VariableColumns[i].Xoffset), i));
					}
				}
				return m_VariableColumnMap;
			}
		}
	}
}
