/*
 * Turns a filing style into a path chooser once, in the constructor. For each object it joins the
 * folder path with the chooser's relative path and returns the result as an absolute file. Unlike
 * the numbering generator, it never picks another name: a file that already exists raises an
 * error.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser
{
	// See DefaultFileStructure for further description of the filing styles.
	internal class ConfigurableFileNameGenerator : IFileNameGenerator
	{
		private readonly IIdealPathChooser m_IdealPathChooser;

		internal ConfigurableFileNameGenerator(DefaultFileStructure defaultFileStructure)
		{
			m_IdealPathChooser = GetIdealPathChooser(defaultFileStructure);
		}

		public FileInfo GetFileNameForObjectToScript(string folderPath, IDatabaseObject obj, string objectPrefix,
			IDictionary<string, ScriptSynchronizationAction> actionsCollection, string dotExtension)
		{
			var relativePath = m_IdealPathChooser.GetIdealPath(obj, dotExtension);
			// Path.GetFullPath normalizes any relative segments, so the existence check and the
			// error message both use the absolute path.
			var file = new FileInfo(Path.GetFullPath(Path.Combine(folderPath, relativePath)));

			if (file.Exists)
				throw new IOException(string.Format("Writing out object to file '{0}' failed, the file already exists.", file));

			return file;
		}

		private IIdealPathChooser GetIdealPathChooser(DefaultFileStructure fileStructure)
		{
			switch (fileStructure)
			{
				case DefaultFileStructure.Legacy:
					// Legacy has no path chooser in this class and is rejected here.
					throw new InvalidStateException("Use FileNameGenerator for the Legacy file structure");

				case DefaultFileStructure.None:
					return new ByNothingPathChooser();

				case DefaultFileStructure.BySchema:
					return new BySchemaPathChooser();

				case DefaultFileStructure.ByObjectType:
					return new ByObjectPathChooser();

				case DefaultFileStructure.BySchemaThenObjectType:
					return new BySchemaThenObjectPathChooser();

				default:
					throw new ArgumentOutOfRangeException("fileStructure");
			}
		}
	}
}
