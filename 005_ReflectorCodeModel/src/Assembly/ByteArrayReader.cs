using System;
using System.IO;

namespace Reflector.CodeModel.Assembly
{
	#region Class ByteArrayReader

	/// <summary>
	/// ByteArrayReader provides a reader to read types from
	/// a byte array or stream.
	/// </summary>
	/// <remarks>The methods in this class assume the implementation
	/// runs on little-endian machines so no endian conversions are 
	/// neccessary.</remarks>
	internal class ByteArrayReader
	{
		/// <summary>
		/// No read checks position against length; reading past the array end raises
		/// IndexOutOfRangeException.
		/// </summary>
		byte[] buffer;
		int position;
		int length;

		/// <summary>
		/// Constructs a reader for a stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		public ByteArrayReader(Stream stream)
		{
			this.length = (int)stream.Length;
			this.position = 0;
			this.buffer = new byte[this.length];
			stream.Read(this.buffer, 0, this.length);
		}

		/// <summary>
		/// Constructs a reader for a binary reader.
		/// </summary>
		/// <param name="reader">Binary reader to read from.</param>
		/// <param name="length">Amount of bytes to read from the stream,</param>
		public ByteArrayReader(BinaryReader reader, int length)
		{
			// Length is taken from the argument, not from the number of bytes actually returned.
			this.buffer = reader.ReadBytes(length);
			this.position = 0;
			this.length = length;
		}

		/// <summary>
		/// Constructs a reader for an array of bytes.
		/// </summary>
		/// <param name="buffer">Buffer to reader from.</param>
		/// <param name="position">Position of the compressed length in the buffer.</param>
		public ByteArrayReader(byte[] buffer, int position)
		{
			this.buffer = buffer;
			this.position = position;
			// Length becomes the length of the prefixed block, and position ends just after the
			// prefix; e.g. prefix 0x05 gives Length 5 and advances one byte.
			this.length = this.ReadCompressedInt32();
		}

		/// <summary>
		/// Constructs a reader for an array of bytes.
		/// </summary>
		/// <param name="buffer">Buffer to reader from.</param>
		public ByteArrayReader(byte[] buffer)
		{
			this.position = 0;
			this.buffer = buffer;
			// A null buffer gives Length 0.
			this.length = buffer == null ? 0 : buffer.Length;
		}

		/// <summary>
		/// Reads a byte from the buffer.
		/// </summary>
		/// <returns>The read byte.</returns>
		public bool ReadBoolean()
		{
			return this.buffer[this.position++] != 0;
		}

		/// <summary>
		/// Reads a char from the buffer.
		/// </summary>
		/// <returns>The read char.</returns>
		public char ReadChar()
		{
			return (char) this.ReadUInt16();
		}

		/// <summary>
		/// Reads a float from the buffer.
		/// </summary>
		/// <returns>The read float.</returns>
		public float ReadSingle()
		{
			return BitConverter.ToSingle(this.ReadBytes(4), 0);
		}

		/// <summary>
		/// Reads a double from the buffer.
		/// </summary>
		/// <returns>The read double.</returns>
		public double ReadDouble()
		{
			return BitConverter.ToDouble(this.ReadBytes(8), 0);
		}

		/// <summary>
		/// Reads a compressed 32-bit signed integer.
		/// </summary>
		/// <returns>The read integer.</returns>
		public int ReadCompressedInt32()
		{
			// Assumes blob buffer.
			int firstByte, secondByte, thirdByte, fourthByte = 0;

			// First byte 0xxxxxxx is a one-byte value, 10xxxxxx starts a two-byte value and other
			// forms a four-byte value. A first byte of 0xFF returns -1. E.g. 0x81 0x23 decode to
			// 0x123 = 291.
			firstByte = this.buffer[this.position++];

			if ((firstByte & 0x80) == 0)
			{
				return firstByte;
			}

			if ((firstByte & 0x40) == 0)
			{
				secondByte = this.buffer[this.position++];

				return ((firstByte & 0x3f) << 8) | secondByte;
			}

			if (firstByte == 0xff)
			{
				return -1;
			}

			secondByte = this.buffer[this.position++];
			thirdByte = this.buffer[this.position++];
			fourthByte = this.buffer[this.position++];

			return ((firstByte & 0x3f) << 24) | (secondByte << 16) | (thirdByte << 8) | fourthByte;
		}

		/// <summary>
		/// Reads a 16-bit signed integer.
		/// </summary>
		/// <returns>The read integer.</returns>
		public short ReadInt16()
		{
			byte firstByte = this.buffer[this.position++];
			byte secondByte = this.buffer[this.position++];

			// Little-endian: the first byte is the low byte.
			return (short)(firstByte | (secondByte << 8));
		}

