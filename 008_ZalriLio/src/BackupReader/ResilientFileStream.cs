using System;
using System.IO;

namespace ZalriLio.BackupReader
{
	/// <summary>
	/// Handles the case where a file stream can disappear during the lifetime of the object, by opening a new
	/// stream and resuming operations.
	/// 
	/// We assume that the underlying file will reappear, and retry a fixed number of times with a pause
	/// between attempts, effectively pausing the reader until it comes back.
	/// </summary>
	internal sealed class ResilientFileStream : System.IO.Stream
	{
		FileStream m_FileStream;
		readonly string m_Path;
		/// <summary>
		/// The logical read position, kept separately so a reopened stream can be restored to it
		/// after a failure.
		/// </summary>
		long m_Position;
		readonly int m_MaxFailures;
		readonly int m_PauseBetweenRetries;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:ResilientFileStream"/> class, with multi-failures
		/// and retry counters
		/// </summary>
		/// <param name="path">The path.</param>
		public ResilientFileStream(string path)
		{
			m_Path = path;
			m_FileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
			m_MaxFailures = 5;
			m_PauseBetweenRetries = (5 * 1000);
		}

		#region Expected operations
		public override long Length
		{
			get { return m_FileStream.Length; }
		}

		public override long Position
		{
			get
			{
				if (m_FileStream == null)
				{
					throw new ObjectDisposedException("ResilientFileStream:" + m_Path);
				}
				
				return m_FileStream.Position;
			}
			set
			{
				if (m_FileStream == null)
				{
					throw new ObjectDisposedException("ResilientFileStream:" + m_Path);
				}
				
				this.Seek(value, SeekOrigin.Begin);
			}
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (m_FileStream == null)
			{
				throw new ObjectDisposedException("ResilientFileStream:" + m_Path);
			}
			Exception retryException = null;

			// Up to five attempts with a five-second pause before each retry, so a read can block
			// for about 25 seconds before failing.
			for (int failures = 0; failures < m_MaxFailures; failures++)
			{
				try
				{
					int read = m_FileStream.Read(buffer, offset, count);
					m_Position += read;
					return read;
				}
				catch (Exception e)
				{
					// Only IO and disposed-object errors are retried; any other exception is
					// swallowed and tries again without a pause or reopen.
					if (e is IOException || e is ObjectDisposedException)
					{
						// Wait a while
						System.Threading.Thread.Sleep(m_PauseBetweenRetries);
						// Close and re-open the stream
						m_FileStream.Dispose();

						try
						{
							// Reopens the file and restores the saved position, so the retry
							// continues at the same offset.
							m_FileStream = new FileStream(m_Path, FileMode.Open, FileAccess.Read, FileShare.Read);
							m_FileStream.Seek(m_Position, SeekOrigin.Begin);
							// 'Retry' now
							if (e is IOException)
							{
								// A disposed-object error is not recorded, so retries that fail
								// only that way end with the generic IOException below.
								retryException = e;
							}
							continue;
						}
						catch (IOException retryFailure)
						{
							retryException = retryFailure;
							continue;
						}
					}
				}
			}

			if (retryException != null)
			{
				// If we got to here gone through the retries and still get an IO exception
				throw retryException;
			}

			// Default message
			throw new IOException("Read failed - unknown error");
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			if (m_FileStream == null)
			{
				throw new ObjectDisposedException("ResilientFileStream:" + m_Path);
			}
			Exception retryException = null;
			// Update Position as we go, in case we have errors later on
			// Try to seek multiple times, in case the file has been remoted
			for (int attempts = 0; attempts < m_MaxFailures; attempts++)
			{
				try
				{
					// Position is updated only when the seek succeeds, so a failed seek reopens at
					// the last good offset.
					return m_Position = m_FileStream.Seek(offset, origin);
				}
				catch (Exception e)
				{
					if (e is IOException || e is ObjectDisposedException)
					{
						// Wait a while
						System.Threading.Thread.Sleep(m_PauseBetweenRetries);
						// Close and re-open the stream
						m_FileStream.Dispose();
						try
						{
							m_FileStream =
								 new FileStream(m_Path, FileMode.Open, FileAccess.Read, FileShare.Read);
							m_FileStream.Seek(m_Position, SeekOrigin.Begin);
							// 'Retry' now
							retryException = e;
							continue;
						}
						catch (IOException retryFailure)
						{
							retryException = retryFailure;
							continue;
						}
					}
				}
			}

			// Reached only after every attempt failed.
			throw retryException;
		}
		#endregion

		#region Unimplemented
		protected override void Dispose(bool disposing)
		{
			if (m_FileStream != null)
			{
				m_FileStream.Dispose();
				m_FileStream = null;
			}
			base.Dispose(disposing);
		}

		public override void Close()
		{
			// Close disposes the inner stream only while it can still read; Dispose below releases
			// it in every case.
			if (m_FileStream != null && m_FileStream.CanRead)
			{
				m_FileStream.Close();
				m_FileStream.Dispose();
				m_FileStream = null;
			}
			base.Close();
		}

		public override bool CanRead
		{
			// Reports false once disposed, since m_FileStream is then null.
			get { return m_FileStream != null; }
		}

		public override bool CanSeek
		{
			get { return m_FileStream != null; }
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override void SetLength(long value)
		{
			throw new NotImplementedException("Stream does not support writing.");
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotImplementedException("Stream does not support writing.");
		}

		public override void Flush()
		{
			throw new NotImplementedException("Stream does not support writing.");
		}
		#endregion
	}
}
