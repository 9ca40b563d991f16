using System;
using System.ComponentModel;
using System.IO;

namespace ZalriLio.Profiler.IO
{
    /// <summary>
    /// Class for moving between streams efficiently
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class StreamPiper
    {
        /// <summary>
        /// Pipe stream
        /// </summary>
        /// <param name="source">source stream</param>
        /// <param name="sink">sink stream</param>
        public static void PipeStream(Stream source, Stream sink)
        {
            // The default buffer is 128 × 1024 = 131072 bytes.
            PipeStream(source, sink, 128*1024);
        }

        /// <summary>
        /// Move a stream with non-default buffer size
        /// </summary>
        /// <param name="source">source stream</param>
        /// <param name="sink">sink stream</param>
        /// <param name="bufferSize">size of buffer to use for transfer</param>
        public static void PipeStream(Stream source, Stream sink, int bufferSize)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (sink == null)
                throw new ArgumentNullException("sink");

            if (bufferSize < 1)
                throw new ArgumentOutOfRangeException("bufferSize");

            byte[] buff = new byte[bufferSize];
            int bytesRead;
            // Read may return fewer bytes than requested, so only bytesRead bytes are written, and
            // 0 marks the end of the stream. Neither stream is closed or rewound.
            while ((bytesRead = source.Read(buff, 0, bufferSize)) > 0)
            {
                sink.Write(buff, 0, bytesRead);
            }

            // The sink is flushed but left open; the caller owns both streams.
            sink.Flush();
        }

        /// <summary>
        /// Pipe Stream with default buffer size making sure not to go past the end of the stream
        /// </summary>
        /// <param name="source">source stream</param>
        /// <param name="sink">sink stream</param>
        /// <param name="length">length, in bytes, to write</param>
        public static void PipeStream(Stream source, Stream sink, long length)
        {
            // This overload is chosen only for a long third argument. An int argument binds to the
            // bufferSize overload instead.
            PipeStream(source, sink, 128 * 1024, length);
        }

        /// <summary>
        /// Pipe Stream with non-default buffer size, and not going past the end of the stream
        /// </summary>
        /// <param name="source">source stream</param>
        /// <param name="sink">sink stream</param>
        /// <param name="bufferSize">size of buffer to use for transfer</param>
        /// <param name="length">length, in bytes, to write</param>
        public static void PipeStream(Stream source, Stream sink, int bufferSize, long length)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (sink == null)
                throw new ArgumentNullException("sink");
            
            if (bufferSize < 1)
                throw new ArgumentOutOfRangeException("bufferSize");
            if (length < 0)
                throw new ArgumentOutOfRangeException("length");

            byte[] buff = new byte[bufferSize];
            int bytesRead;
            // length is tested before Read, so nothing is read once it reaches 0. Min keeps each
            // request within the buffer and within int range: with a 131072-byte buffer and length
            // 1000, one Read asks for at most 1000 bytes. A source that ends early stops the loop
            // without an error.
            while (length > 0 && (bytesRead = source.Read(buff, 0, (int)Math.Min(bufferSize, length))) > 0)
            {
                sink.Write(buff, 0, bytesRead);
                length -= bytesRead;
            }
            sink.Flush();
        }
    }
}
