/*
 * Holds one sysindexes row as raw bytes and reads fields from fixed offsets. One constructor wraps
 * bytes as given. The other builds a row by writing constants, the supplied values, the keys and
 * the Unicode name into a buffer sized to fit them. IndexName and Keys find their regions through
 * offset words stored at bytes 88 to 93, so they read built rows and wrapped rows the same way.
 * Duplicate copies the buffer, so the copy shares nothing with the source.
 */
using System;
using System.Text;

internal partial class IndexRecord
{
	/// <summary>
	/// Binary sysindexes row of the index
	/// </summary>
	private byte[] rowData;

	internal IndexRecord(byte[] rowData)
	{
		this.rowData = rowData;
	}

	internal unsafe IndexRecord(int id, int status, byte[] first, short indid, byte[] root, short keycnt, long rowcnt, byte[] firstIAM, byte[] keys, string name)
	{
		// The buffer is 94 fixed bytes, then the keys, then two bytes per name character; 64 key
		// bytes and a 5-character name give 168 bytes.
		rowData = new byte[94 + keys.Length + (name.Length*2)];
		rowData[0] = 48;
		rowData[2] = 82;
		rowData[82] = 27;
		rowData[87] = 5;
		rowData[88] = 2;
		fixed( byte* pData = &rowData[0] )
		{
			*((short*)(pData+90)) = (short)(94 + keys.Length);
			*((short*)(pData+92)) = (short)(94 + keys.Length + (name.Length*2));
			*((int*)(pData+4)) = id;
			*((int*)(pData+8)) = status;
			*((short*)(pData+18)) = indid;
			*((short*)(pData+28)) = keycnt;
			*((long*)(pData+44)) = rowcnt;
			// first and root are copied only when exactly 6 bytes long; otherwise those bytes stay
			// zero.
			if( first != null && first.Length == 6 )
			{
				Array.Copy(first, 0, rowData, 12, 6);
			}
			if( root != null && root.Length == 6 )
			{
				Array.Copy(root, 0, rowData, 20, 6);
			}
			if( keys != null )
			{
				Array.Copy(keys, 0, rowData, 94, keys.Length);
			}
			if( name != null )
			{
				// Encode index name
				Encoding encoding = new UnicodeEncoding();
				encoding.GetBytes(name, 0, name.Length, rowData, 94 + keys.Length);
			}
		}
	}

	private IndexRecord()
	{
	}

	/// <summary>
	/// Get index name.
	/// </summary>
	internal unsafe string IndexName
	{
		get
		{
			if( rowData.Length < 94 )
			{
				return "";
			}
			fixed( byte* pData = &rowData[0] )
			{
				short nameStart = *(short*)(pData+90);
				int nameLength = *(short*)(pData+92) - nameStart;
				if( nameLength < 0 )
				{
					return "";
				}
				char[] nameChars = new char[nameLength/2];
				Decoder decoder = Encoding.Unicode.GetDecoder();
				decoder.GetChars(rowData, nameStart, nameLength, nameChars, 0);
				return new String(nameChars);
			}
		}
	}

	/// <summary>
	/// Binary index key information
	/// </summary>
	internal unsafe byte[] Keys
	{
		get
		{
			if( rowData.Length < 92 )
			{
				return null;
			}
			fixed( byte* pData = &rowData[0] )
			{
				short varColumns = *(short*)(pData+88);
				// For a built row the short at 88 is 2, so keys start at 88+4+2 = 94 and run up to
				// the name start stored at 90.
				short keyStart = (short)(88 + (varColumns*2) + 2);
				int keyLength = *(short*)(pData+90) - keyStart;
				if( keyLength < 0 )
				{
					return null;
				}
				byte[] keyData = new byte[keyLength];
				Array.Copy(rowData, keyStart, keyData, 0, keyLength);
				return keyData;
			}
		}
	}

	internal bool IsPrimaryKey
	{
		get
		{
			return (Status & 2048) == 2048;
		}
	}

	public object Duplicate()
	{
		return new IndexRecord((byte[])rowData.Clone());
	}
}
