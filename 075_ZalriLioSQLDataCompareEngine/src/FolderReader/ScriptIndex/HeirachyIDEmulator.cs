using System;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader.ScriptIndex
{
	/// <summary>
	/// Orders hierarchy identifiers by their stored bytes, bit by bit, the way the database server
	/// orders them.
	/// </summary>
	internal class HeirachyIDEmulator : IComparable
	{
		private readonly OrdPathEmulator m_OrdPath;
		internal HeirachyIDEmulator(byte[] b)
		{
			m_OrdPath = new OrdPathEmulator(b, b.Length);
		}

		public int CompareTo(object th)
		{
			if(!(th is HeirachyIDEmulator))
			{
				// Anything that is not a HeirachyIDEmulator, null included, sorts before this one.
				return -1;
			}
			HeirachyIDEmulator that = (HeirachyIDEmulator) th;
			return m_OrdPath.CompareTo(that.m_OrdPath);
		}

		/// <summary>
		/// OrdPaths are variable length, so we hold an array that we populate that is bigger than the array we ought to be using. It is okay to have
		/// extra 00000000 at the end of the path but not other bits.
		/// Also length has to be in bits because arrays are byte based, and ordpaths can start at bit positions like 011111
		/// </summary>
		internal class OrdPathEmulator : IComparable
		{
			/// <summary>
			/// The buffer is zero-filled past the copied bytes, so BitCompare can read one byte
			/// past a whole-byte length.
			/// </summary>
			private readonly byte[] m_bytes = new byte[892];
			//max size of ordpath is 892 bytes
			private readonly ushort m_bitLength;
			internal OrdPathEmulator(byte[] b, int len)
			{
				Buffer.BlockCopy(b, 0, m_bytes, 0, len);
				m_bitLength = ComputeBitLength(len);
			}

			/// <summary>
			/// The lowest set bit of the last byte ends the path, and it and the zero bits after it
			/// are not counted: a last byte of 0x40 drops 7 of its 8 bits.
			/// </summary>
			internal ushort ComputeBitLength(int byteLength)
			{
				ushort bitLength = (ushort) ((ushort) byteLength << 3);
				// An empty path has length 0; a last byte of zero would shift currentBit out to 0
				// and never end the loop.
				if(byteLength > 0)
				{
					byte lastByte = m_bytes[byteLength - 1];

					if((lastByte & 1) == 0)
					{
						byte currentBit = 1;
						do
						{
							bitLength -= 1;
							currentBit <<= 1;
						}
						while(((currentBit & lastByte) == 0));
					}
				}
				return bitLength;
			}

			// don't do anything clever here because array checks will be made anyway.
			internal static int memcmp(byte[] arr1, byte[] arr2, int length)
			{
				uint i = 0;
				// would be unsigned
				if(0 < length)
				{
					do
					{
						byte b1 = arr1[i];
						byte b2 = arr2[i];
						if(b1 < b2)
						{
							return -1;
						}
						else if(b1 > b2)
						{
							return 1;
						}
						i++;
					}
					while(i < length);
				}
				return 0;
				// ie. they're the same
			}

			// having no length for a comparison genreates error -2147352555 (ie. MinusZero)
			// from SQL server, which safeclr converts to 0
			internal static int BitCompare(byte[] bytes1, byte[] bytes2, int bitLength)
			{
				if(bitLength == 0)
				{
					return 0;
				}
				int len = bitLength >> 3;
				int memcmpRes = memcmp(bytes1, bytes2, len);
				if(memcmpRes < 0)
				{
					return -1;
				}
				else if(memcmpRes > 0)
				{
					return 1;
				}

				// The mask keeps the leftover high bits: a bit length of 13 compares 1 whole byte,
				// then the top 5 bits of the next, with mask 0xF8.
				byte mask = (byte) (255 << (8 - (bitLength & 7)));
				byte maskedByte1 = (byte) (bytes1[len] & mask);
				byte maskedByte2 = (byte) (bytes2[len] & mask);
				if(maskedByte1 < maskedByte2)
				{
					return -1;
				}
				return maskedByte1 - maskedByte2;
			}

			public int CompareTo(object th)
			{
				if(!(th is OrdPathEmulator))
				{
					return -1;
				}
				OrdPathEmulator that = (OrdPathEmulator) th;
				int bitLength = m_bitLength;
				int thatBitLength = that.m_bitLength;
				int minLength = bitLength < thatBitLength ? bitLength : thatBitLength;
				int result = BitCompare(m_bytes, that.m_bytes, minLength);
				if(result != 0)
				{
					return result;
				}
				// When one path is a prefix of the other, the shorter one sorts first.
				return bitLength - thatBitLength;
			}
		}
	}
}
