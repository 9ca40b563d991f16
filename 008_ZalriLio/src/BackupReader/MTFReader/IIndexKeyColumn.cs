/*
 * Abstract base for one column of an index key. It joins the IHobtColumn and IColumn contracts and
 * adds key metadata: the base table column, its position in key order, its sort direction, and
 * separate offsets and null-bit positions for leaf and intermediate rows.
 */
using System;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader
{
	internal abstract class IIndexKeyColumn : IHobtColumn, IColumn
	{
		public abstract int BaseColNum { get; }

		public abstract bool BaseKey { get; }

		public abstract bool Descending { get; }

		public abstract bool DuplicateKey { get; }
        
        public abstract int ColNum { get; set; }
        
        public abstract int Xoffset { get; set; }
        
        /// <summary>
        /// Always throws, so any code that fills absent values from column defaults cannot be used
        /// on index key columns.
        /// </summary>
        public Value GetDefaultValue(bool variableWidth)
            {throw new NotSupportedException("Index keys do not have a default value");}
        
        public abstract int OffsetLeaf { get; }
        
        public abstract int OffsetInt { get; }
        
        public abstract IIndexKeyColumn Clone();

        public abstract byte BitPos { get; }
        
        public abstract int NullBitPosition { get; set; }
        
        public abstract int NullBitPosLeaf { get; }
        
        public abstract int NullBitPosInt { get; }
        
        public abstract int GetOffset(bool leaf);

        public abstract int Length { get; }

        public abstract byte Precision { get; }
        
        public abstract byte Scale { get; }

        public abstract BackupSqlType Xtype { get; }

        public abstract string Name { get; }

        public abstract int CollationID { get; }

		/// <summary>
		/// IndexKey uses this as a 1-based position in the comparison order, so the values across
		/// one key must run 1..n with no gaps.
		/// </summary>
		public abstract int BaseOrdKey { get; }

        public abstract bool RowCompressed { get; set; }
    }
}
