/*
 * Chooses a generator for a scripts folder. If a project loads from that exact folder, its
 * configured filing style drives a ConfigurableFileNameGenerator; otherwise the numbering
 * FileNameGenerator is used.
 */
using System.IO;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser
{
	public static class FileNameGeneratorFactory
	{
		internal static IFileNameGenerator CreateFromScriptsFolder(DirectoryInfo scriptsFolder)
		{
			DataToolsProject project;
			if (DataToolsProject.TryLoadFromFolder(new DirectoryInfo(scriptsFolder.FullName), out project))
				return new ConfigurableFileNameGenerator(project.DefaultFileStructure);

			return new FileNameGenerator();
		}

		public static IFileNameGenerator CreateFromDatabase(IDatabase targetScriptsFolderDatabase)
		{
			// Expects the database to be a script folder, because its folder path is used next.
			Aver.Equals(targetScriptsFolderDatabase.DatabaseSource, DatabaseSource.ScriptFolder,
				"Expect that BuildFromDifferences is only used for Script Folders");
			return CreateFromScriptsFolder(new DirectoryInfo(targetScriptsFolderDatabase.ScriptFolderPath));
		}
	}
}
