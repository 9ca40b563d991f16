/*
 * Writes one scriptable database object to a file, creating its directory first. Binary objects
 * try to write themselves; otherwise the object is scripted as SQL text using the database's text
 * encoder.
 */
using System.IO;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	internal static class ObjectFileWriter
	{
		internal static void WriteToFile(ScriptDatabaseInformation dbInfo, string fileName, ScriptableDatabaseObject o, Options options)
		{
			StreamWriter sw = null;
			try
			{
				FileInfo fileInfo = new FileInfo(fileName);
				DirectoryInfo directory = fileInfo.Directory;
				if (!directory.Exists)
				{
					directory.Create();
				}
				IBinaryObject binaryObject = o as IBinaryObject;
				if (binaryObject == null || !binaryObject.TryScriptObjectAsBinary(fileInfo, options))
				{
					sw = new StreamWriter(fileName, false, dbInfo.TextEncoder);
					WriteToStream(sw, o, options);
				}
			}
			catch (IOException ex)
			{
				string message = string.Format("Failed to write {0} to folder", o.FullyQualifiedName);
				// IO failures are rethrown as DalbeBexException naming the object, with the
				// original exception kept as the inner one.
				throw new DalbeBexException(message, ex);
			}
			finally
			{
				if (sw != null)
				{
					sw.Close();
				}
			}
		}

		private static void WriteToStream(StreamWriter sw, ScriptableDatabaseObject o, Options options)
		{
			ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning.IFeatureChecker supportedFeatures = o.Database.GetSupportedFeatures();
			if (o.ObjectType == ObjectType.FullTextCatalog)
			{
				((FullTextCatalog)o).ScriptObject(new SqlSetOptions(), options, supportedFeatures).WriteToStream(sw);
			}
			else
			{
				// Every object type except full-text catalogs is scripted with the if-exists
				// option set.
				o.ScriptObject(new SqlSetOptions(addIfExistsStatement: true), options, supportedFeatures).WriteToStream(sw);
			}
		}
	}
}
