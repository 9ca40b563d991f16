/*
 * Holds the stored layout of one column of an index row so it can be found on both index levels:
 * separate leaf and non-leaf byte offsets and null-bitmap positions, plus type, precision, scale,
 * collation and key flags. The constructor fixes these values. Xoffset, NullBitPosition, ColNum
 * and RowCompressed stay settable so that a schema can pick one level's offset and null bit for a
 * copy of the column. IndexSchema clones each column and then assigns those two level-specific
 * values, so the shared original stays level-neutral.
 */
namespace ZalriLio.BackupReader.MTFReader
{
    using ZalriLio.BackupReaderInterfaces;
    using ZalriLio.Shared.SQL.BackupReaderInterfaces;


    /// <summary>
    /// Built by the nonclustered key reader from hobt column metadata. The second constructor
    /// argument is what BaseColNum reports.
    /// </summary>
    internal sealed class IndexKeyCol : IIndexKeyColumn
    {
        private int m_ColNum;
        private readonly int m_BaseTableColNum;
        private readonly int m_BaseHobtColNum;
        
        private readonly int m_OffsetLeaf;
        private readonly int m_OffsetInt;
        private readonly int m_Length;
        private readonly bool m_BaseKey;
        private readonly bool m_Descending;
        private readonly bool m_DuplicateKey;
        private readonly BackupSqlType m_Xtype;
        private readonly int m_NullBitLeaf;
        private readonly int m_NullBitInt;
        private readonly byte m_Precision;
        private readonly byte m_Scale;
        private readonly byte m_BitPosLeaf;
        private readonly byte m_BitPosInt;
        private readonly int m_CollationID;
        
        private bool m_RowCompressed;
        /// <summary>
        /// Level-specific offset, 0 until a schema assigns the leaf or non-leaf offset. IndexSchema
        /// treats a positive value as fixed-length and a negative one as variable-length.
        /// </summary>
        private int m_Xoffset;
        /// <summary>
        /// Level-specific null-bitmap position, chosen by the schema from m_NullBitLeaf or
        /// m_NullBitInt.
        /// </summary>
        private int m_NullBitPosition;
        /// <summary>
        /// Ordinal of this column within the base key, 0 when it has none. GetKeysToUse sorts on
        /// it.
        /// </summary>
        private readonly int m_BaseOrdKey;

        public IndexKeyCol(
            int colNum,
            int baseTableColNum,
            int baseHobtColNum,
            int offsetLeaf,
            int offsetInt,
            int length,
            bool baseKey,
            bool descending,
            bool duplicateKey,
            BackupSqlType xtype,
            int nullBitLeaf,
            int nullBitInt,
            byte precision,
            byte scale,
            byte bitPosLeaf,
            byte bitPosInt,
            int collationID,
            int baseOrdKey)
        {
            m_ColNum = colNum;
            m_BaseTableColNum = baseTableColNum;
            m_BaseHobtColNum = baseHobtColNum;
            m_OffsetLeaf = offsetLeaf;
            m_OffsetInt = offsetInt;
            m_Length = length;
            m_BaseKey = baseKey;
            m_Descending = descending;
            m_DuplicateKey = duplicateKey;
            m_Xtype = xtype;
            m_NullBitInt = nullBitInt;
            m_NullBitLeaf = nullBitLeaf;
            m_Precision = precision;
            m_Scale = scale;
            m_BitPosInt = bitPosInt;
            m_BitPosLeaf = bitPosLeaf;
            m_CollationID = collationID;
            m_BaseOrdKey = baseOrdKey;
        }

      public override bool RowCompressed
      {
        get
        {
          return m_RowCompressed;
        }
        set
        {
          m_RowCompressed = value;
        }
      }

      /// <summary>
      /// The copy gets every constructor value plus Xoffset. RowCompressed and NullBitPosition
      /// start at their defaults, and IndexSchema assigns NullBitPosition right after cloning.
      /// </summary>
      public override IIndexKeyColumn Clone()
      {
          return new IndexKeyCol(m_ColNum, m_BaseTableColNum, m_BaseHobtColNum, m_OffsetLeaf, m_OffsetInt, m_Length, m_BaseKey, m_Descending, m_DuplicateKey, m_Xtype, m_NullBitLeaf, m_NullBitInt, m_Precision, m_Scale, m_BitPosLeaf, m_BitPosInt, m_CollationID, m_BaseOrdKey)
          {
              m_Xoffset = m_Xoffset
          };
      }

      public override int BaseColNum
      {
        get { return m_BaseTableColNum; }
      }

      public override bool BaseKey
      {
        get { return m_BaseKey; }
      }

      public override bool Descending
      {
        get { return m_Descending; }
      }

      public override bool DuplicateKey
      {
        get { return m_DuplicateKey; }
      }

      public override int ColNum
      {
        get { return m_ColNum; }
        set { m_ColNum = value; }
      }

      public override int Xoffset
      {
        get { return m_Xoffset; }
        set { m_Xoffset = value; }
      }

      public override int Length
      {
        get { return m_Length; }
      }

      public override BackupSqlType Xtype
      {
        get { return m_Xtype; }
      }

      public override string Name
      {
        get { throw new System.Exception("The method or operation is not implemented."); }
      }

      public override int OffsetLeaf
      {
        get
        {
          return m_OffsetLeaf;
        }
      }

      public override int OffsetInt
      {
        get
        {
          return m_OffsetInt;
        }
      }

      /// <summary>
      /// Picks the stored offset for the requested level, so true gives OffsetLeaf. IndexSchema
      /// makes the same choice inline when it fills Xoffset.
      /// </summary>
      public override int GetOffset(bool leaf)
      {
        if (!leaf)
        {
          return OffsetInt;
        }
        else
        {
          return OffsetLeaf;
        }
      }

      public override byte Precision
      {
        get { return m_Precision; }
      }

      public override byte Scale
      {
        get { return m_Scale; }
      }

      /// <summary>
      /// This is always the non-leaf value, whichever level a schema chose.
      /// </summary>
      public override byte BitPos
      {
        get { return m_BitPosInt; }
      }
      
      public override int NullBitPosition
      {
        get
        {
          return m_NullBitPosition;
        }
        set
        {
          m_NullBitPosition = value;
        }
      }

      public override int NullBitPosLeaf
      {
        get { return m_NullBitLeaf; }
      }

      public override int NullBitPosInt
      {
        get { return m_NullBitInt; }
      }

      public override int CollationID
      {
        get { return m_CollationID; }
      }

      public override int BaseOrdKey
      {
        get { return m_BaseOrdKey; }
      }
    }
}
