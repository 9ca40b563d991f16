/*
 * Parses a block-based multi-stream container from a seekable Stream and exposes its numbered
 * sub-streams. The constructor checks a 32-byte header and reads the block size, block count and
 * directory size. It then follows a list of index blocks to find the directory blocks, and reads
 * the directory to get each stream's byte size and block list. OpenStream wraps one of those block
 * lists in a BlockMappedStream over the shared underlying stream. Signature reads a GUID and a
 * 32-bit value from stream 1, and SetSignature writes them back and copies the value into stream
 * 3.
 */
using System;
using System.Collections.Generic;
using System.IO;
using App.Resources;
using ModuleOutput;
using Signatures;

namespace Binary.Images
{
	internal sealed class MsfReader
	{
		/// <summary>
		/// Each of its 32 characters is compared with one header byte, so the trailing zero
		/// characters must match zero bytes.
		/// </summary>
		private static readonly char[] Magic = "Microsoft C/C++ MSF 7.00\r\n\u001ADS\0\0\0".ToCharArray();

		private readonly Stream stream;

		private readonly int blockSize;

		private readonly List<int> directoryBlocks = new List<int>();

		private readonly List<int> streamSizes = new List<int>();

		/// <summary>
		/// Parallel to streamSizes: entry i lists, in order, the block numbers that hold stream i,
		/// and a stream whose size is zero or less gets an empty list.
		/// </summary>
		private readonly List<List<int>> streamBlocks = new List<List<int>>();

		public MsfReader(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(StringTable2.ReadSegment161424x14());
			}
			this.stream = stream;
			// Rejects input too short for the fixed header fields read below, which end with the
			// first index entry at offset 52.
			if (stream.Length < 56L)
			{
				throw new InvalidOperationException(StringTable2.ReadSegment224636x72());
			}
			byte[] array = new byte[32];
			stream.Position = 0L;
			stream.Read(array, 0, 32);
			for (int i = 0; i < 32; i++)
			{
				if (Magic[i] != array[i])
				{
					throw new InvalidOperationException(StringTable2.ReadSegment224636x72());
				}
			}
			// Header values are read as unsigned and cast to int, so a value above int.MaxValue
			// becomes negative and fails the check below.
			this.blockSize = (int)StreamExtensions.ReadUInt32At(this.stream, 32L);
			int blockCount = (int)StreamExtensions.ReadUInt32At(this.stream, 40L);
			int directorySize = (int)StreamExtensions.ReadUInt32At(this.stream, 44L);
			if (this.blockSize <= 0 || blockCount < 0 || directorySize < 0 || directorySize > this.stream.Length || this.stream.Length < (long)blockCount * this.blockSize)
			{
				throw new InvalidOperationException(StringTable2.ReadSegment224636x72());
			}
			// Ceiling division. With blockSize 1024 and directorySize 3000, this gives 2999/1024+1
			// = 3 blocks, whose 12 bytes of block numbers need (11/1024)+1 = 1 index block. A
			// directorySize of 0 still yields one block, because -1/1024 truncates to 0.
			int directoryBlockCount = (directorySize - 1) / this.blockSize + 1;
			int indexBlockCount = (directoryBlockCount * 4 - 1) / this.blockSize + 1;
			List<int> indexBlocks = new List<int>();
			long offset = 52L;
			if (offset + (long)indexBlockCount * 4L > this.stream.Length)
			{
				throw new InvalidOperationException(StringTable2.ReadSegment224636x72());
			}
			for (int j = 0; j < indexBlockCount; j++)
			{
				indexBlocks.Add((int)StreamExtensions.ReadUInt32At(this.stream, offset));
				offset += 4L;
			}
			// Two-level lookup: the index blocks, read as one stream, hold the numbers of the
			// directory blocks.
			using (BlockMappedStream indexStream = new BlockMappedStream(this.stream, this.blockSize, indexBlocks))
			{
				for (int k = 0; k < directoryBlockCount; k++)
				{
					this.directoryBlocks.Add((int)StreamExtensions.ReadUInt32At(indexStream, k * 4));
				}
			}
			using (BlockMappedStream directory = new BlockMappedStream(this.stream, this.blockSize, this.directoryBlocks))
			{
				// As read here, the directory holds a stream count, then one 4-byte size per
				// stream, then every stream's block numbers in stream order.
				int streamCount = (int)StreamExtensions.ReadUInt32At(directory, 0L);
				if (streamCount < 0 || 4L + (long)streamCount * 4L > directorySize)
				{
					throw new InvalidOperationException(StringTable2.ReadSegment224636x72());
				}
				for (int l = 0; l < streamCount; l++)
				{
					this.streamSizes.Add((int)StreamExtensions.ReadUInt32At(directory, 4 + l * 4));
				}
				// Block lists start after the size table, and offset keeps advancing so each list
				// begins where the previous one ended.
				offset = 4L + streamCount * 4L;
				for (int m = 0; m < streamCount; m++)
				{
					List<int> blocks = new List<int>();
					if (this.streamSizes[m] > 0)
					{
						int count = (this.streamSizes[m] - 1) / this.blockSize + 1;
						if (offset + (long)count * 4L > directorySize)
						{
							throw new InvalidOperationException(StringTable2.ReadSegment224636x72());
						}
						for (int n = 0; n < count; n++)
						{
							int item = (int)StreamExtensions.ReadUInt32At(directory, offset);
							blocks.Add(item);
							offset += 4L;
						}
					}
					this.streamBlocks.Add(blocks);
				}
			}
		}

