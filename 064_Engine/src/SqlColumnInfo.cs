/*
 * Wraps the raw bytes of one syscolumns row and exposes its fields by reading fixed offsets. A row
 * comes either from caller-supplied bytes or from the field constructor. That constructor writes
 * constants, the values and the Unicode name at the positions the getters read back. Equality and
 * the hash code use only the table id at byte 4 and the column id at byte 16. Duplicate copies the
 * buffer, so copies can change independently.
 */
using System;

internal class SqlColumnInfo
{
	#region Binary column data - located at each syscolumn row
	private byte[] ColumnData;
	#endregion
	private System.Text.Decoder decoder;
	private System.Text.Encoder encoder;
	
	private SqlColumnInfo()
	{
		decoder = System.Text.Encoding.Unicode.GetDecoder();
		encoder = System.Text.Encoding.Unicode.GetEncoder();
	}

	internal SqlColumnInfo(byte[] binaryColumnInfoData) : this()
	{
		// Here I get the binary data for one column
		ColumnData = binaryColumnInfoData;
	}

	/// <summary>
	/// May not be a featurerich constructor.. There are some values excluded.
	/// </summary>
	internal unsafe SqlColumnInfo(string columnName, short columnID, int tableID, byte xtype, short xusertype, short length, 
		byte xprec, byte xscale, short colorder, short xoffset, short colstat, byte bitpos) : this()
	{
		// Create basic column info 
		ColumnData = new byte[256 + (columnName.Length*2) + 1];
		// Pointer additions scale by the pointed-to size: int*+1 is byte 4, ushort*+5 byte 10, +6
		// byte 12, +8 byte 16, short*+9 byte 18, +11 byte 22 and +17 byte 34, the offsets the
		// getters read.
		fixed ( byte* tempColData = &ColumnData[0] )
		{
			ColumnData[0] = 48;
			ColumnData[1] = 0;
			ColumnData[2] = 46;
			ColumnData[3] = 0;
			ColumnData[46] = 21;
			ColumnData[47] = 0;

			*((int*)tempColData+1) = tableID;
			ColumnData[8] = xtype;
			*((ushort*)tempColData+5) = (ushort)xusertype;
			*((ushort*)tempColData+6) = (ushort)length;
			ColumnData[14] = xprec;
			ColumnData[15] = xscale;
			*((ushort*)tempColData+8) = (ushort)columnID;
			*((short*)tempColData+9) = xoffset;
			*((short*)tempColData+11) = colstat;
			*((short*)tempColData+17) = colorder;
			*((short*)(tempColData+51)) = 1;		// Number of variable columns
			*((int*)(tempColData+53)) = 55+(columnName.Length*2);	// End offset of column name
			ColumnData[20] = bitpos;


			// Encode column name
			encoder.GetBytes(columnName.ToCharArray(), 0, columnName.Length, ColumnData, 55, true);

		}

	}

	#region Properties for the individual columns (data from syscolumns)
	/// <summary>
	/// Get column name.
	/// </summary>
	internal unsafe string ColumnName
	{
		get
		{
			// The name is found by walking the row: the short at 2 points to a column count, which
			// sets the null-bitmap size, and the two shorts after the bitmap give the
			// variable-column count and the name's end offset. For a constructed row, byte 46
			// holds 21, so the bitmap is (21+7)/8 = 3 bytes, the count at 51 is 1, and the name
			// runs from 51+2+2 = 55 to 55+2n, giving n characters.
			fixed( byte* theData = &ColumnData[0] )
			{
				// An offset outside the buffer or a count outside 0 to 32 makes the getter return
				// null instead of reading further.
				if( ColumnData.Length < 4 )
					return null;
				short varOffset = *(short*)(theData+2);
				if( varOffset < 0 || varOffset + 2 > ColumnData.Length )
					return null;
				short nullColumns = *(short*)(theData+varOffset);
				if( nullColumns > 32 || nullColumns < 0)
					return null;
				int nullByteSize = (nullColumns + 7)/ 8;
				if( 48 + nullByteSize + 4 > ColumnData.Length )
					return null;
				short endOffset = *((short*)(theData+48 + nullByteSize));
				short startOffset = *((short*)(theData+48 + nullByteSize + 2));
				int strOffset = 48 + nullByteSize + 2 * endOffset + 2;
				int columnLength = startOffset - strOffset;
				char[] columnNameChars = new char [columnLength/2];
				// A fresh decoder per call keeps bytes left over from an earlier decode out of
				// this one.
				decoder = System.Text.Encoding.Unicode.GetDecoder();
				decoder.GetChars(ColumnData, strOffset, columnLength, columnNameChars, 0);
				
				return new String(columnNameChars);
			}
		}
	}

