using System;
using System.IO;
using System.Text;

namespace Reflector.CodeModel.Assembly
{
	#region Class ByteArrayWriter

	/// <summary>
	/// ByteArrayWriter provides an auto-sizing byte array that can be written to.
	/// </summary>
	/// <remarks>The methods in this class assume the implementation
	/// runs on little-endian machines so no endian conversions are 
	/// neccessary.</remarks>
	internal class ByteArrayWriter
	{
		/// <summary>
		/// Length is the highest position ever written; moving Position back and writing again
		/// overwrites bytes without shrinking Length.
		/// </summary>
		byte[] buffer;
		int length;
		int position;

		/// <summary>
		/// Constructs an empty buffer of 64 bytes.
		/// </summary>
		public ByteArrayWriter()
		{
			buffer = new byte[64];
			position = 0;
			length = 0;
		}

		/// <summary>
		/// Writes a bool to the buffer.
		/// </summary>
		/// <param name="value">Value to write.</param>
		public void WriteBoolean(bool value)
		{
			WriteByte(value ? (byte)1 : (byte)0);
		}

		/// <summary>
		/// Writes a 8-bit signed integer to the buffer.
		/// </summary>
		/// <param name="value">Value to write.</param>
		public void WriteSByte(sbyte value)
		{
			WriteByte((byte) value);
		}

		/// <summary>
		/// Writes a byte to the buffer.
		/// </summary>
		/// <param name="value">Value to write.</param>
		public void WriteByte(byte value)
		{
			int newPosition = position + 1;
			if(newPosition > this.buffer.Length) 
				this.EnsureCapacity(newPosition);
			this.buffer[this.position++] = value;
			// Length only grows, so bytes already written past the current position are kept.
			if(newPosition >= this.length)
				this.length = newPosition;
		}

		/// <summary>
		/// Writes a 16-bit signed integer to the buffer.
		/// </summary>
		/// <param name="value">Value to write.</param>
		public void WriteInt16(short value)
		{
			WriteUInt16((ushort) value);
		}

		/// <summary>
		/// Writes a 16-bit unsigned integer to the buffer.
		/// </summary>
		/// <param name="value">Value to write.</param>
		public void WriteUInt16(ushort value)
		{
			int newPosition = position + 2;
			if(newPosition > this.buffer.Length) 
				this.EnsureCapacity(newPosition);
			this.buffer[this.position++] = (byte) value;
			this.buffer[this.position++] = (byte) (value >> 8);
			if(newPosition >= this.length)
				this.length = newPosition;
		}

		/// <summary>
		/// Writes a 32-bit signed integer to the buffer.
		/// </summary>
		/// <param name="value">Value to write.</param>
		public void WriteInt32(int value)
		{
			WriteUInt32((uint) value);
		}

		/// <summary>
		/// Writes a 32-bit unsigned integer to the buffer.
		/// </summary>
		/// <param name="value">Value to write.</param>
		public void WriteUInt32(uint value)
		{
			int newPosition = this.position + 4;
			if(newPosition > this.buffer.Length) 
				this.EnsureCapacity(newPosition);
			this.buffer[this.position++] = (byte) value;
			this.buffer[this.position++] = (byte) (value >> 8);
			this.buffer[this.position++] = (byte) (value >> 16);
			this.buffer[this.position++] = (byte) (value >> 24);
			if(newPosition >= this.length)
				this.length = newPosition;
		}

		/// <summary>
		/// Writes a 64-bit signed integer to the buffer.
		/// </summary>
		/// <param name="value">Value to write.</param>
		public void WriteInt64(long value)
		{
			WriteUInt64((ulong) value);
		}

		/// <summary>
		/// Writes a 64-bit unsigned integer to the buffer.
		/// </summary>
		/// <param name="value">Value to write.</param>
		public void WriteUInt64(ulong value)
		{
			int newPosition = this.position + 8;
			if(newPosition > this.buffer.Length) 
				this.EnsureCapacity(newPosition);
			this.buffer[this.position++] = (byte) value;
			this.buffer[this.position++] = (byte) (value >> 8);
			this.buffer[this.position++] = (byte) (value >> 16);
			this.buffer[this.position++] = (byte) (value >> 24);
			this.buffer[this.position++] = (byte) (value >> 32);
			this.buffer[this.position++] = (byte) (value >> 40);
			this.buffer[this.position++] = (byte) (value >> 48);
			this.buffer[this.position++] = (byte) (value >> 56);
			if(newPosition >= this.length)
				this.length = newPosition;
		}

