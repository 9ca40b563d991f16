/*
 * Writes one cache entry's value into a shared stream at a fixed offset and reads it back from
 * there, using BinaryFormatter and optional gzip. The stream, offset and compression flag come
 * from the constructor, and the hibernate flag goes to the base class's PostConstructorInit.
 */
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZalriLio.Profiler.Collections
{
	/// <summary>
	/// Least recently used cache entry that uses a stream to hibernate data.
	/// </summary>
	public class StreamLruCacheEntry : LruCacheEntry
	{
		#region Private Fields

		private Stream m_Stream;
		private long m_FilePointer;
		private bool m_UseCompression;
		#endregion
		#region Constructor

		public StreamLruCacheEntry(object value, Stream stream, long filePointer, bool hibernate, bool useCompression)
			: base(value)
		{
			this.m_Stream = stream;
			m_FilePointer = filePointer;
			m_UseCompression = useCompression;

			PostConstructorInit(hibernate);
		}

		#endregion

		#region Protected overrides
		protected override void Persist()
		{
			// A null value writes nothing, so no bytes are laid down at this entry's offset.
			if (IsNull) return;
			
			m_Stream.Seek(m_FilePointer, SeekOrigin.Begin);

			Stream outputStream = m_Stream;

			if (m_UseCompression)
			{
				// leaveOpen is true, so closing the gzip wrapper flushes its compressed data
				// without closing the shared stream.
				GZipStream gz = new GZipStream(m_Stream, CompressionMode.Compress, true);
				outputStream = gz;
			}
			try
			{
				new BinaryFormatter().Serialize(outputStream, m_Value);
			}
			finally
			{
				if (m_UseCompression)
				{
					outputStream.Close();
				}
			}

		}

		protected override void Retrieve()
		{
			// A value already held in memory needs no read from the stream.
			if (IsInMemory)
			{
				return;
			}
			m_Stream.Seek(m_FilePointer, SeekOrigin.Begin);
			Stream inputStream = m_Stream;

			if (m_UseCompression)
			{
				GZipStream gz = new GZipStream(m_Stream, CompressionMode.Decompress, true);
				inputStream = gz;
			}
			try
			{
				m_Value = new BinaryFormatter().Deserialize(inputStream);
			}
			finally
			{
				if (m_UseCompression)
				{
					inputStream.Close();
				}
			}
		}

		#endregion
	}
}
