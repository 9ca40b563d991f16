/*
 * Describes the row layout of one index level for HobtSchema, splitting key columns into
 * fixed-length and variable-length lists by the sign of their offset. One constructor takes
 * ready-made column arrays. The other clones a set of index key columns and fixes each copy's
 * offset and null-bit position for either the leaf or the non-leaf level. The descending-flag map
 * and array, the key lists and the hobt-to-base column mapping are computed on first use and
 * cached, so they assume the column set does not change afterwards.
 */
namespace ZalriLio.BackupReader.MTFReader
{
    using System;
    using System.Collections.Generic;
  using ZalriLio.LogRescue.Engine.DBInternals;

  internal sealed class IndexSchema : HobtSchema
    {
        private AllocUnitID m_auID;

        private bool m_Unique;
        
        private IHobtColumn[] m_FixedColumns;

        private IHobtColumn[] m_VariableColumns;
        
        private int m_DownPointerColumnNumber;
        
        private Dictionary<int, bool> m_DescendingColumnMap;
        
        private bool[] m_DescendingColumnArray;
        
        private List<IIndexKeyColumn> m_KeysToUse_BaseOnly;

        private List<IIndexKeyColumn> m_KeysToUse_All;
        
        private int[] m_ColumnMapping;

        /// <summary>
        /// Takes the column arrays as given. It does not set the uniquifier flag and uses the
        /// supplied down-pointer column number unchanged.
        /// </summary>
        public IndexSchema(AllocUnitID auID, bool unique, IHobtColumn[] fixedColumns, IHobtColumn[] variableColumns, int downPagePointerColumnNumber)
        {
            m_auID = auID;
            m_Unique = unique;
            m_FixedColumns = fixedColumns;
            m_VariableColumns = variableColumns;
            m_DownPointerColumnNumber = downPagePointerColumnNumber;
        }

        public IndexSchema(AllocUnitID auID, bool unique, IIndexKeyColumn[] keys, bool leafLevel)
        {
            m_Unique = unique;

            List<IHobtColumn> fixedColumnList = new List<IHobtColumn>();
            List<IHobtColumn> variableColumnList = new List<IHobtColumn>();

            m_auID = auID;

            foreach (IIndexKeyColumn key in keys)
            {
                // Cloning leaves the caller's key objects untouched. The leaf and non-leaf schemas
                // are built from the same array, and each writes its own Xoffset and
                // NullBitPosition.
                IIndexKeyColumn keyCopy = key.Clone();
                int offset = leafLevel ? keyCopy.OffsetLeaf : keyCopy.OffsetInt;
                keyCopy.Xoffset = offset;
                int nullBitPos = leafLevel ? keyCopy.NullBitPosLeaf : keyCopy.NullBitPosInt;
                keyCopy.NullBitPosition = nullBitPos;
              
                // Positive offsets are fixed-length and negative ones variable-length. A key with
                // offset 0 on this level goes into neither list and is absent from the schema.
                if (offset > 0)
                {
                    fixedColumnList.Add(keyCopy);
                }
                else if (offset < 0)
                {
                  // Column number 0 among the variable-length keys marks the uniquifier, which is
                  // recorded in the inherited flag.
                  if (keyCopy.ColNum == 0)
                  {
                    m_HasUniquifier = true;
                  }
                  variableColumnList.Add(keyCopy);
                }
            }

            m_FixedColumns = fixedColumnList.ToArray();
            m_VariableColumns = variableColumnList.ToArray();

            // The down-page pointer follows all key columns, so 3 fixed and 2 variable columns
            // give 6.
            m_DownPointerColumnNumber = m_FixedColumns.Length + m_VariableColumns.Length + 1;

        }
        public bool Unique
        {
            get { return m_Unique; }
        }

        public override IHobtColumn[] FixedColumns
        {
            get
            {
                return m_FixedColumns;
            }
        }

        public override IHobtColumn[] VariableColumns
        {
      get
      {
        return m_VariableColumns;
      }
        }

        public override IHobtColumn[] SparseColumns
        {
            get
            {
                return new IHobtColumn[0];
            }
        }

        public int DownPointerColumnNumber
        {
            get { return m_DownPointerColumnNumber; }
        }

