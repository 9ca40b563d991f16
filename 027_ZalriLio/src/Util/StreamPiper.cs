using System;
using System.ComponentModel;
using System.IO;

namespace ZalriLio.Util
{
	/// <summary>
	/// StreamPiper allows you to pipe data from one <c>Stream</c>
	/// into a second.
	/// Handy if you want to send data from, say, a file into a socket.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class StreamPiper
	{
		/// <summary>
		/// Copies data from input <c>Stream</c> to output 
		/// <c>Stream</c> until no more data is available.
		/// </summary>
		/// <param name="source">Input <c>Stream</c> to read data from.</param>
		/// <param name="sink">Output <c>Stream</c> to send data to.</param>
		public static void PipeStream(Stream source, Stream sink) 
		{
			// 131072 bytes is 128 KiB.
			PipeStream(source, sink, 131072 );
		}

		/// <summary>
		/// Copies data from input <c>Stream</c> to output 
		/// <c>Stream</c> until no more data is available.
		/// </summary>
		/// <param name="source">Input <c>Stream</c> to read data from.</param>
		/// <param name="sink">Output <c>Stream</c> to send data to.</param>
		/// <param name="bufferSize">The size of the internal buffer to use. Defaults to 128Kb (131,072 bytes)</param>
		public static void PipeStream(Stream source, Stream sink, int bufferSize) 
		{
			if (source == null) throw new ArgumentNullException("source");
			if (sink == null) throw new ArgumentNullException("sink");
			if (bufferSize < 1) throw new ArgumentOutOfRangeException("bufferSize");
			byte[] buffer = new byte[bufferSize];
			int bytesRead = 0;

			// The loop ends only when Read returns 0 at end of stream. Read may return fewer bytes
			// than asked, so only bytesRead bytes are written. Neither stream is closed here.
			while ( (bytesRead = source.Read(buffer, 0, bufferSize)) > 0 ) 
			{
				sink.Write(buffer, 0, bytesRead);
			}

			sink.Flush();
		}


		/// <summary>
		/// Copies data from input <c>Stream</c> to output
		/// <c>Stream</c> until stream ends or length bytes are transferred.
		/// </summary>
		/// <param name="source">Input <c>Stream</c> to read data from.</param>
		/// <param name="sink">Output <c>Stream</c> to send data to.</param>
		/// <param name="length">
		/// The count in bytes to be piped. Must not be negative.
		/// </param>
		public static void PipeStream(Stream source, Stream sink, long length)
		{
			PipeStream(source, sink, 131072, length);
		}

		/// <summary>
		/// Copies data from input <c>Stream</c> to output
		/// <c>Stream</c> until stream ends or length bytes are transferred.
		/// </summary>
		/// <param name="source">Input <c>Stream</c> to read data from.</param>
		/// <param name="sink">Output <c>Stream</c> to send data to.</param>
		/// <param name="bufferSize">The size of the internal buffer to use. Defaults to 128Kb (131,072 bytes)</param>
		/// <param name="length">
		/// The count in bytes to be piped. Must not be negative.
		/// </param>
		public static void PipeStream(Stream source, Stream sink, int bufferSize, long length)
		{
			if (source == null) throw new ArgumentNullException("source");
			if (sink == null) throw new ArgumentNullException("sink");
			if (bufferSize < 1) throw new ArgumentOutOfRangeException("bufferSize");
			if (length < 0) throw new ArgumentOutOfRangeException("length");

			byte[] buffer = new byte[bufferSize];
			int bytesRead;

			// Math.Min caps each read at the bytes still wanted, and the int cast cannot overflow
			// because the minimum is at most bufferSize. Example: length 300000 with the default
			// buffer reads 131072, 131072, then 37856. If source ends early, fewer bytes are
			// copied without error.
			while (length > 0 && (bytesRead = source.Read(buffer, 0, (int)Math.Min(bufferSize, length))) > 0)
			{
				sink.Write(buffer, 0, bytesRead);
				length -= bytesRead;
			}

			// The sink is flushed even when length is 0 and nothing was copied.
			sink.Flush();
		}
	}
}
