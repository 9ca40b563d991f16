/*
 * Chooses which .sql files under a script folder get parsed, leaving out data files and custom
 * scripts. GetFilesToProcess builds the paths of the data files written, then passes either a
 * supplied file list or a recursive folder scan through IgnoreFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	internal sealed class ScriptFiles
	{
		private readonly ScriptDatabaseInformation m_ScriptDatabaseInformation;

		private readonly string m_ScriptFolder;

		public ScriptFiles(ScriptDatabaseInformation scriptDatabaseInformation, string scriptFolder)
		{
			m_ScriptDatabaseInformation = scriptDatabaseInformation;
			m_ScriptFolder = scriptFolder;
		}

		private bool IsDataFile(IEnumerable<string> dataFileNames, string fullFileName)
		{
			if (!dataFileNames.Any())
			{
				return IsInDataFolder(fullFileName);
			}
			// With a list, a file counts as data if its path contains any listed path as a
			// substring; with an empty list, anything under the table-data folder counts.
			return dataFileNames.Any(fullFileName.Contains);
		}

		private bool IsCustomScript(string file)
		{
			// The trailing backslash makes the prefix match a whole folder name: "Data" matches
			// C:\s\Data\a.sql but not C:\s\DataOld\a.sql.
			string value = Path.GetFullPath(Path.Combine(m_ScriptFolder, m_ScriptDatabaseInformation.CustomScriptFolder)) + "\\";
			return file.StartsWith(value, StringComparison.OrdinalIgnoreCase);
		}

		private bool IsInDataFolder(string file)
		{
			string value = Path.GetFullPath(Path.Combine(m_ScriptFolder, m_ScriptDatabaseInformation.DBWriteToFileOptions.ObjectPrefixes[(int)ObjectType.TableData])) + "\\";
			return file.StartsWith(value, StringComparison.OrdinalIgnoreCase);
		}

		public bool IgnoreFile(string file, IEnumerable<string> dataFileNames)
		{
			if (!IsDataFile(dataFileNames, file))
			{
				return IsCustomScript(file);
			}
			return true;
		}

		public static FileInfo[] GetScriptFolderFilesForCompare(Predicate<string> ignoreFilePredicate, string directory)
		{
			// A three-letter extension pattern can also return names such as a.sqlx, so the
			// extension is checked again exactly, ignoring case.
			IEnumerable<string> fileNames = from s in Directory.GetFiles(directory, "*.sql", SearchOption.AllDirectories)
				where ".sql".Equals(Path.GetExtension(s), StringComparison.OrdinalIgnoreCase)
				select s;
			return GetScriptFolderFilesForCompare(ignoreFilePredicate, fileNames);
		}

		public static FileInfo[] GetScriptFolderFilesForCompare(Predicate<string> ignoreFilePredicate, IEnumerable<string> fileNames)
		{
			return GetScriptFolderFilesForCompare(ignoreFilePredicate, from f in fileNames
				select new FileInfo(f));
		}

		private static FileInfo[] GetScriptFolderFilesForCompare(Predicate<string> ignoreFilePredicate, IEnumerable<FileInfo> files)
		{
			return (from file in files
				where !ignoreFilePredicate(file.FullName)
				select file).ToArray();
		}

		public FileInfo[] GetFilesToProcess(IEnumerable<string> filesToUse)
		{
			string path = Path.Combine(m_ScriptFolder, m_ScriptDatabaseInformation.DBWriteToFileOptions.ObjectPrefixes[(int)ObjectType.TableData]);
			// Each written data file name is joined to the table-data folder path for the
			// substring test in IsDataFile.
			IList<string> dataFileNames = (from file in m_ScriptDatabaseInformation.DataFilesWritten
				select Path.Combine(path, file)).ToList();
			// A supplied list replaces the folder scan but goes through the same filter.
			if (filesToUse != null)
			{
				return GetScriptFolderFilesForCompare((string file) => IgnoreFile(file, dataFileNames), filesToUse);
			}
			return GetScriptFolderFilesForCompare((string file) => IgnoreFile(file, dataFileNames), m_ScriptFolder);
		}
	}
}
