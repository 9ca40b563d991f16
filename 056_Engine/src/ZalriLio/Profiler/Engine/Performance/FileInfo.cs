using System.Collections.Generic;

namespace ZalriLio.Profiler.Engine.Performance
{
	/// <summary>
	/// A source file of a method, with the hash recorded for it when the file could be read.
	/// </summary>
	public sealed class FileInfo
	{
		private readonly string fileName;
		private readonly FileHash fileHash;

		public FileInfo(string fileName, FileHash fileHash)
		{
			this.fileName = fileName;
			this.fileHash = fileHash;
		}

		public string FileName
		{
			get { return fileName; }
		}

		public bool HasFileHash
		{
			get { return fileHash.HasHash; }
		}

		public byte[] FileHash
		{
			get { return fileHash.Hash; }
		}
	}

	public sealed class FileInfos : List<FileInfo>
	{
	}
}
