/*
 * Holds one column's layout and type data as a value type: column number, fixed-area offset and
 * length, type, name, and optionally precision, scale, bit position, null bit position, collation
 * and raw default bytes. The short constructor gives zero or null to the optional values and sets
 * the null bit position to the column number. The long one chains to it and then replaces them.
 * GetDefaultValue turns the raw default bytes into a Value, or returns null when there are none.
 */
using System;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;
namespace ZalriLio.BackupReader.MTFReader
{
	internal struct HobtColumn : IHobtColumn
    {
		public Int32 colNum;			//1-based column number
		public Int32 xoffset;			//in fixed-len area. for variable-len see xvaroff
		public Int32 length;			//in fixed-len area
		public BackupSqlType xtype;	//columns have types
		public String name;
		private readonly Int32 m_NullBitPosition;
		private readonly byte m_Precision;
		private readonly byte m_Scale;
		private readonly byte m_BitPos;
		private readonly Int32 m_CollationID;
        private readonly byte[] m_DefaultValueRaw;
        
        private bool m_RowCompressed;

        public HobtColumn(Int32 colNum, Int32 xoffset, Int32 length, BackupSqlType xtype, String name)
        {
            this.colNum = colNum; this.xoffset = xoffset; this.length = length;
            this.name = name; this.xtype = xtype;
            m_Precision = 0; m_Scale = 0; m_BitPos = 0;
            // With no explicit null bit position, the column number is used, so column 3 uses null
            // bit 3.
            m_NullBitPosition = colNum;
            m_CollationID = 0;
            m_RowCompressed = false;
            m_DefaultValueRaw = null;
		}

		/// <summary>
		/// Chaining assigns every struct field first, and the body then overrides the optional
		/// ones, including the null bit position.
		/// </summary>
		public HobtColumn(Int32 colNum, Int32 xoffset, Int32 length, BackupSqlType xtype, String name,
				Byte precision, Byte scale, Byte bitPos, Int32 nullBitPosition, Int32 collationID, byte[] defaultValueRaw = null)
            : this(colNum, xoffset, length, xtype, name)
        {
			m_Precision = precision;
			m_Scale = scale;
			m_BitPos = bitPos;
			m_NullBitPosition = nullBitPosition;
			m_CollationID = collationID;
            m_DefaultValueRaw = defaultValueRaw;
        }

        public Value GetDefaultValue(bool variableWidth)
        {
            // A column built without raw default bytes has no default, and the method returns
            // null.
            if (m_DefaultValueRaw != null)
            {
                return new Value(m_DefaultValueRaw, Xtype, Precision, Scale, variableWidth, 0, CollationID, Length);
            }
            else
            {
                return null;
            }
        }

        public BackupSqlType Xtype
        {
            get { return xtype; }
        }
		
		public Int32 Xoffset
		{
			get { return xoffset; }
		}

        public bool RowCompressed
        {
            get { return m_RowCompressed; }
            // Because this is a struct, setting this on a copy, such as one held through the
            // interface after boxing, changes only that copy.
            set { m_RowCompressed = value; }
        }
		
		public Int32 ColNum
		{
			get { return colNum; }
		}
		
		public Int32 Length
		{
			get { return length; }
		}
		
		public String Name
		{
			get { return name; }
		}
		
		public Int32 GetOffset(Boolean leaf)
		{
			return this.Xoffset;
		}

		public Byte Precision
		{
			get { return m_Precision; }
		}

		public Byte Scale
		{
			get { return m_Scale; }
		}

		public Byte BitPos
		{
			get { return m_BitPos; }
		}

		public Int32 NullBitPosition
		{
			get { return m_NullBitPosition; }
		}

		public Int32 CollationID
		{
			get { return m_CollationID; }
		}
	}
}
