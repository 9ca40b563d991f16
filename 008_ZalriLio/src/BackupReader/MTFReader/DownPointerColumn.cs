/*
 * Describes a six-byte binary column at a fixed offset, with no name. It answers only the column
 * number, offset, type and length. Asking for precision, scale, bit position, null bit, collation
 * or a default value throws NotSupportedException. RowCompressed always reads false, and setting
 * it throws.
 */
using System;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;
namespace ZalriLio.BackupReader.MTFReader
{
	internal class DownPointerColumn : IHobtColumn
	{
		public DownPointerColumn(Int32 colNum, Int32 xoffset)
		{
			this.ColNum = colNum;
			this.Xoffset = xoffset;
		}

		public Int32 ColNum { get; }

		public Int32 Xoffset { get; }

		public BackupSqlType Xtype
		{
			get { return BackupSqlType.sqlBinary; }
		}

		public Int32 Length
		{
			// Four bytes plus two bytes gives a length of 6.
			get { return sizeof(Int32) + sizeof(Int16); }
		}

		public String Name
		{
			get { return null; }
		}
		
		public Int32 GetOffset(Boolean leaf)
		{
			return this.Xoffset;
		}

		public Byte Precision
		{
			get { throw new NotSupportedException("DownPointerColumn is not a numeric or decimal type"); }
		}

		public Byte Scale
		{
			get { throw new NotSupportedException("DownPointerColumn is not a numeric or decimal type"); }
		}

		public Byte BitPos
		{
			get { throw new NotSupportedException("DownPointerColumn is not a bit type"); }
		}

		public Int32 NullBitPosition
		{
			get { throw new NotSupportedException("DownPointerColumn is not nullable"); }
		}

		public Int32 CollationID
		{
			get { throw new NotSupportedException("DownPointerColumn is not a text type"); }
		}

		public bool RowCompressed
		{
			get { return false; }
			set { throw new NotSupportedException("DownPointerColumn cannot be compressed"); }
		}

		public Value GetDefaultValue(bool variableWidth)
		{
			throw new NotSupportedException("DownPointerColumn does not have a default value");
		}
	}
}
