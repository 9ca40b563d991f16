using System.IO;
using ZalriLio.DalbeBex.Engine.IO;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser
{
	/// <summary>
	/// The ideal path for a given database object is a folder below the root;
	/// owner/objecttype.
	/// </summary>
	/// <example>"foo/Functions" </example>
	public class BySchemaThenObjectPathChooser : PathChooserBase
	{
		protected override string GetIdealFilenameInner(IDatabaseObject dbObject, string dotExtension)
		{
			// Builds the type folder and file name first, then puts the owner folder in front,
			// giving "bob\Functions\bob.foo.sql".
			var fullPath = new ByObjectPathChooser().GetIdealPath(dbObject, dotExtension);

			if (!dbObject.HasOwner())
				return fullPath;

			return Path.Combine(FileNameSanitizer.Sanitize(dbObject.Owner), fullPath);
		}
	}
}