		/// <summary>
		/// Reads a 8-bit signed integer.
		/// </summary>
		/// <returns>The read integer.</returns>
		public sbyte ReadSByte()
		{
			return (sbyte)this.buffer[this.position++];
		}

		/// <summary>
		/// Reads a 8-bit unsigned integer.
		/// </summary>
		/// <returns>The read integer.</returns>
		public byte ReadByte()
		{
			return this.buffer[this.position++];
		}

		/// <summary>
		/// Reads a 16-bit unsigned integer.
		/// </summary>
		/// <returns>The read integer.</returns>
		public ushort ReadUInt16()
		{
			byte firstByte = this.buffer[this.position++];
			byte secondByte = this.buffer[this.position++];

			return (ushort) (firstByte | (secondByte << 8));
		}

		/// <summary>
		/// Reads a 32-bit signed integer.
		/// </summary>
		/// <returns>The read integer.</returns>
		public int ReadInt32()
		{
			byte firstByte = this.buffer[this.position++];
			byte secondByte = this.buffer[this.position++];
			byte thirdByte = this.buffer[this.position++];
			byte fourthByte = this.buffer[this.position++];

			return firstByte | (secondByte << 8) | (thirdByte << 16) | (fourthByte << 24);
		}

		/// <summary>
		/// Reads a 32-bit unsigned integer.
		/// </summary>
		/// <returns>The read integer.</returns>
		public uint ReadUInt32()
		{
			byte firstByte = this.buffer[this.position++];
			byte secondByte = this.buffer[this.position++];
			byte thirdByte = this.buffer[this.position++];
			byte fourthByte = this.buffer[this.position++];			
			
			return (uint)firstByte | ((uint)secondByte << 8) | ((uint)thirdByte << 16) | ((uint)fourthByte << 24);
		}

		/// <summary>
		/// Reads a 64-bit signed integer.
		/// </summary>
		/// <returns>The read integer.</returns>
		public long ReadInt64()
		{
			return (long) this.ReadUInt64();
		}

		/// <summary>
		/// Reads a 64-bit unsigned integer.
		/// </summary>
		/// <returns>The read integer.</returns>
		public ulong ReadUInt64()
		{
			// The low 32 bits come first.
			ulong firstWord = (ulong) this.ReadUInt32();
			ulong secondWord = (ulong) this.ReadUInt32();
			
			return firstWord | (secondWord << 32);
		}

		/// <summary>
		/// Reads an array of bytes.
		/// </summary>
		/// <param name="count">Number of bytes to read.</param>
		/// <returns>The read bytes.</returns>
		public byte[] ReadBytes(int count)
		{
			byte[] bytes = new byte[count];
			// Buffer.BlockCopy throws ArgumentException if count runs past the end of the buffer.
			System.Buffer.BlockCopy(this.buffer, this.position, bytes, 0, count);
			this.position += count;
			return bytes;
		}

		/// <summary>
		/// Read a CIL block string of known length.
		/// </summary>
		/// <param name="length">Length of the encoded string.</param>
		/// <returns>Thread read string.</returns>
		public string ReadString(int length)
		{
			return ByteBlockReader.ReadString(this.buffer, ref this.position, length);
		}

		/// <summary>
		/// Read a CIL block string of unknown length.
		/// </summary>
		/// <returns>The read string.</returns>
		public string ReadString()
		{
			return ByteBlockReader.ReadString(this.buffer, ref this.position);
		}

		/// <summary>
		/// Skips count bytes reading from the buffer.
		/// </summary>
		/// <param name="count">Amount of bytes skip.</param>
		public void SkipBytes(int count)
		{
			// Not bounds-checked; a later read fails instead.
			this.position += count;
		}

		/// <summary>
		/// Current position in the buffer.
		/// </summary>
		public int Position
		{
			get
			{
				return this.position;
			}
			set
			{
				this.position = value;
			}
		}

		/// <summary>
		/// Gets or sets the length of the buffer.
		/// </summary>
		public int Length
		{
			get
			{
				return this.length;
			}
			set
			{
				// Changing Length does not resize or validate the buffer.
				this.length = value;
			}
		}

		/// <summary>
		/// Returns a string representation of the buffer.
		/// </summary>
		/// <returns>The position and length of the buffer in hex.</returns>
		public override string ToString()
		{
			return "[" + this.Position.ToString("X8", System.Globalization.CultureInfo.InvariantCulture) + "," + 
				this.Length.ToString("X8", System.Globalization.CultureInfo.InvariantCulture) + "]";
		}
	}

	#endregion
}
