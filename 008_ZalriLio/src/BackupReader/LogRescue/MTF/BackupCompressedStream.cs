using System;
using System.IO;

namespace ZalriLio.BackupReader.LogRescue.MTF
{
    /// <summary>
    /// Stand-in for the stream that serves the decompressed bytes of a SQL Server compressed
    /// backup (the "MSSQLBAK" files read through SS2008CompressionReader). That stream's block
    /// index is in no file, so a compressed backup is refused when it is opened.
    /// </summary>
    internal sealed class BackupCompressedStream : Stream
    {
        internal BackupCompressedStream(Stream rawStream, string fileName)
        {
            throw new BackupReaderException(string.Format("'{0}' is a compressed backup, which this reader cannot read.", fileName));
        }

        internal BackupCompressedStream(Stream rawStream, SS2008CompressionReader reader, string fileName)
            : this(rawStream, fileName)
        {
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