		/// <summary>
		/// Each call returns a new stream that the caller disposes.
		/// </summary>
		public Stream OpenStream(int index)
		{
			return new BlockMappedStream(this.stream, this.blockSize, this.streamBlocks[index]);
		}

		public CliSignature Signature
		{
			get
			{
				CliSignature result;
				using (Stream stream = this.OpenStream(1))
				{
					byte[] array = new byte[16];
					stream.Position = 12L;
					stream.Read(array, 0, 16);
					byte[] array2 = new byte[4];
					stream.Position = 8L;
					stream.Read(array2, 0, 4);
					result = new CliSignature(new Guid(array), array2[0] | array2[1] << 8 | array2[2] << 16 | array2[3] << 24);
				}
				return result;
			}
		}

		public void SetSignature(CliSignature signature)
		{
			if (signature == null)
			{
				throw new ArgumentNullException(StringTable2.TextAt2098Len10());
			}
			// Only signatures whose Type is OutputFormat.Xml are accepted.
			if (signature.Type != OutputFormat.Xml)
			{
				throw new ArgumentOutOfRangeException(StringTable2.TextAt2098Len10());
			}
			using (Stream stream = this.OpenStream(1))
			{
				byte[] array = signature.Guid.ToByteArray();
				byte[] buffer = new byte[]
				{
					(byte)(signature.GetAge() & 255),
					(byte)(signature.GetAge() >> 8 & 255),
					(byte)(signature.GetAge() >> 16 & 255),
					(byte)(signature.GetAge() >> 24 & 255)
				};
				stream.Position = 8L;
				// Write advances Position by 4, so the GUID lands at offset 12, where Signature
				// reads it.
				stream.Write(buffer, 0, 4);
				stream.Write(array, 0, 16);
			}
			using (Stream stream2 = this.OpenStream(3))
			{
				byte[] source = new byte[]
				{
					(byte)(signature.GetAge() & 255),
					(byte)(signature.GetAge() >> 8 & 255),
					(byte)(signature.GetAge() >> 16 & 255),
					(byte)(signature.GetAge() >> 24 & 255)
				};
				// The same little-endian value goes to offset 8 of stream 3.
				stream2.Position = 8L;
				stream2.Write(source, 0, 4);
			}
		}
	}
}
