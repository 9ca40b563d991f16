using System;

namespace Reflector.CodeModel.Assembly
{
	/// <summary>
	/// ByteBlockReader provides methods to read short byte blocks commonly
	/// used in metadata signatures.
	/// </summary>
	internal class ByteBlockReader
	{
		/// <summary>
		/// Only static helpers; no instances.
		/// </summary>
		private ByteBlockReader()
		{
		}

		/// <summary>
		/// Read a byte block from a buffer.
		/// </summary>
		/// <param name="buffer">Buffer to read byte block from.</param>
		/// <param name="position">Position to read byte block at.</param>
		/// <returns>The read byte block.</returns>
		public static byte[] ReadBytes(byte[] buffer, int position)
		{
			// An empty block yields null rather than an empty array.
			int count = ReadCompressedInt32(buffer, ref position);

			// An empty block is returned as null.
			if(count == 0)
				return null;

			return ReadBytes(buffer, position, count);
		}

		/// <summary>
		/// Read a byte block from a buffer.
		/// </summary>
		/// <param name="buffer">Buffer to read byte block from.</param>
		/// <param name="position">Position to read byte block at.</param>
		/// <param name="count">Length of byte block.</param>
		/// <returns>The read byte block.</returns>
		public static byte[] ReadBytes(byte[] buffer, int position, int count)
		{
			byte[] bytes = new byte[count];
			System.Buffer.BlockCopy(buffer, position, bytes, 0, count);
			return bytes;
		}

		/// <summary>
		/// Read a UTF8-encoded string.
		/// </summary>
		/// <param name="buffer">Buffer to read string from.</param>
		/// <param name="position">Position to read string at.</param>
		/// <returns>The read string.</returns>
		public static string ReadString(byte[] buffer, int position)
		{
			return ReadString(buffer, ref position);
		}

		/// <summary>
		/// Read the signature of a block.
		/// </summary>
		/// <param name="buffer">Buffer to read signature from.</param>
		/// <param name="position">Position to read signature at.</param>
		/// <returns>The read signature.</returns>
		public static byte ReadSignature(byte[] buffer, int position)
		{
			// Skips the length prefix and returns the first byte of the block; position is passed
			// by value, so the caller's position does not move.
			ReadCompressedInt32(buffer, ref position);
			return buffer[position];
		}

		/// <summary>
		/// A lead byte with bit 7 set takes one more byte, with bit 5 also set another, and with
		/// bit 4 also set a fourth. A zero stops the scan even inside a sequence. On return,
		/// position rests on the terminating zero, not past it.
		/// </summary>
		internal static string ReadString(byte[] buffer, ref int position)
		{
			// We don't have the length of the string, so figure it out by
			// reading through the string until we hit a byte == 0.
			// Get current position.
			int start = position;

			byte byte1, byte2, byte3, byte4;
			// Search until end of string
			while (true)
			{
				byte1 = buffer[position++];
				// End of string
				if (byte1 == 0)
					break;
				// Only two characters.
				if (((byte1 & 128) != 0))
				{
					byte2 = buffer[position++];
					// A multi-byte sequence may be cut short by the terminator.
					if (byte2 == 0)
						break;
					// Four characters
					if (((byte1 & 32) != 0))
					{
						byte3 = buffer[position++];
						if (byte3 == 0)
							break;

						if (((byte1 & 16) != 0))
						{
							byte4 = buffer[position++];
							if (byte4 == 0)
								break;
						}
					}
				}
			}

			int length = (position - start) - 1;
			// We're done with the blob, so reset the position.
			position = start;
			return ReadString(buffer, ref position, length);
		}

		/// <summary>
		/// Each char uses at least one byte, so length chars always suffice. When length runs out
		/// inside a sequence, the raw bytes read so far are stored as chars.
		/// </summary>
		internal static string ReadString(byte[] buffer, ref int position, int length)
		{
			int charPosition = 0;
			char[] chars = new char[length];

			while (length != 0)
			{
				byte byte1 = buffer[position++];
				length--;
				if ((byte1 & 128) == 0 || length == 0)
				{
					chars[charPosition++] = (char)byte1;
				}
				else
				{
					byte byte2 = buffer[position++];
					length--;

					char c;
					if ((byte1 & 32) == 0)
					{
						c = (char)(((byte1 & 0x1F) << 6) | (byte2 & 0x3F));
					}
					else
					{
						if (length == 0)
						{
							chars[charPosition++] = (char)((byte1 << 8) | byte2);
							break;
						}

						byte byte3 = buffer[position++];
						length--;

						uint code;
						if ((byte1 & 16) == 0)
						{
							code = (((byte1 & 0x0Fu) << 12) | ((byte2 & 0x3Fu) << 6) | (byte3 & 0x3Fu));
						}
						else
						{
							if (length == 0)
							{
								chars[charPosition++] = (char)((byte1 << 8) | byte2);
								chars[charPosition++] = (char)(byte3);
								break;
							}

							byte byte4 = buffer[position++];
							length--;
							code = (((byte1 & 0x07u) << 18) | ((byte2 & 0x3Fu) << 12) | ((byte3 & 0x3Fu) << 6) | (byte4 & 0x3Fu));
						}

						if ((code & 0xFFFF0000) == 0u)
						{
							c = (char)code;
						}
						else
						{
							// Values above 0xFFFF become two chars: the first from the bits above
							// bit 10 of the value less 0x10000, the second from the low 10 bits.
							chars[charPosition++] = (char)(((code - 0x10000u) >> 10) | 0xD800u);
							c = (char)((code & 0x3FFu) | 0xDC00u);
						}
					}

					chars[charPosition++] = c;
				}
			}

			// Drops a trailing zero when the given length included the terminator.
			if (charPosition > 0 && chars[charPosition - 1] == 0)
				charPosition--;

			return new string(chars, 0, charPosition);
		}

		private static int ReadCompressedInt32(byte[] buffer, ref int position)
		{
			// Assumes blob buffer.
			int firstByte, secondByte, thirdByte, fourthByte = 0;

			firstByte = buffer[position++];

			if ((firstByte & 0x80) == 0)
			{
				return firstByte;
			}

			if ((firstByte & 0x40) == 0)
			{
				secondByte = buffer[position++];

				return ((firstByte & 0x3f) << 8) | secondByte;
			}

			if (firstByte == 0xff)
			{
				return -1;
			}

			secondByte = buffer[position++];
			thirdByte = buffer[position++];
			fourthByte = buffer[position++];

			return ((firstByte & 0x3f) << 24) | (secondByte << 16) | (thirdByte << 8) | fourthByte;
		}
	}
}
