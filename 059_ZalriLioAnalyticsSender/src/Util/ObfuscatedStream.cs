/*
 * A one-direction Stream that XORs each byte with a key computed from that byte's absolute offset
 * in the inner stream. In one mode it masks bytes as they are written; in the other it unmasks
 * them as they are read. Because the key depends only on the offset, Read reverses Write for the
 * same file as long as both start at the same inner position. Seeking and setting the length or
 * position are refused, and the mode fixes which of CanRead and CanWrite is true.
 */
using System;
using System.IO;

namespace ZalriLio.Analytics.Sender.Util
{
	public class ObfuscatedStream : Stream
	{
		private const int c_WriterBufferSize = 4096;
		private readonly Stream m_InnerStream;
		private readonly StreamMode m_Mode;

		public enum StreamMode
		{
			Obfuscate,
			Deobfuscate
		}

		private readonly byte[] m_WriterBuffer = new byte[c_WriterBufferSize];

		public ObfuscatedStream(Stream stream, StreamMode mode)
		{
			switch(mode)
			{
				case StreamMode.Obfuscate:
					if(!stream.CanWrite)
						throw new ArgumentException("The target stream must accept writes.", "stream");
					break;
				case StreamMode.Deobfuscate:
					if(!stream.CanRead)
						throw new ArgumentException("The stream to be deobfuscated must accept reads.", "stream");
					break;
				default:
					throw new ArgumentOutOfRangeException("mode");
			}

			m_InnerStream = stream;
			m_Mode = mode;
		}

		public override void Flush()
		{
			// In read mode Flush does nothing, since nothing is waiting to be written.
			if(m_Mode == StreamMode.Obfuscate)
				m_InnerStream.Flush();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException("Seeking is not supported.");
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException("Setting the stream length is not supported on obfuscated streams");
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			var bytesRead = m_InnerStream.Read(buffer, offset, count);
			for(int index = 0; index < bytesRead; ++index)
			{
				// After the inner read, Position has moved past the block, so Position - bytesRead
				// + index is the offset of each byte when it was written, which gives the same key
				// Write used.
				buffer[offset + index] = (byte) (buffer[offset + index] ^ 
									((m_InnerStream.Position + 42 + index - bytesRead) % 255) 
									);
			}
			return bytesRead;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			var writtenBytes = count;
			// The starting offset is taken once, before any writes, so each chunk's keys continue
			// from where the previous chunk ended.
			var position = m_InnerStream.Position;
			var inputOffset = offset;
			while(writtenBytes > 0)
			{
				// Input is masked through the fixed buffer in chunks: for example, 10000 bytes go
				// out as 4096, 4096 and 1808, and position advances by each chunk's size.
				var obfuscationChunkSize = Math.Min(writtenBytes, c_WriterBufferSize);
				for(int index = 0; index < obfuscationChunkSize; ++index)
				{
					m_WriterBuffer[index] = (byte) (buffer[inputOffset + index]
								^		((position + 42 + index) % 255)
								);
				}

				m_InnerStream.Write(m_WriterBuffer, 0, obfuscationChunkSize);
				writtenBytes -= obfuscationChunkSize;
				position += obfuscationChunkSize;
				inputOffset += obfuscationChunkSize;
			}
		}

		public override bool CanRead
		{
			get { return m_Mode == StreamMode.Deobfuscate; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return m_Mode == StreamMode.Obfuscate; }
		}

		public override long Length
		{
			get { return m_InnerStream.Length; }
		}

		public override long Position
		{
			get { return m_InnerStream.Position; }
			set { throw new NotSupportedException("Stream position cannot be set."); }
		}

		/// <summary>
		/// Closing this wrapper also closes the inner stream.
		/// </summary>
		public override void Close()
		{
			m_InnerStream.Close();
		}
	}
}
