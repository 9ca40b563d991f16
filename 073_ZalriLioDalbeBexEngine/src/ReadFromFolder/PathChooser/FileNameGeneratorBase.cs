/*
 * Shared front end for generators that search for a name. It checks its arguments, builds the
 * owner-qualified object name, enforces limits on path length and cuts the name to fit. It then
 * builds a predicate over the pending actions and hands off to the subclass's search.
 */
using System.IO;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.IO;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser
{
	public abstract class FileNameGeneratorBase : IFileNameGenerator
	{
		protected abstract FileInfo GetFileNameForObjectToScript(string folderPath, string objectPrefix, string objectName,
		                                                         System.Predicate<string> inUseByDifferentObject, string dotExtension);

		public FileInfo GetFileNameForObjectToScript(string folderPath, IDatabaseObject obj, string objectPrefix,
			IDictionary<string, ScriptSynchronizationAction> actionsCollection, string dotExtension)
		{
			if (actionsCollection == null)
			{
				throw new System.ArgumentNullException("actionsCollection");
			}
			string objectName = GetObjectName(obj);

			if (folderPath.Length > 230)
				throw new DalbeBexException("Scripting folder path is too long.");

			var rootFolder = new DirectoryInfo(Path.Combine(folderPath, objectPrefix));
			if (rootFolder.FullName.Length >= 240)
				throw new DalbeBexException("Scripting folder path is too long.");
			// The folder plus the name is capped at 240 characters; a 230-character folder leaves
			// 10 characters of the name. The check above keeps the folder under 240, so at least
			// one character of the name remains.
			if ((rootFolder.FullName.Length + objectName.Length) > 240)
				objectName = objectName.Substring(0, 240 - rootFolder.FullName.Length);

			return GetFileNameForObjectToScript(folderPath, objectPrefix, objectName, InUseByDifferentObjectPredicate(actionsCollection, obj), dotExtension);
		}

		private static System.Predicate<string> InUseByDifferentObjectPredicate(IDictionary<string, ScriptSynchronizationAction> actionsCollection,
		                                                                        IDatabaseObject dbObject)
		{
			return
				name => actionsCollection.TryGetValue(name, out var a) && (a is ScriptSynchronizationActionCreateObject && !dbObject.Equals(((ScriptSynchronizationActionCreateObject)a).DatabaseObject));
		}

		protected static string GetObjectName(IDatabaseObject obj)
		{
			if (!obj.HasOwner())
				return obj.Name;
			// Gives "owner.name", for example "bob.foo", or just the name when there is no owner.
			return obj.Owner + "." + obj.Name;
		}

		protected static string RemoveNastyBitsOfFileName(string name)
		{
			string fileName = FileNameSanitizer.Sanitize(name);
			if (fileName.StartsWith(".") || fileName.StartsWith(" "))
			{
				//is a hidden file, get rid of this
				fileName = "_" + fileName.Substring(1);
			}
			if (fileName.EndsWith(".") || fileName.EndsWith(" "))
			{
				//trailing dots and spaces are dropped by the file system, get rid of this
				fileName = fileName.Substring(0, fileName.Length - 1) + "_";
			}

			return fileName;
		}
	}
}
