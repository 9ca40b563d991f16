/*
 * Records which database version a scripts folder was written for and which subfolder holds each
 * schema, and reads and writes that record as XML through the legacy serializer. Only the version
 * is written. The schema-to-folder map is rebuilt on each load by scanning subdirectories for
 * schema information files. LoadFromFile runs Deserialize and then that scan, so both fill the
 * same map.
 */
using System.Collections.Generic;

using IOPath = System.IO.Path;
using IOFile = System.IO.File;
using IODirectory = System.IO.Directory;
using System.IO;
using ZalriLio.Legacy.Serialization;
using ZalriLio.Oracle.Common;
using ZalriLio.Shared.Utils.ExtensionMethods;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	public class DatabaseInformationFile : IZalriLioSerializable
	{
		/// <summary>
		/// Keyed by schema name, with folder paths relative to the scripts folder; adding the same
		/// schema again replaces its folder.
		/// </summary>
		private readonly Dictionary<string, string> m_SchemaFolders = new Dictionary<string, string>();
		public DatabaseVersion DatabaseVersion { get; private set; }

		public IEnumerable<string> Schemas
		{
			get { return m_SchemaFolders.Keys; }
		}

		public int Version
		{
			get { return 3; }
		}

		public bool RequiresUpgrade { get; private set; }

		private const string c_SerializedTypeName = "ScriptsFolderInformation";

		public DatabaseInformationFile(DatabaseVersion databaseVersion)
		{
			DatabaseVersion = databaseVersion;
		}

		public DatabaseInformationFile()
		{
		}

		public bool TryGetSchemaFolder(string schema, out string folder)
		{
			if (m_SchemaFolders.ContainsKey(schema))
			{
				folder = m_SchemaFolders[schema];
				return true;
			}
			folder = null;
			return false;
		}

		public void AddSchemaFolder(string schema, string folder)
		{
			m_SchemaFolders[schema] = folder;
		}

		private void LoadSchemasFromSubDirectories(string scriptsFolderPath)
		{
			// Skipping this length plus one separator leaves only the subfolder name: "C:\scripts"
			// has length 10, so "C:\scripts\HR" becomes "HR".
			var lenthToRemove = scriptsFolderPath.TrimTrailingSlashes().Length;
			foreach (var fullDir in IODirectory.EnumerateDirectories(scriptsFolderPath))
			{
				var schemaFileName = IOPath.Combine(fullDir, "SchemaInformation.xml");
				// Subdirectories without the schema file are ignored, and the key is the schema
				// name read from the file, not the folder name.
				if (IOFile.Exists(schemaFileName))
				{
					var schema = SchemaInformationFile.LoadFromFile(schemaFileName);
					m_SchemaFolders[schema.SchemaName] = fullDir.Substring(lenthToRemove + 1);
				}
			}
		}

		public bool Deserialize(int versionId, ISerializeFormatter formatter)
		{
			AddTypes(formatter);

			// Formats up to 2 hold the version only in the old field; for format 3, an unreadable
			// value in the new field falls back to ElevenG2.
			if (versionId <= 2)
				DatabaseVersion = (DatabaseVersion)formatter.ReadEnum<DatabaseVersion>("DatabaseVersion");
			else
			{
				// checks if the loaded dataabse version is known
				try { DatabaseVersion = (DatabaseVersion)formatter.ReadEnum<DatabaseVersion>("DatabaseVersionNew"); }
				catch { DatabaseVersion = DatabaseVersion.ElevenG2; }
			}
			// Version 1 files list bare schema names, so each gets an empty folder and the file is
			// flagged for upgrade; the later subfolder scan can overwrite those entries.
			if (versionId == 1)
			{
				RequiresUpgrade = true;
				DeserializeVersionOneSchemas(formatter);
			}

			return true;
		}

		private void DeserializeVersionOneSchemas(ISerializeFormatter formatter)
		{
			var schemaStrings = formatter.ReadList<string>("Schemas");
			foreach (var schemaString in schemaStrings)
			{
				AddSchemaFolder(schemaString, string.Empty);
			}
		}

		public void Serialize(ISerializeFormatter formatter)
		{
			AddTypes(formatter);

			// The old field stores ElevenG in place of ElevenG2, while the new field keeps the
			// exact value that format 3 reads back.
			formatter.Write("DatabaseVersion", DatabaseVersion == DatabaseVersion.ElevenG2 ? DatabaseVersion.ElevenG : DatabaseVersion);
			formatter.Write("DatabaseVersionNew", DatabaseVersion);
		}

		private static void AddTypes(ISerializeFormatter formatter)
		{
			formatter.AddType("ListString", typeof(List<string>));
		}

		public void SaveToFile(string file)
		{
			var formatter = new XMLSerializeFormatter();
			formatter.AddType(c_SerializedTypeName, typeof(DatabaseInformationFile));
			formatter.SerializeRootObject(file, c_SerializedTypeName, this, Version);
		}

		public static DatabaseInformationFile LoadFromFile(string file)
		{
			var formatter = new XMLSerializeFormatter();
			formatter.AddType(c_SerializedTypeName, typeof(DatabaseInformationFile));
			var returnValue = (DatabaseInformationFile)formatter.DeserializeRootObject(file, c_SerializedTypeName, c_SerializedTypeName);

			returnValue.LoadSchemasFromSubDirectories(Path.GetDirectoryName(file));

			return returnValue;
		}

		public static DatabaseInformationFile LoadFromDirectory(string scriptsFolder)
		{
			return LoadFromFile(IOPath.Combine(scriptsFolder, "DatabaseInformation.xml"));
		}

		public static bool HasXmlFileInDirectory(string scriptsFolderPath)
		{
			var xmlFilename = IOPath.Combine(scriptsFolderPath, "DatabaseInformation.xml");
			// An empty file counts as missing.
			return IOFile.Exists(xmlFilename) && new FileInfo(xmlFilename).Length > 0;
		}
	}
}
