// Stands in for ZalriLio.Compression.ZLib (the maker's zlib library): a write-only stream that
// zlib-compresses what is written to it into the stream it wraps.
using System;
using System.IO;
using Ionic.Zlib;

namespace ZalriLio.Compression.ZLib
{
    public enum CompressionLevel
    {
        Fastest,
        Default,
        Best
    }

    public class CompressionStream : Stream
    {
        private readonly Stream _baseStream;
        private readonly bool _leaveOpen;
        private readonly int _bufferSize;
        private ZlibStream _zlib;
        private CompressionLevel _level = CompressionLevel.Default;
        private long _written;

        /// <summary>
        /// leaveOpen keeps baseStream open when this stream is closed (a guess from the one
        /// caller, which closes its file stream itself).
        /// </summary>
        public CompressionStream(Stream baseStream, bool leaveOpen, int bufferSize)
        {
            _baseStream = baseStream;
            _leaveOpen = leaveOpen;
            _bufferSize = bufferSize;
        }

        /// <summary>Takes effect if set before the first write.</summary>
        public CompressionLevel CompressionLevel
        {
            get { return _level; }
            set { _level = value; }
        }

        private ZlibStream Zlib
        {
            get
            {
                if (_zlib == null)
                {
                    Ionic.Zlib.CompressionLevel level = _level == CompressionLevel.Best ? Ionic.Zlib.CompressionLevel.BestCompression
                        : _level == CompressionLevel.Fastest ? Ionic.Zlib.CompressionLevel.BestSpeed : Ionic.Zlib.CompressionLevel.Default;
                    _zlib = new ZlibStream(_baseStream, CompressionMode.Compress, level, _leaveOpen);
                    _zlib.BufferSize = _bufferSize;
                }
                return _zlib;
            }
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        /// <summary>The count of bytes written so far (uncompressed); ResourceWriter reads it.</summary>
        public override long Position { get { return _written; } set { throw new NotSupportedException(); } }
        public override void Flush() { Zlib.Flush(); }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin)
        {
            if (offset == 0 && origin == SeekOrigin.Current)
                return _written;
            throw new NotSupportedException();
        }
        public override void SetLength(long value) { throw new NotSupportedException(); }
        public override void Write(byte[] buffer, int offset, int count) { Zlib.Write(buffer, offset, count); _written += count; }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Zlib.Dispose();
                if (!_leaveOpen)
                    _baseStream.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