	/// <summary>
	/// Returns the column id.
	/// </summary>
	internal unsafe short ColumnId
	{
		get
		{	
			fixed( byte* theData = &ColumnData[0] )
			{
				return *(short*)(theData+16);
			}
		}
	}

	internal byte xType
	{
		get
		{
			return ColumnData[8];
		}
	}

	internal unsafe short LengthDataType
	{
		get
		{
			fixed( byte* theData = &ColumnData[0] )
			{
				// Reads bytes 10-11, where the field constructor stores xusertype.
				return *(short*)(theData+10);
			}
		}
	}
	internal unsafe short Length
	{
		get
		{
			fixed( byte* theData = &ColumnData[0] )
			{
				return *(short*)(theData+12);
			}
		}
	}

	internal byte xPrecision
	{
		get
		{
			return ColumnData[14];
		}
	}

	internal byte xScale
	{
		get
		{
			return ColumnData[15];
		}
	}

	internal unsafe short colOrder
	{
		get
		{
			fixed( byte* theData = &ColumnData[0] )
			{
				return *(short*)(theData+34);
			}
		}
	}
	internal unsafe short Offset
	{
		get
		{
			fixed( byte* theData = &ColumnData[0] )
			{
				return *(short*)(theData+18);
			}
		}
	}
	/// <summary>
	/// Gets the column state
	/// </summary>
	internal unsafe short ColStat
	{
		get
		{
			fixed( byte* theData = &ColumnData[0] )
			{
				return *(short*)(theData+22);
			}
		}
	}


	internal unsafe bool IsIDColumn
	{
		get
		{
			fixed( byte* theData = &ColumnData[0] )
			{
				// Tests the same short as Offset: a positive value gives true, zero or negative
				// gives false.
				return ((*(short*)(theData+18)) > 0 );
			}
		}
	}

	/// <summary>
	/// colStat & 1 -> bit indicating if ColumnIdentity
	/// </summary>
	internal  unsafe bool IsIdentity
	{
		get
		{
			fixed( byte* theData = &ColumnData[0] )
			{
				return ((*(short*)(theData+22) & 1) == 1);
			}
		}
	}

	internal unsafe int TableID
	{
		get
		{
			fixed( byte* theData = &ColumnData[0] )
			{
				return *(int*)(theData+4);
			}
		}
	}

	
	internal byte[] BinaryColumnData
	{
		get
		{
			// The stored array itself is returned, so writes through it change this object.
			return ColumnData;
		}
	}

	/// <summary>
	/// Bit position of data column if datatype is bit
	/// </summary>
	internal byte BitPosition
	{
		get
		{
			return ColumnData[20];
		}
	}

	
	#endregion

	public override unsafe bool Equals(object obj)
	{
		if(!(obj is SqlColumnInfo))
		{
			return false;
		}
		SqlColumnInfo compObj = (SqlColumnInfo)obj;
		
		fixed( byte* tempData = &ColumnData[0] )
		{
			return (((*(int*)(tempData+4) == compObj.TableID))&& ((*(short*)(tempData+16) == compObj.ColumnId )));
		}	
	}
	
	public override unsafe int GetHashCode()
	{
		fixed( byte* tempData = &ColumnData[0] )
		{
			// Uses the same two fields as Equals, so equal objects hash alike; column 3 in table
			// 100 gives 21 ^ 100 = 113.
			return (((*(short*)(tempData+16) * 7) ^ *(int*)(tempData+4)));
		}
	}

	public object Duplicate()
	{
		return new SqlColumnInfo( (byte[])ColumnData.Clone());
	}
}
