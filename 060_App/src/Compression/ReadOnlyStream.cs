/*
 * Presents a series of zlib-compressed chunks stored in a seekable base stream as one forward-only
 * decompressed stream. Each chunk starts with two Int32 values, and the second gives the
 * compressed length that locates the next chunk. Read opens chunks lazily and moves on when one
 * runs dry.
 */
using System;
using System.IO;
using Ionic.Zlib;

namespace Compression
{
	internal class ReadOnlyStream : Stream
	{
		private readonly BinaryReader reader;

		private readonly Stream baseStream;

		private long completedPosition;

		private ZlibStream currentChunk;

		private long nextChunkOffset;

		public override bool CanRead => true;

		public override bool CanSeek => false;

		public override bool CanWrite => false;

		public override long Length => throw new NotSupportedException("Stream is compressed, so length is not known in advance");

		public override long Position
		{
			get
			{
				if (currentChunk != null)
				{
					return completedPosition + currentChunk.Position;
				}
				return completedPosition;
			}
			set
			{
				throw new NotSupportedException("Stream does not support seeking.");
			}
		}

		public ReadOnlyStream(Stream stream)
		{
			baseStream = stream;
			reader = new BinaryReader(baseStream);
		}

		public override void Flush()
		{
			baseStream.Flush();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException("Stream does not support seeking.");
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException("Stream does not support writing.");
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (currentChunk == null)
			{
				try
				{
					// Seeks explicitly rather than trusting the base stream's current position,
					// which the previous decompressor has moved.
					baseStream.Seek(nextChunkOffset, SeekOrigin.Begin);
					reader.ReadInt32();
					int chunkLength = reader.ReadInt32();
					// Example: a header at offset 0 leaves Position at 8, so a length of 100 puts
					// the next chunk at 108.
					nextChunkOffset = baseStream.Position + chunkLength;
					currentChunk = new ZlibStream(baseStream, CompressionMode.Decompress);
				}
				catch (EndOfStreamException)
				{
					return 0;
				}
			}
			int bytesRead = currentChunk.Read(buffer, offset, count);
			if (bytesRead > 0)
			{
				return bytesRead;
			}
			// An exhausted chunk is folded into completedPosition and the call recurses to open
			// the next one, so empty chunks are skipped.
			completedPosition += currentChunk.Position;
			currentChunk = null;
			return Read(buffer, offset, count);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException("Stream does not support writing.");
		}
	}
}
