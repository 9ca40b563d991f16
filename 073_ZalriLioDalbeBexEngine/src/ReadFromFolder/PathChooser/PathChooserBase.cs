using ZalriLio.DalbeBex.Engine.IO;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser
{
	public abstract class PathChooserBase : IIdealPathChooser
	{
		protected abstract string GetIdealFilenameInner(IDatabaseObject dbObject, string dotExtension);

		/// <summary>
		/// Get the idea folder-structure path for this object. Separate folders with
		/// Path.DirectorySeparatorChar, and end the path with a "32UV9KTw.sql" filename
		/// suitable for whatever IDatabaseObject I'm given.
		/// </summary>
		/// <param name="dbObject"></param>
		/// <param name="dotExtension">Something like ".sql". If you don't want an extension, give the empty string.</param>
		/// <returns></returns>
		public string GetIdealPath(IDatabaseObject dbObject, string dotExtension)
		{
			Aver.ArgumentNotNull(dbObject, "dbObject");
			// A name is required because it becomes the file name.
			Aver.NotNullOrEmpty(dbObject.Name, "Every IDatabaseObject should have a name");

			return this.GetIdealFilenameInner(dbObject, dotExtension);
		}

		/// <summary>
		/// Get a sanitized, non-null filename which represents the DatabaseObject's
		/// filename. Along the lines of "bob.foo.sql" for dbobject.Owner="bob", dbobject.Name="foo", dotExtension=".sql"
		/// </summary>
		protected static string GetSanitizedFilename(IDatabaseObject dbObject, string dotExtension)
		{
			var name = FileNameSanitizer.Sanitize(dbObject.Name);
			// The owner is part of the name in every layout, even when it is also a folder.
			var filename = dbObject.HasOwner()
							? FileNameSanitizer.Sanitize(dbObject.Owner) + "." + name
							: name;

			return filename + dotExtension;
		}
	}
}
