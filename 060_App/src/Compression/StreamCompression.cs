/*
 * Copies bytes between streams through a single 128 KiB buffer, either until the source is
 * exhausted or until a given byte count has been moved.
 */
using System;
using System.IO;

namespace Compression
{
	internal class StreamCompression
	{
		private const int BUFFER_SIZE = 131072;

		private StreamCompression()
		{
		}

		public static void Copy(Stream source, Stream destination)
		{
			CopyWithBuffer(source, destination, 131072);
		}

		public static void CopyWithBuffer(Stream source, Stream destination, int bufferSize)
		{
			if (bufferSize < 1)
			{
				throw new ArgumentOutOfRangeException("bufferSize");
			}
			byte[] buffer = new byte[bufferSize];
			int num;
			while ((num = source.Read(buffer, 0, bufferSize)) > 0)
			{
				destination.Write(buffer, 0, num);
			}
		}

		public static void CopyLength(Stream source, Stream destination, long length)
		{
			CopyLengthWithBuffer(source, destination, 131072, length);
		}

		public static void CopyLengthWithBuffer(Stream source, Stream destination, int bufferSize, long length)
		{
			if (bufferSize < 1)
			{
				throw new ArgumentOutOfRangeException("bufferSize");
			}
			if (length < 0)
			{
				throw new ArgumentOutOfRangeException("length");
			}
			byte[] buffer = new byte[bufferSize];
			int count;
			// Each read asks for at most the bytes still owed, so the source is never read past
			// length; 300000 with 131072 reads 131072, 131072, then 37856. A source that ends
			// early just stops the loop without error.
			while (length > 0 && (count = source.Read(buffer, 0, (int)Math.Min(bufferSize, length))) > 0)
			{
				destination.Write(buffer, 0, count);
				length -= count;
			}
		}
	}
}
