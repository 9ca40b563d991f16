/*
 * Parses a metadata tables stream header, records each table's row count and heap index widths,
 * then creates one Table for each type from 0 to 44 with its computed row size. Reference column
 * widths are worked out on demand by SizeToken and SizeCodedToken and cached in one shared array.
 * Each Table calls back into this reader for those widths while it reads. Tables are handed out
 * through the indexer, which rewinds them first.
 */
using System;
using System.IO;
using System.Globalization;
namespace Reflector.CodeModel.Assembly
{
	internal class TableReader
	{
		private int stringSize;
		private int byteArraySize;
		private int guidSize;
		private short version;
		private int[] rows = new int[64];
		/// <summary>
		/// Width cache: indexes below 64 hold plain token widths from SizeToken, and 64 and up hold
		/// coded token widths from SizeCodedToken. A 0 means not yet computed.
		/// </summary>
		private int[] sizes = new int[96];
		private Table[] tables = new Table[64];
		public TableReader(BinaryReader reader)
		{
			reader.ReadInt32();
			// The two bytes form the version high byte first: bytes 2 and 0 give 512.
			this.version = (short)((int)reader.ReadByte() << 8 | (int)reader.ReadByte());
			byte heapSizes = reader.ReadByte();
			reader.ReadByte();
			ulong validTableMask = reader.ReadUInt64();
			// Skipped; only the valid mask is used.
			reader.ReadUInt64();
			// Only these three versions are accepted; any other throws, with the version shown as
			// four hex digits.
			if (this.Version != 256 && this.Version != 257 && this.Version != 512)
			{
				throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Invalid meta-data table header version {0}.", new object[]
				{
					this.version.ToString("x4", CultureInfo.InvariantCulture)
				}));
			}
			// Each heap size bit widens one heap index from 2 to 4 bytes: bit 0 for strings, bit 1
			// for guids, bit 2 for byte arrays.
			this.stringSize = (((heapSizes & 1) == 0) ? 2 : 4);
			this.guidSize = (((heapSizes & 2) == 0) ? 2 : 4);
			this.byteArraySize = (((heapSizes & 4) == 0) ? 2 : 4);
			for (int i = 0; i < 64; i++)
			{
				// A row count is read for each set bit, in ascending bit order, and tables whose
				// bit is clear get 0 rows. For example, a mask with bits 0, 1 and 2 set reads
				// three counts.
				this.rows[i] = (((validTableMask >> i & 1uL) != 0uL) ? reader.ReadInt32() : 0);
			}
			// Extra bytes added only to the row size of table 42; the amount depends on the header
			// version.
			int genericParamExtraSize = 0;
			switch (this.Version)
			{
			case 256:
				genericParamExtraSize = 4;
				break;
			case 257:
				genericParamExtraSize = 2;
				break;
			case 512:
				genericParamExtraSize = 0;
				break;
			}
			// Row sizes are computed only after rows is filled, since token and coded token widths
			// depend on row counts. Each table takes row count times row size bytes from the
			// shared reader, in ascending type order, so a wrong size shifts every later table.
			// With all heaps at 2 bytes, table 0 gets 2+2+2+2+2 = 10 bytes per row.
			this.ReadTable(0, reader, 2 + this.SizeString() + this.SizeGuid() + this.SizeGuid() + this.SizeGuid());
			this.ReadTable(1, reader, this.SizeCodedToken(68) + this.SizeString() + this.SizeString());
			this.ReadTable(2, reader, 4 + this.SizeString() + this.SizeString() + this.SizeCodedToken(64) + this.SizeToken(4) + this.SizeToken(6));
			this.ReadTable(3, reader, this.SizeToken(4));
			this.ReadTable(4, reader, 2 + this.SizeString() + this.SizeByteArray());
			this.ReadTable(5, reader, this.SizeToken(6));
			this.ReadTable(6, reader, 8 + this.SizeString() + this.SizeByteArray() + this.SizeToken(8));
			this.ReadTable(7, reader, this.SizeToken(8));
			this.ReadTable(8, reader, 4 + this.SizeString());
			this.ReadTable(9, reader, this.SizeToken(2) + this.SizeCodedToken(64));
			this.ReadTable(10, reader, this.SizeCodedToken(71) + this.SizeString() + this.SizeByteArray());
			this.ReadTable(11, reader, 2 + this.SizeCodedToken(65) + this.SizeByteArray());
			this.ReadTable(12, reader, this.SizeCodedToken(81) + this.SizeCodedToken(66) + this.SizeByteArray());
			this.ReadTable(13, reader, this.SizeCodedToken(69) + this.SizeByteArray());
			this.ReadTable(14, reader, 2 + this.SizeCodedToken(70) + this.SizeByteArray());
			this.ReadTable(15, reader, 6 + this.SizeToken(2));
			this.ReadTable(16, reader, 4 + this.SizeToken(4));
			this.ReadTable(17, reader, this.SizeByteArray());
			this.ReadTable(18, reader, this.SizeToken(2) + this.SizeToken(20));
			this.ReadTable(19, reader, this.SizeToken(20));
			this.ReadTable(20, reader, 2 + this.SizeString() + this.SizeCodedToken(64));
			this.ReadTable(21, reader, this.SizeToken(2) + this.SizeToken(23));
			this.ReadTable(22, reader, this.SizeToken(23));
			this.ReadTable(23, reader, 2 + this.SizeString() + this.SizeByteArray());
			this.ReadTable(24, reader, 2 + this.SizeToken(6) + this.SizeCodedToken(67));
			this.ReadTable(25, reader, this.SizeToken(2) + this.SizeCodedToken(72) + this.SizeCodedToken(72));
			this.ReadTable(26, reader, this.SizeString());
			this.ReadTable(27, reader, this.SizeByteArray());
			this.ReadTable(28, reader, 2 + this.SizeCodedToken(73) + this.SizeString() + this.SizeToken(26));
			this.ReadTable(29, reader, 4 + this.SizeToken(4));
			this.ReadTable(30, reader, 8);
			this.ReadTable(31, reader, 4);
			this.ReadTable(32, reader, 16 + this.SizeByteArray() + this.SizeString() + this.SizeString());
			this.ReadTable(33, reader, 4);
			this.ReadTable(34, reader, 12);
			this.ReadTable(35, reader, 12 + this.SizeByteArray() + this.SizeString() + this.SizeString() + this.SizeByteArray());
			this.ReadTable(36, reader, 4 + this.SizeToken(35));
			this.ReadTable(37, reader, 12 + this.SizeToken(35));
			this.ReadTable(38, reader, 4 + this.SizeString() + this.SizeByteArray());
			this.ReadTable(39, reader, 8 + this.SizeString() + this.SizeString() + this.SizeCodedToken(80));
			this.ReadTable(40, reader, 8 + this.SizeString() + this.SizeCodedToken(80));
			this.ReadTable(41, reader, this.SizeToken(2) + this.SizeToken(2));
			this.ReadTable(42, reader, 4 + this.SizeCodedToken(82) + this.SizeString() + genericParamExtraSize);
			this.ReadTable(43, reader, this.SizeCodedToken(72) + this.SizeByteArray());
			this.ReadTable(44, reader, this.SizeToken(42) + this.SizeCodedToken(64));
		}
		/// <summary>
		/// After removal the indexer returns null for this type.
		/// </summary>
		public void Remove(int tableType)
		{
			this.tables[tableType] = null;
		}
		public Table this[int tableType]
		{
			get
			{
				Table table = this.tables[tableType];
				if (table != null)
				{
					// Rewinds the shared Table on every access, so two callers holding the same
					// table share one read position.
					table.Reset();
				}
				return table;
			}
		}
		public short Version
		{
			get
			{
				return this.version;
			}
		}
		public int GetRowCount(int tableType)
		{
			return this.rows[tableType];
		}
		public int SizeString()
		{
			return this.stringSize;
		}
		public int SizeGuid()
		{
			return this.guidSize;
		}
		public int SizeByteArray()
		{
			return this.byteArraySize;
		}
		public int SizeToken(int type)
		{
			int size = this.sizes[type];
			if (size == 0)
			{
				// Plain token width: 4 bytes once the table has more than 65535 rows.
				size = ((this.rows[type] > 65535) ? 4 : 2);
				this.sizes[type] = size;
			}
			return size;
		}
		public int SizeCodedToken(int type)
		{
			int size = this.sizes[type];
			if (size == 0)
			{
				int[] codedTokenList = TableType.GetCodedTokenList(type);
				int maxRows = 0;
				for (int i = 0; i < codedTokenList.Length; i++)
				{
					// Entries equal to 112 are left out when finding the largest row count.
					if (codedTokenList[i] != 112 && maxRows < this.rows[codedTokenList[i]])
					{
						maxRows = this.rows[codedTokenList[i]];
					}
				}
				// The tag bits use up room in the value, so the largest row count is shifted
				// before the 65535 test. For example, 20000 rows with 2 tag bits gives 80000 and a
				// 4-byte width.
				maxRows <<= TableType.GetCodedTokenBits(codedTokenList.Length);
				size = (maxRows <= 65535) ? 2 : 4;
				this.sizes[type] = size;
			}
			return size;
		}
		private void ReadTable(int tableType, BinaryReader reader, int rowSize)
		{
			this.tables[tableType] = new Table(tableType, this, reader, rowSize);
		}
	}
}
