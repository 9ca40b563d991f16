using System.IO;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser
{
	/// <summary>
	/// The ideal path for a given database object is a folder below the root;
	/// Functions, Stored Procedures, Tables etc each have their own dedicated
	/// folder. The filename is the object's name.
	/// </summary>
	/// <example>"Functions\foo.sql" </example>
	public class ByObjectPathChooser : PathChooserBase
	{
		/// <summary>
		/// Places the file in the type's folder from FolderChooser; a type missing from that map
		/// throws KeyNotFoundException.
		/// </summary>
		protected override string GetIdealFilenameInner(IDatabaseObject dbObject, string dotExtension)
		{
			var filename = GetSanitizedFilename(dbObject, dotExtension);
			return Path.Combine(FolderChooser.GetDefaultFolder(dbObject.ObjectType), filename);
		}
	}
}
