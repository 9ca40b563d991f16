/*
 * Reads a whole cache file through ICacheFileReader, checks or repairs it as a JSON array through
 * IJsonValidator, and returns it as UTF-8 bytes. Delete and Dispose both close the reader, and
 * Delete also removes the file.
 */
using System.Text;
using ZalriLio.Analytics.Sender.EventCache.CacheFiles.FileSystem;

namespace ZalriLio.Analytics.Sender.EventCache.CacheFiles
{
	public class ReadableEventCacheFile : IReadableEventCacheFile
	{
		public string FilePath { get; private set; }
		private readonly IFileService m_FileService;
		private readonly ICacheFileReader m_Reader;
		private readonly IJsonValidator m_JsonValidator;

		private static readonly Encoding Utf8 = new UTF8Encoding(false);

		public ReadableEventCacheFile(IFileService fileService, ICacheFileReader reader, IJsonValidator jsonValidator, string filePath)
		{
			m_FileService = fileService;
			m_Reader = reader;
			m_JsonValidator = jsonValidator;
			FilePath = filePath;
		}

		public byte[] Read()
		{
			string json = m_Reader.ReadFile();
			json = ValidateJson(json);
			return Utf8.GetBytes(json);
		}

		private string ValidateJson(string json)
		{
			// An empty file skips the validator entirely and yields a zero-length byte array.
			return (json.Length == 0)
			       	? json
			       	: m_JsonValidator.Validate(json);
		}

		public void Delete()
		{
			// The reader is closed first because the file was opened with FileShare.None, and
			// deleting it can fail while that handle stays open.
			m_Reader.Close();
			m_FileService.Delete(FilePath);
		}

		public void Dispose()
		{
			m_Reader.Close();
		}
	}
}