        /// <summary>
        /// Maps each key's base column number to its descending flag. The foreach casts every entry
        /// of Columns to IIndexKeyColumn, and Add throws if two keys share a base column number.
        /// </summary>
        public Dictionary<int, bool> DescendingColumnMap
        {
            get
            {
                if (m_DescendingColumnMap == null)
                {
                    m_DescendingColumnMap = new Dictionary<int, bool>(ColumnCount);
                    foreach (IIndexKeyColumn key in Columns)
                    {
                        if (key != null)
                        {
                            m_DescendingColumnMap.Add(key.BaseColNum, key.Descending);
                        }
                    }
                }
                return m_DescendingColumnMap;
            }
        }

        public bool[] DescendingColumnArray
        {
            get
            {
                if (m_DescendingColumnArray == null)
                {
                    // Sizes the array from the largest base column number so it can be indexed
                    // directly. Keys on base columns 2 and 5 give length 6, with entries 0, 1, 3
                    // and 4 left false; an empty map gives length 1.
                    int max = 0;
                    foreach (int i in DescendingColumnMap.Keys)
                    {
                        if (i > max)
                        {
                            max = i;
                        }
                    }

                    m_DescendingColumnArray = new bool[max + 1];

                    foreach (KeyValuePair<int, bool> kvp in DescendingColumnMap)
                    {
                        m_DescendingColumnArray[kvp.Key] = kvp.Value;
                    }
                }
                return m_DescendingColumnArray;
            }
        }

        /// <summary>
        /// Returns all key columns, or with baseKeysOnly only those flagged BaseKey or
        /// DuplicateKey, sorted ascending by BaseOrdKey. Each variant is cached separately. The
        /// cached reference is the same list that is sorted below, so later calls get the sorted
        /// order.
        /// </summary>
        public List<IIndexKeyColumn> GetKeysToUse(bool baseKeysOnly)
        {
            if (baseKeysOnly && m_KeysToUse_BaseOnly != null)
            {
                return m_KeysToUse_BaseOnly;
            }
            else if (!baseKeysOnly && m_KeysToUse_All != null)
            {
                return m_KeysToUse_All;
            }

            List<IIndexKeyColumn> keysToUse = new List<IIndexKeyColumn>();
            foreach (IHobtColumn hc in Columns)
            {
                IIndexKeyColumn key = hc as IIndexKeyColumn;
                if (key != null)
                {
                    if (!baseKeysOnly || key.BaseKey || key.DuplicateKey)
                    {
                        keysToUse.Add(key);
                    }
                }
            }

            if (baseKeysOnly)
            {
                m_KeysToUse_BaseOnly = keysToUse;
            }
            else
            {
                m_KeysToUse_All = keysToUse;
            }

            // Compares by subtraction. List.Sort is not stable, so keys with equal BaseOrdKey,
            // such as several 0s, may come back in any order.
            keysToUse.Sort(delegate(IIndexKeyColumn one, IIndexKeyColumn two) { return one.BaseOrdKey - two.BaseOrdKey; });

            return keysToUse;
        }

        /// <summary>
        /// Indexed by hobt column number, giving the base column number or -1 where no key uses
        /// that number. For example, a key with ColNum 3 and BaseColNum 7 sets entry 3 to 7. Each
        /// ColNum must lie in 0..ColumnCount or the write throws.
        /// </summary>
        public int[] ColumnMapping
        {
            get
            {
                if (m_ColumnMapping == null)
                {
                    m_ColumnMapping = new int[ColumnCount + 1];
                    for (int i = 0; i < m_ColumnMapping.Length; i++)
                    {
                        m_ColumnMapping[i] = -1;
                    }

                    foreach (IHobtColumn hc in Columns)
                    {
                        IIndexKeyColumn key = hc as IIndexKeyColumn;
                        if (key != null)
                        {
                            m_ColumnMapping[key.ColNum] = key.BaseColNum;
                        }
                    }
                }

                return m_ColumnMapping;
            }
        }

    /// <summary>
    /// Recomputed on every read rather than cached, and 0 when there are no key columns.
    /// </summary>
    public int MaxBaseColNum
    {
      get
      {
        int maxBaseColNum = 0;

        foreach (IHobtColumn hc in Columns)
        {
          IIndexKeyColumn key = hc as IIndexKeyColumn;
          if (key != null && key.BaseColNum > maxBaseColNum)
          {
            maxBaseColNum = key.BaseColNum;
          }
        }

        return maxBaseColNum;
      }
    }

  }
}
