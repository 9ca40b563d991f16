using ZalriLio.Analytics.Sender.EventCache.CacheFiles.FileSystem;

namespace ZalriLio.Analytics.Sender.EventCache.CacheFiles
{
	/// <summary>
	/// A cache file being written; each write is flushed at once so data survives a crash.
	/// </summary>
	public class WritableEventCacheFile : IWritableEventCacheFile
	{
		public string FilePath { get; private set; }
		/// <summary>
		/// Asks the file system each time, so the value reflects only what has been flushed.
		/// </summary>
		public long Length { get { return m_FileService.FileSize(FilePath); } }
		private readonly IFileService m_FileService;
		private readonly ICacheFileWriter m_Writer;
		private bool m_IsEmpty = true;
		
		public WritableEventCacheFile(IFileService fileService, ICacheFileWriter writer, string filePath)
		{
			m_FileService = fileService;
			m_Writer = writer;
			FilePath = filePath;
		}

		public void Write(string data)
		{
			m_IsEmpty = false;
			m_Writer.Write(data);
			m_Writer.Flush();
		}

		public void Dispose()
		{
			// Close first so the file handle is released before a possible delete.
			m_Writer.Close();

			// Delete the file if empty. This is due to a situation that during
			// analytics sender's initialization and reconciling of existing
			// event cache files, a thread is holding onto an empty
			// IWriteableEventCacheFile and never writes an event to it.

			if(m_IsEmpty)
			{
				m_FileService.Delete(FilePath);
			}
		}
	}
}
