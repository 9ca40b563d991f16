/*
 * Copies bytes from one stream into another through a single buffer, either until the source is
 * exhausted or until a set byte count has been copied, then flushes the sink. Overloads without a
 * buffer size use 131072 bytes.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace ZalriLio.Util
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class StreamPiper
    {
        public static void PipeStream(Stream source, Stream sink)
        {
            PipeStream(source, sink, 131072);
        }

        public static void PipeStream(Stream source, Stream sink, int bufferSize)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (sink == null)
            {
                throw new ArgumentNullException("sink");
            }
            if (bufferSize < 1)
            {
                throw new ArgumentOutOfRangeException("bufferSize");
            }
            var buffer = new byte[bufferSize];
            int bytesRead;
            // A zero-byte read ends the copy; partial reads are written at their actual length.
            while ((bytesRead = source.Read(buffer, 0, bufferSize)) > 0)
            {
                sink.Write(buffer, 0, bytesRead);
            }
            sink.Flush();
        }

        public static void PipeStream(Stream source, Stream sink, long length)
        {
            PipeStream(source, sink, 131072, length);
        }

        public static void PipeStream(Stream source, Stream sink, int bufferSize, long length)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (sink == null)
            {
                throw new ArgumentNullException("sink");
            }
            if (bufferSize < 1)
            {
                throw new ArgumentOutOfRangeException("bufferSize");
            }
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            var buffer = new byte[bufferSize];
            int bytesRead;
            // Each read asks for at most the bytes still owed, so nothing past the limit is
            // consumed, and the cast to int cannot overflow since the minimum never exceeds
            // bufferSize. With length 200000 and the default buffer, reads request 131072 then
            // 68928; an early end of source stops the loop without error.
            while (length > 0 && (bytesRead = source.Read(buffer, 0, (int) Math.Min(bufferSize, length))) > 0)
            {
                sink.Write(buffer, 0, bytesRead);
                length -= bytesRead;
            }
            sink.Flush();
        }
    }
}
