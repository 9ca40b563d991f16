/*
 * A write-only stream that compresses everything written to it into an in-memory zlib buffer and
 * sends the result to the output stream only when disposed. The output is the uncompressed byte
 * count and then the compressed byte count, each written by BinaryWriter as a 4-byte little-endian
 * int, followed by the compressed bytes.
 */
using System;
using System.IO;
using Ionic.Zlib;

namespace Compression
{
	internal class ZlibCompressionStream : Stream
	{
		private readonly MemoryStream memoryStream;
		private readonly ZlibStream zlibStream;
        private readonly Stream outputStream;
		private bool disposed;
		/// <summary>
		/// Counts the uncompressed bytes written. Length and Position both report this count.
		/// </summary>
		private int length;

		public ZlibCompressionStream(Stream outputStream)
		{
            this.outputStream = outputStream;
            this.memoryStream = new MemoryStream();
            // leaveOpen is true so that memoryStream can still be read after Dispose disposes
            // zlibStream.
            this.zlibStream = new ZlibStream(this.memoryStream, CompressionMode.Compress, true);
		}

		public override bool CanRead
		{
			get => false;
        }

		public override bool CanSeek
		{
			get => false;
        }

		public override bool CanWrite
		{
			get => true;
        }

		public override long Length
		{
			get => this.length;
        }

        public override long Position {
            get => this.length;
            set => throw new NotSupportedException("Stream does not support seeking.");
        }

		public override void Flush()
		{
            // Only pushes data into memoryStream. Nothing reaches outputStream before disposal.
            this.zlibStream.Flush();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException("Stream does not support seeking.");
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException("Stream does not support seeking.");
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException("Stream does not support reading.");
		}

        public override void Write(byte[] buffer, int offset, int count) {
            this.zlibStream.Write(buffer, offset, count);
            this.length += count;
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (this.disposed) {
                    // A second dispose throws instead of writing the data again.
                    throw new ObjectDisposedException("CustomZlibCompressor");
                }
                this.disposed = true;
                this.zlibStream.Dispose();
                // zlibStream must be disposed first so that its final compressed bytes are in the
                // buffer. For example, 1000 bytes that compress to 120 produce 128 output bytes.
                byte[] buffer = this.memoryStream.ToArray();
                // The writer is flushed but not disposed, so outputStream stays open.
                BinaryWriter writer = new BinaryWriter(this.outputStream);
                writer.Write(this.length);
                writer.Write(buffer.Length);
                writer.Write(buffer);
                writer.Flush();
            }
            base.Dispose(disposing);
        }
    }
}
