/*
 * Represents a folder inside a database project, storing its path relative to a root folder as a
 * directory item.
 */
using ZalriLio.DalbeBex.Engine.IO;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject
{
	internal class DatabaseProjectFolder : DataBaseProjectItem, IDatabaseProjectFolder
	{
		public DatabaseProjectFolder(string rootFolder, string relativePath)
			: base(rootFolder, relativePath,
			       PathRelativizer.ItemType.Directory)
		{
		}
	}
}