		/// <summary>
		/// Writes a float to the buffer.
		/// </summary>
		/// <param name="value">Value to write.</param>
		public void WriteSingle(float value)
		{
			WriteBytes(BitConverter.GetBytes(value));
		}

		/// <summary>
		/// Writes a double to the buffer.
		/// </summary>
		/// <param name="value">Value to write.</param>
		public void WriteDouble(double value)
		{
			WriteBytes(BitConverter.GetBytes(value));
		}

		/// <summary>
		/// Writes a char to the buffer.
		/// </summary>
		/// <param name="value">Value to write.</param>
		public void WriteChar(char value)
		{
			this.WriteUInt16(value);
		}

		/// <summary>
		/// Writes a compressed 32-bit integer to the buffer.
		/// </summary>
		/// <param name="value">Value to write.</param>
		public void WriteCompressedInt32(int value)
		{
			// Up to 0x7F takes one byte, up to 0x3FFF two bytes tagged 0x80, up to 0x1FFFFFFF four
			// bytes tagged 0xC0; e.g. 300 becomes 0x81 0x2C.
			if(value <= 0x7f)
			{
				this.WriteByte((byte) value);
			}
			else if (value <= 0x3fff)
			{
				this.WriteByte((byte) ((value >> 8) | 0x80));
				this.WriteByte((byte) (value & 0xff));
			}
			else if (value <= 0x1fffffff)
			{
				this.WriteByte((byte) ((value >> 24) | 0xC0));
				this.WriteByte((byte) ((value & 0xFF0000) >> 16));
				this.WriteByte((byte) ((value & 0xFF00) >> 8));
				this.WriteByte((byte) (value & 0xFF));
			}
		}

		/// <summary>
		/// Writes an array of bytes to the buffer.
		/// </summary>
		/// <param name="value">The value to write.</param>
		public void WriteBytes(byte[] value)
		{
			int newPosition = this.position + value.Length;
			if(newPosition > this.buffer.Length) this.EnsureCapacity(newPosition);
			System.Buffer.BlockCopy(value, 0, this.buffer, this.position, value.Length);
			this.position = newPosition;
			if(newPosition >= this.length) this.length = newPosition;
		}

		/// <summary>
		/// Gets or sets the current position in the buffer.
		/// </summary>
		public int Position
		{
			get
			{
				return this.position;
			}
			set
			{
				// Seeking past the end grows the buffer and Length; new arrays are zero-filled, so
				// the gap reads as zeros.
				if(value >= this.buffer.Length)
					this.EnsureCapacity(value);
				if(value > this.length)
					this.length = value;
				this.position = value;
			}
		}

		/// <summary>
		/// Gets the length of the buffer.
		/// </summary>
		public int Length
		{
			get
			{
				return this.length;
			}
		}

		/// <summary>
		/// Writes the bytes in the buffer to a stream.
		/// </summary>
		/// <param name="stream">Stream to write buffer to.</param>
		public void WriteTo(Stream stream)
		{
			// Writes only up to Length, not the spare capacity.
			stream.Write(this.buffer, 0, this.length);
		}

		/// <summary>
		/// Returns the contents of the buffer as an array of bytes.
		/// </summary>
		/// <returns>Array of bytes of the buffer.</returns>
		public byte[] ToArray()
		{
			byte[] buffer = new byte[this.length];
			System.Buffer.BlockCopy(this.buffer, 0, buffer, 0, this.length);
			return buffer;
		}

		/// <summary>
		/// Doubles the capacity unless the request is larger; e.g. 64 grows to 128 for a request of
		/// 100, and to 200 for a request of 200.
		/// </summary>
		private void EnsureCapacity(int value)
		{
			int newCapacity = this.buffer.Length * 2;
			if(newCapacity < value)
				newCapacity = value;
			byte[] newBuffer = new byte[newCapacity];
			System.Buffer.BlockCopy(this.buffer, 0, newBuffer, 0, this.buffer.Length);
			this.buffer = newBuffer;
		}
	}

	#endregion
}
