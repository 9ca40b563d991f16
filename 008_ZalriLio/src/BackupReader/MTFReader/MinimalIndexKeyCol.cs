/*
 * Represents an index key column by just its sort direction, key ordinal and base column number,
 * as built by GetKeys from the key catalog query. It answers only which columns form a key and in
 * what order. BaseKey and DuplicateKey are always false, NullBitPosition reports the column
 * number, and Clone copies the three stored values. Offsets, lengths, types and null-bit positions
 * are not available from it, so code that decodes rows needs IndexKeyCol instead.
 */
namespace ZalriLio.BackupReader.MTFReader
{
    using ZalriLio.BackupReaderInterfaces;
    using ZalriLio.Shared.SQL.BackupReaderInterfaces;


    internal sealed class MinimalIndexKeyCol : IIndexKeyColumn
    {
        private bool m_Descending;
        /// <summary>
        /// Holds the key ordinal from the catalog, not a hobt column number.
        /// </summary>
        private int m_ColNum;
        /// <summary>
        /// Catalog column ID of the keyed column; GetFullKeysForNonClusteredIndex compares these
        /// against intprop values.
        /// </summary>
        private int m_BaseColNum;

        public MinimalIndexKeyCol(bool descending, int colNum, int baseColNum)
        {
            m_Descending = descending;
            m_ColNum = colNum;
            m_BaseColNum = baseColNum;
        }

      public override bool RowCompressed
      {
        get
        {
          throw new System.Exception("The method or operation is not implemented.");
        }
        set
        {
          throw new System.Exception("The method or operation is not implemented.");
        }
      }

        public override int BaseColNum
        {
            get { return m_BaseColNum; }
        }

        /// <summary>
        /// Never a base or duplicate key, so GetKeysToUse with baseKeysOnly leaves these entries
        /// out.
        /// </summary>
        public override bool BaseKey
        {
            get { return false; }
        }

        public override bool Descending
        {
            get { return m_Descending; }
        }

        public override bool DuplicateKey
        {
            get { return false; }
        }

        public override int ColNum
        {
            get
            {
              return m_ColNum;
            }
            set
            {
              throw new System.Exception("The method or operation is not implemented.");
            }
        }

      /// <summary>
      /// Reports the key ordinal as the null-bit position. Unlike in IndexKeyCol, it cannot be
      /// reassigned.
      /// </summary>
      public override int NullBitPosition
      {
        get
        {
          return ColNum;
        }
        set
        {
          throw new System.Exception("The method or operation is not implemented.");
        }
      }

      public override int Xoffset
      {
        get
        {
          throw new System.Exception("The method or operation is not implemented.");
        }
        set
        {
          throw new System.Exception("The method or operation is not implemented.");
        }
      }

        public override int Length
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        public override BackupSqlType Xtype
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        public override string Name
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        public override int OffsetLeaf
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        public override int OffsetInt
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        public override int GetOffset(bool leaf)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// The copy keeps direction, ordinal and column number, which is all this type stores.
        /// </summary>
        public override IIndexKeyColumn Clone()
        {
            return new MinimalIndexKeyCol(Descending, ColNum, BaseColNum);
        }

        public override byte Precision
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        public override byte Scale
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        public override byte BitPos
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        public override int NullBitPosLeaf
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        public override int NullBitPosInt
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        public override int CollationID
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }

        public override int BaseOrdKey
        {
            get { throw new System.Exception("The method or operation is not implemented."); }
        }
    }
}
