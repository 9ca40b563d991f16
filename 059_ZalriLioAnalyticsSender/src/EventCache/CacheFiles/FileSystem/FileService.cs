using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using ZalriLio.Analytics.Sender.Util;

namespace ZalriLio.Analytics.Sender.EventCache.CacheFiles.FileSystem
{
	public class FileService : IFileService
	{
		public enum FileServiceOptions
		{
			None,
			Compress,
			Obfuscate
		}

		private readonly FileServiceOptions m_Mode;

		public FileService(FileServiceOptions cacheOptions)
		{
			m_Mode = cacheOptions;
		}

		public IEnumerable<string> ListFilesInFolder(string folderPath, string filePattern)
		{
			return Directory.GetFiles(folderPath, filePattern);
		}

		public IWritableEventCacheFile OpenEventCacheFileForWriting(string filePath)
		{
			// FileMode.Create truncates any existing file at this path. FileShare.None shuts out
			// every other handle, including a reader from this same service, until the writer is
			// closed.
			Stream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
			switch(m_Mode)
			{
				case FileServiceOptions.Compress:
					fileStream = new GZipStream(fileStream, CompressionMode.Compress);
					goto case FileServiceOptions.None;
				case FileServiceOptions.Obfuscate:
					fileStream = new ObfuscatedStream(fileStream, ObfuscatedStream.StreamMode.Obfuscate);
					goto case FileServiceOptions.None;
				case FileServiceOptions.None:
					{
						// With Encoding.UTF8 the StreamWriter emits a byte order mark at the start
						// of the file, and the matching StreamReader on the read path detects and
						// skips it.
						var streamWriter = new StreamWriter(fileStream, Encoding.UTF8);
						ICacheFileWriter cacheFileWriter = new CacheFileWriter(streamWriter);
						return new WritableEventCacheFile(this, cacheFileWriter, filePath);
					}
			}
			throw new ArgumentOutOfRangeException();
		}

		public long FileSize(string filePath)
		{
			var info = new FileInfo(filePath);
			return info.Length;
		}

		public IReadableEventCacheFile OpenEvenCacheFileForReading(string filePath)
		{
			// FileShare.None again locks the file until the returned object's reader is closed.
			Stream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None);
			switch(m_Mode)
			{
				case FileServiceOptions.Compress:
					fileStream = new GZipStream(fileStream, CompressionMode.Decompress);
					goto case FileServiceOptions.None;
				case FileServiceOptions.Obfuscate:
					fileStream = new ObfuscatedStream(fileStream, ObfuscatedStream.StreamMode.Deobfuscate);
					goto case FileServiceOptions.None;
				case FileServiceOptions.None:
					{
						var streamReader = new StreamReader(fileStream, Encoding.UTF8);
						var cacheFileReader = new CacheFileReader(streamReader);
						var jsonValidator = new JsonValidator();
						return new ReadableEventCacheFile(this, cacheFileReader, jsonValidator, filePath);
					}
			}
			throw new ArgumentOutOfRangeException();
		}

		public void CreateFolder(string folderPath)
		{
			Directory.CreateDirectory(folderPath);
		}

		public void Delete(string filePath)
		{
			File.Delete(filePath);
		}

		public string GenerateRandomFilePath(string folder, string extension)
		{
			// The extension is appended exactly as given, so it must include its dot; for example
			// ".evt" gives a new GUID string followed by ".evt" inside the folder.
			return Path.Combine(folder, Guid.NewGuid() + extension);
		}
	}
}
