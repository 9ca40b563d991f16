using System;
using System.IO;
using ZalriLio.DalbeBex.Engine.IO;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject
{
	/// <summary>
	/// An item of a database project, named by its path relative to the project folder. Two items
	/// are equal when they stand for the same path (paths compared without case, as the project
	/// file does).
	/// </summary>
	public abstract class DataBaseProjectItem : IDatabaseProjectItem
	{
		internal DataBaseProjectItem(string rootFolder, string relativePath, PathRelativizer.ItemType itemType)
		{
			RootPath = rootFolder;
			RelativePath = PathRelativizer.Normalize(relativePath, itemType);
			AbsolutePath = PathRelativizer.MakeAbsolute(rootFolder, RelativePath);
		}

		internal DataBaseProjectItem(string rootFolder, FileInfo fileWithAbsolutePath, PathRelativizer.ItemType itemType)
			: this(rootFolder, PathRelativizer.MakeRelative(rootFolder, fileWithAbsolutePath.FullName, itemType), itemType)
		{
		}

		public string RelativePath { get; private set; }

		public string AbsolutePath { get; private set; }

		public string RootPath { get; private set; }

		public override bool Equals(object obj)
		{
			var other = obj as DataBaseProjectItem;
			return other != null && other.GetType() == GetType() && string.Equals(AbsolutePath, other.AbsolutePath, StringComparison.OrdinalIgnoreCase);
		}

		public override int GetHashCode()
		{
			return StringComparer.OrdinalIgnoreCase.GetHashCode(AbsolutePath);
		}
	}
}
