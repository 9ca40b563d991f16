/*
 * Picks a file for an object by trying the plain name first, then the name with 1, 2, 3 and so on
 * added before the extension. It takes the first candidate that is missing or empty on disk and is
 * not claimed by a different object.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser
{
	internal class FileNameGenerator : FileNameGeneratorBase
	{
		private IEnumerable<string> GetPotentialNames(string name, string extension)
		{
			yield return name + extension;
			for (uint i = 1; i < uint.MaxValue; i++)
			{
				// For "dbo.foo" and ".sql" this yields "dbo.foo1.sql", then "dbo.foo2.sql". Names
				// are produced lazily, so the search stops at the first one that fits.
				yield return name + i + extension;
			}
		}

		protected override FileInfo GetFileNameForObjectToScript(string folderPath, string objectPrefix, string objectName, System.Predicate<string> inUseByDifferentObject, string dotExtension)
		{
			string folder = Path.Combine(folderPath, objectPrefix);

			var potentialNames = GetPotentialNames(objectName, dotExtension);

			foreach (var potentialFileName in potentialNames)
			{
				var fileName = RemoveNastyBitsOfFileName(potentialFileName);

				var fullPath = Path.Combine(folder, fileName);
				var fileInfo = new FileInfo(fullPath);

				// If the file doesn't exist, or it exists
				// but is empty, then we can use this filename.
				if (!fileInfo.Exists || fileInfo.Length == 0)
				{
					if (!inUseByDifferentObject(fileInfo.FullName))
						return fileInfo;
				}

				// Generate another name and check that one
			}
			throw new IOException(string.Format("Writing out object to file '{0}' failed, the file already exists.", potentialNames.First()));
		}
	}
}
