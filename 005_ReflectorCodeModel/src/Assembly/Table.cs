/*
 * Gives row-by-row access to one metadata table's bytes, reading columns whose widths depend on
 * heap index sizes and on row counts kept by the TableReader that created it. A caller sets
 * Position to a row and then reads that row's columns in order, each read advancing the cursor.
 * The heap width flags are fixed at construction, while token widths are asked of the TableReader
 * on each read.
 */
using System.IO;
namespace Reflector.CodeModel.Assembly
{
	internal class Table
	{
		private int tableType;
		private int rowSize;
		private TableReader tableReader;
		private ByteArrayReader reader;
		private bool sizeString;
		private bool sizeByteArray;
		private bool sizeGuid;
		public Table(int tableType, TableReader tableReader, BinaryReader reader, int rowSize)
		{
			this.tableType = tableType;
			this.rowSize = rowSize;
			this.tableReader = tableReader;
			// Count reads from tableReader using tableType, so both must be assigned before this
			// line.
			this.reader = new ByteArrayReader(reader, this.Count * rowSize);
			this.sizeString = (tableReader.SizeString() == 4);
			this.sizeByteArray = (tableReader.SizeByteArray() == 4);
			this.sizeGuid = (tableReader.SizeGuid() == 4);
		}
		public int Position
		{
			get
			{
				// A row index, not a byte offset: with rowSize 6, row 3 starts at byte 18.
				return this.reader.Position / this.rowSize;
			}
			set
			{
				this.reader.Position = value * this.rowSize;
			}
		}
		public int Count
		{
			get
			{
				return this.tableReader.GetRowCount(this.tableType);
			}
		}
		public void Reset()
		{
			this.reader.Position = 0;
		}
		public ushort ReadUInt16()
		{
			return this.reader.ReadUInt16();
		}
		public int ReadInt32()
		{
			return this.reader.ReadInt32();
		}
		public uint ReadUInt32()
		{
			return this.reader.ReadUInt32();
		}
		/// <summary>
		/// The index is 2 bytes unless TableReader reports a 4-byte heap; the 2-byte value is
		/// widened without sign.
		/// </summary>
		public int ReadString()
		{
			if (!this.sizeString)
			{
				return (int)this.reader.ReadUInt16();
			}
			return this.reader.ReadInt32();
		}
		public int ReadByteArray()
		{
			if (!this.sizeByteArray)
			{
				return (int)this.reader.ReadUInt16();
			}
			return this.reader.ReadInt32();
		}
		public int ReadGuid()
		{
			if (!this.sizeGuid)
			{
				return (int)this.reader.ReadUInt16();
			}
			return this.reader.ReadInt32();
		}
		public int ReadToken(int tableType)
		{
			// Puts the table type in the top byte, so type 6 and row 5 give 0x06000005. The row
			// index takes 4 bytes only when that table has more than 65535 rows.
			return tableType << 24 | ((this.tableReader.GetRowCount(tableType) > 65535) ? this.reader.ReadInt32() : ((int)this.reader.ReadUInt16()));
		}
		public int ReadCodedToken(int tableType)
		{
			int codedToken = (this.tableReader.SizeCodedToken(tableType) == 4) ? this.reader.ReadInt32() : ((int)this.reader.ReadUInt16());
			if (codedToken != 0)
			{
				int[] codedTokenList = TableType.GetCodedTokenList(tableType);
				int codedTokenBits = TableType.GetCodedTokenBits(codedTokenList.Length);
				// ~(-1 << bits) masks the low tag bits. With 2 bits, 13 gives tag 1 and row 3, and
				// the result is the type at list index 1 shifted into the top byte, ORed with 3. A
				// zero value or a tag past the list gives 0.
				int tableTag = codedToken & ~(-1 << codedTokenBits);
				if (tableTag < codedTokenList.Length)
				{
					int rowNumber = codedToken >> codedTokenBits;
					return codedTokenList[tableTag] << 24 | rowNumber;
				}
			}
			return 0;
		}
	}
}
