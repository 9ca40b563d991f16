/*
 * Presents a list of fixed-size blocks, scattered through an underlying stream, as one continuous
 * seekable stream. Logical block i is stored at physical block blocks[i], so its length is the
 * block count times the block size. Reads and writes are split at block boundaries, and each piece
 * repositions the base stream before it is copied. The stream keeps its own logical position apart
 * from the base stream's position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using App.Resources;

namespace Binary.Images
{
	internal sealed class BlockMappedStream : Stream
	{
		/// <summary>
		/// The block list is copied, so later changes to the source sequence do not affect the
		/// mapping. The block size is not checked here.
		/// </summary>
		public BlockMappedStream(Stream stream, int blockSize, IEnumerable<int> blocks)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(StringTable2.ReadSegment17248x12());
			}
			if (blocks == null)
			{
				throw new ArgumentNullException(StringTable2.ReadSegment223744x10());
			}
			this.baseStream = stream;
			this.blockSize = blockSize;
			this.blocks = new List<int>(blocks);
		}

		public override void Flush()
		{
			this.baseStream.Flush();
		}

		/// <summary>
		/// Only Begin and Current are handled; any other origin throws. The new position is not
		/// checked against Length.
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			switch (origin)
			{
			case SeekOrigin.Begin:
				this.position = offset;
				break;
			case SeekOrigin.Current:
				this.position += offset;
				break;
			default:
				throw new InvalidOperationException();
			}
			return this.position;
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The count is first clipped to the bytes left before Length. When the position is at or
		/// past the end, the loop does not run and 0 is returned.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			if (this.position + (long)count > this.Length)
			{
				count = (int)(this.Length - this.position);
			}
			int totalRead = 0;
			int remaining = count;
			int bufferOffset = offset;
			while (totalRead < count)
			{
				int chunk = remaining;
				// Example with blockSize 512, blocks [7, 3] and position 600: blockIndex 1,
				// blockOffset 88, blockRemaining 1024 - 600 = 424, base position 3 * 512 + 88 =
				// 1624.
				int blockIndex = (int)(this.position / (long)this.blockSize);
				int blockOffset = (int)(this.position % (long)this.blockSize);
				int blockRemaining = (int)((long)(blockIndex + 1) * (long)this.blockSize - this.position);
				if (blockRemaining < chunk)
				{
					chunk = blockRemaining;
				}
				this.baseStream.Position = (long)this.blocks[blockIndex] * (long)this.blockSize + (long)blockOffset;
				int read = this.baseStream.Read(buffer, bufferOffset, chunk);
				// A short or empty read from the base stream stops the loop, so the total can be
				// smaller than the clipped count.
				if (read <= 0)
				{
					break;
				}
				// The position advances only by the bytes actually read.
				chunk = read;
				this.position += (long)chunk;
				totalRead += chunk;
				bufferOffset += chunk;
				remaining -= chunk;
			}
			return totalRead;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			// Like Read, writes are clipped at Length, so the stream never grows past its mapped
			// blocks.
			if (this.position + (long)count > this.Length)
			{
				count = (int)(this.Length - this.position);
			}
			int totalWritten = 0;
			int remaining = count;
			int bufferOffset = offset;
			while (totalWritten < count)
			{
				int chunk = remaining;
				int blockIndex = (int)(this.position / (long)this.blockSize);
				int blockOffset = (int)(this.position % (long)this.blockSize);
				int blockRemaining = (int)((long)(blockIndex + 1) * (long)this.blockSize - this.position);
				if (blockRemaining < chunk)
				{
					chunk = blockRemaining;
				}
				this.baseStream.Position = (long)this.blocks[blockIndex] * (long)this.blockSize + (long)blockOffset;
				// Unlike Read, the full chunk is assumed written, because Stream.Write returns no
				// count.
				this.baseStream.Write(buffer, bufferOffset, chunk);
				this.position += (long)chunk;
				totalWritten += chunk;
				bufferOffset += chunk;
				remaining -= chunk;
			}
		}

		public override bool CanRead
		{
			get
			{
				return this.baseStream.CanRead;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return true;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return this.baseStream.CanWrite;
			}
		}

		public override long Length
		{
			get
			{
				return (long)this.blocks.Count * (long)this.blockSize;
			}
		}

		public override long Position
		{
			get
			{
				return this.position;
			}
			set
			{
				this.Seek(value, SeekOrigin.Begin);
			}
		}

		private readonly Stream baseStream;

		private readonly int blockSize;

		private readonly List<int> blocks;

		private long position;
	}
}
