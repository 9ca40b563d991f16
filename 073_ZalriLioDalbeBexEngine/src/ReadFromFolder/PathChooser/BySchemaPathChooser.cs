using System.IO;
using ZalriLio.DalbeBex.Engine.IO;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser
{
	/// <summary>
	/// The ideal path for a given database object is a folder below the root;
	/// the name of the Schema that the object belongs to.
	/// The filename is the object's name.
	/// </summary>
	/// <example>"bob\foo.sql" </example>
	public class BySchemaPathChooser : PathChooserBase
	{
		protected override string GetIdealFilenameInner(IDatabaseObject dbObject, string dotExtension)
		{
			var filename = GetSanitizedFilename(dbObject, dotExtension);
			// Objects with no owner go in the root folder.
			if (!dbObject.HasOwner())
				return filename;

			// The owner is sanitized because it becomes a folder name.
			return Path.Combine(FileNameSanitizer.Sanitize(dbObject.Owner), filename);
		}
	}
}
