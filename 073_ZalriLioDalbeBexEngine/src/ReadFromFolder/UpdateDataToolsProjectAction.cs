/*
 * Turns a batch of script and binary write or rewrite actions into edits of the SQL project in the
 * script folder. The constructor loads the project once, only to learn which script and CLR
 * assembly files it already lists. It then splits the actions: assembly writes and binary rewrites
 * feed the assembly lists, and the other writes and script rewrites feed the script lists. Check
 * loads the project and disposes it. Execute loads a fresh copy, applies script drops, script
 * adds, assembly drops and assembly adds in that order, then saves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject;
using ZalriLio.DalbeBex.Engine.Utilities;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public sealed class  UpdateDataToolsProjectAction : IUpdateProject
	{
		readonly string m_ScriptFolder;
		/// <summary>
		/// Shared by both script loops in Execute: a rewritten file is removed only when smaller
		/// than this, and a created file is added only when at least this size.
		/// </summary>
		const int c_MinFileSize = 5;
		/// <summary>
		/// Each call yields a separate project that the caller must dispose.
		/// </summary>
		readonly Func<DirectoryInfo, IDataToolsProject> m_TryLoadFromFolder;
		List<KeyValuePair<DatabaseProjectFile, ScriptableDatabaseObject>> m_Creates;
		List<DatabaseProjectFile> m_Drops;
		IList<DatabaseProjectFile> m_AssemblyDrops;
		IDictionary<DatabaseProjectFile, IBinaryObject> m_AssemblyCreates;

		public UpdateDataToolsProjectAction(
			IEnumerable<ScriptSynchronizationActionWrite> potentialCreateActions,
			IEnumerable<SynchronizationActionRewriteBase> potentialRemoveFileActions,
			string scriptFolder,
			// for testing
			Func<DirectoryInfo, IDataToolsProject> tryLoadFromFolderOverrideForTests = null)
		{
			m_ScriptFolder = scriptFolder;
			m_TryLoadFromFolder = tryLoadFromFolderOverrideForTests ?? LoadFromFolder;

			// Materialised because each sequence is enumerated once by each Prepare call.
			potentialCreateActions = potentialCreateActions.ToList();
			potentialRemoveFileActions = potentialRemoveFileActions.ToList();

			HashSet<IDatabaseProjectFile> projectFiles;
			HashSet<IDatabaseProjectFile> clrProjectFiles;
			// The project is disposed right after its file sets are copied, so this snapshot, not
			// the project Execute later loads, decides what counts as already listed.
			using (var project = m_TryLoadFromFolder(new DirectoryInfo(scriptFolder)))
			{
				projectFiles = new HashSet<IDatabaseProjectFile>(project.ProjectFiles);
				clrProjectFiles = new HashSet<IDatabaseProjectFile>(project.ClrFiles);
			}

			PrepareAssemblyActions(
				potentialCreateActions.Where(o => o.DatabaseObjectType == ObjectType.Assembly),
				potentialRemoveFileActions,
				scriptFolder,
				clrProjectFiles);

			PrepareScriptActions(
				potentialCreateActions.Where(o => o.DatabaseObjectType != ObjectType.Assembly),
				potentialRemoveFileActions,
				scriptFolder,
				projectFiles);
		}

		void PrepareScriptActions(
			IEnumerable<ScriptSynchronizationActionWrite> potentialCreateActions,
			IEnumerable<SynchronizationActionRewriteBase> potentialRemoveFileActions,
			string scriptFolder,
			HashSet<IDatabaseProjectFile> knownProjectFiles)
		{
			// ToDictionary throws if two write actions resolve to equal project files.
			var scriptCreateActions = potentialCreateActions
				.ToDictionary(a => GetDatabaseProjectFile(scriptFolder, a.FileName), a => a.DatabaseObject);
			var scriptRemoveActions = potentialRemoveFileActions
				.OfType<ScriptSynchronizationActionRewrite>()
				.Select(a => GetDatabaseProjectFile(scriptFolder, a.FileName))
				.ToList();

			m_Creates = scriptCreateActions
				.Where(f => !knownProjectFiles.Contains(f.Key))
				.ToList();

			// A rewritten script is queued only if the project lists it; Execute's size check
			// decides whether it is really removed.
			m_Drops = scriptRemoveActions
				.Where(knownProjectFiles.Contains)
				.ToList();
		}

		void PrepareAssemblyActions(
			IEnumerable<ScriptSynchronizationActionWrite> potentialCreateActions,
			IEnumerable<SynchronizationActionRewriteBase> potentialRemoveFileActions,
			string scriptFolder,
			HashSet<IDatabaseProjectFile> assemblies)
		{
			// Lazy; it runs at the ToDictionary below and keeps only assemblies the project
			// doesn't list yet.
			var assemblyCreateActions = potentialCreateActions
				.Select(a => new { a, file = GetDatabaseProjectFile(scriptFolder, a.FileName) })
				.Where(a => !assemblies.Contains(a.file))
				.Select(a => new { File = a.file, Remove = false, Metadata = (IBinaryObject)a.a.DatabaseObject });

			var assemblyCreateAndDropActions = potentialRemoveFileActions
				.OfType<SynchronizationActionBinaryRewrite>()
				.Select(a => new { a, dropOrEdit = new { File = GetDatabaseProjectFile(scriptFolder, a.FileName), a.Remove, Metadata = a.Binary } })
				.Where(a => assemblies.Contains(a.dropOrEdit.File))
				.Select(a => a.dropOrEdit)
				.ToList();

			// Every matching rewrite is dropped, whatever its Remove flag, so an edit becomes a
			// drop followed by a re-add.
			m_AssemblyDrops = assemblyCreateAndDropActions
				.Select(a => a.File)
				.ToList();

			// A listed assembly rewritten with Remove false lands both in m_AssemblyDrops and
			// here, so Execute removes it and then re-adds it; a duplicate file throws.
			m_AssemblyCreates = assemblyCreateActions
				.Concat(assemblyCreateAndDropActions.Where(a => !a.Remove))
				.ToDictionary(a => a.File, a => a.Metadata);
		}

		static DatabaseProjectFile GetDatabaseProjectFile(
			string scriptFolder,
			string filename)
		{
			return new DatabaseProjectFile(scriptFolder, new FileInfo(filename));
		}

		static DataToolsProject LoadFromFolder(DirectoryInfo directoryInfo)
		{
			DataToolsProject project;
			Aver.True(DataToolsProject.TryLoadFromFolder(directoryInfo, out project), "A ScriptSynchronizationActionUpdateDataToolsProject requires a valid SQLProj to update");
			return project;
		}

		public void Check()
		{
			var project = m_TryLoadFromFolder(new DirectoryInfo(m_ScriptFolder));
			project.Dispose();
		}

		public void Execute()
		{
			IDataToolsProject project = null;
			try
			{
				project = m_TryLoadFromFolder(new DirectoryInfo(m_ScriptFolder));

				// A rewritten script with FileSize 3 is removed; one with FileSize 5 stays listed.
				foreach (var fileToDrop in m_Drops.Where(fileToDrop => fileToDrop.FileSize < c_MinFileSize))
				{
					project.RemoveFile(fileToDrop);
				}

				// A new file with FileSize 4 is skipped; one with FileSize 5 is added.
				foreach (var fileToCreate in m_Creates.Where(fileToCreate => fileToCreate.Key.FileSize >= c_MinFileSize))
				{
					project.AddFile(fileToCreate.Key);
				}

				// Drops run before adds, which the remove-then-re-add handling of edited
				// assemblies relies on.
				foreach (var assemblyToDrop in m_AssemblyDrops)
				{
					project.RemoveAssembly(assemblyToDrop);
				}

				foreach (var asemblyToCreate in m_AssemblyCreates)
				{
					IAssemblyMetadata assemblyMetadata;
					// When no metadata is found the assembly is not added, so an edited one stays
					// removed.
					if (asemblyToCreate.Value.TryGetMetadata(out assemblyMetadata))
					{
						project.AddAssembly(asemblyToCreate.Key, assemblyMetadata);
					}
				}

				project.Save();
			}
			finally
			{
				// Runs even when loading or an edit throws; project is still null if the loader
				// itself threw.
				DisposableUtils.DisposeIfNotNull(project);
			}
		}
	}
}
