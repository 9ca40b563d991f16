/*
 * Represents a file item of a project, with its path held relative to a root folder; its size is
 * read from disk on each access.
 */
using System.IO;
using ZalriLio.DalbeBex.Engine.IO;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject
{
	public class DatabaseProjectFile : DataBaseProjectItem, IDatabaseProjectFile
	{
		public DatabaseProjectFile(string rootFolder, string relativePath)
			: base(rootFolder, relativePath, PathRelativizer.ItemType.Normal)
		{

		}

		public DatabaseProjectFile(string rootFolder, FileInfo fileWithAbsolutePath)
			: base(rootFolder, fileWithAbsolutePath, PathRelativizer.ItemType.Normal)
		{

		}

		public long FileSize
		{
			get
			{
				// A file that does not exist reports a size of zero rather than throwing.
				var fileInfo = new FileInfo(AbsolutePath);
				if (!fileInfo.Exists)
					return 0;

				return fileInfo.Length;
			}
		}
	}
}
