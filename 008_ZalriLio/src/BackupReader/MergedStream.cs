/*
 * Joins a sequence of readable streams into one forward-only stream. Read drains the current
 * stream, disposes it when it returns no bytes and moves to the next, while Position counts bytes
 * from a start the caller supplies. Seek only moves forward, by reading and discarding bytes, and
 * Dispose releases every stream not yet reached.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZalriLio.BackupReader
{
	// Forwards-only streams forming one logical stream
	// Currently specific to TDS packets, would be nicer to not be flipping partially-read packets
	internal sealed class MergedStream : System.IO.Stream
	{
		private long m_Position;
		private IEnumerable<Stream> m_StreamsCollection;
		private IEnumerator<Stream> m_Streams;
		private bool m_EOF;

		public MergedStream(IEnumerable<Stream> streams, int initialPosition)
		{
			m_StreamsCollection = streams;
			m_Streams = streams.GetEnumerator();
			// An empty sequence starts at end of stream, so Read returns 0 at once.
			m_EOF = !m_Streams.MoveNext();
			m_Position = initialPosition;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int read = 0;

			// Fills the whole request across stream boundaries; e.g. asking for 10 bytes when the
			// current stream has 4 left reads 4, gets 0 next, moves on and reads 6 from the
			// following stream.
			while ((read < count) && (!m_EOF))
			{
				int bytes = m_Streams.Current.Read(buffer, offset + read, count - read);

				if (bytes <= 0)
				{
					m_Streams.Current.Dispose();

					if (!m_Streams.MoveNext())
					{
						m_EOF = true;
					}
				}
				else
				{
					read += bytes;
				}
			}

			m_Position += read;
			return read;
		}

		public override long Position
		{
			get { return m_Position; }
			set { throw new NotImplementedException("The method or operation is not implemented."); }
		}

		public override bool CanRead
		{
			get { return true; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_Streams != null)
			{
				if (!m_EOF)
				{
					m_Streams.Current.Dispose();
					// Streams the reader never reached are still enumerated so that each one is
					// disposed.
					while (m_Streams.MoveNext())
					{
						m_Streams.Current.Dispose();
					}
					m_EOF = true;
				}
				m_Streams.Dispose();
				m_Streams = null;
				m_StreamsCollection = null;
				m_Position = -1;
			}
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override void Flush()
		{
			throw new NotImplementedException("The method or operation is not implemented.");
		}

		public override long Length
		{
			get { throw new NotImplementedException("The method or operation is not implemented."); }
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			// ASSERT: Only support this for offset +x from beginning or offset +x from current position
			long newOffset = 0;

			switch (origin)
			{
				case SeekOrigin.Begin: newOffset = offset; break;
				case SeekOrigin.Current: newOffset = m_Position + offset; break;
				case SeekOrigin.End: throw new NotImplementedException("Stream does not support seeking from end");
			}

			if (newOffset < m_Position)
			{
				throw new NotImplementedException("Stream does not support seeking backwards");
			}

			// E.g. at position 100, Seek(40, Current) reads and drops 40 bytes; the result falls
			// short of the target when the streams run out first.
			int remaining = (int)(newOffset - m_Position);
			byte[] dummy = new byte[remaining];
			while (remaining > 0 && remaining != -1 && !m_EOF)
			{
				remaining -= this.Read(dummy, 0, remaining);
			}

			return m_Position;
		}

		public override void SetLength(long value)
		{
			throw new NotImplementedException("The method or operation is not implemented.");
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotImplementedException("The method or operation is not implemented.");
		}
	}
}
