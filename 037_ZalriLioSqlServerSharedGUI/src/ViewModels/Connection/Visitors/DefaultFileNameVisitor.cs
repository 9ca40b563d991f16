/*
 * Suggests a default file name from whichever data source is chosen. Each Visit takes the most
 * name-like value for its kind and passes it through the sanitizer. Kinds with nothing suitable
 * return an empty string.
 */
using System.IO;
using ZalriLio.Compare.CommonUI.Shared.Utils;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Visitors
{
	public class DefaultFileNameVisitor : IDataSourceViewModelVisitor<string>
	{
		private readonly IFileNameSanitizer m_FileNameSanitizer;

		public DefaultFileNameVisitor(IFileNameSanitizer fileNameSanitizer)
		{
			m_FileNameSanitizer = fileNameSanitizer;
		}

		public string Visit(LiveDataSourceViewModel liveDataSourceViewModel)
		{
			return m_FileNameSanitizer.SanitizeForFileName(liveDataSourceViewModel.Database);
		}

		public string Visit(ScriptsFolderDataSourceViewModel scriptsFolderDataSourceViewModel)
		{
			// Takes the last path segment, so C:\db\Widgets gives Widgets.
			var scriptsFolderFilenamePart = Path.GetFileName(scriptsFolderDataSourceViewModel.ScriptsFolder);
			return m_FileNameSanitizer.SanitizeForFileName(scriptsFolderFilenamePart);
		}

		public string Visit(SourceControlDataSourceViewModel sourceControlDataSourceViewModel)
		{
			// Only linked databases carry a database name. A plain repo, a header or no selection
			// gives an empty string.
			var repo = sourceControlDataSourceViewModel.SelectedRepo as LinkedDatabaseEntry;
			if (repo == null)
				return string.Empty;

			return m_FileNameSanitizer.SanitizeForFileName(repo.Linked.DatabaseName);
		}

		public string Visit(BackupDataSourceViewModel backupDataSourceViewModel)
		{
			return m_FileNameSanitizer.SanitizeForFileName(backupDataSourceViewModel.SelectedBackupSet.DatabaseName);
		}

		public string Visit(SnapshotDataSourceViewModel snapshotDataSourceViewModel)
		{
			// The extension is dropped, so C:\snaps\Prod.snp gives Prod.
			var snapshotFileNamePart = Path.GetFileNameWithoutExtension(snapshotDataSourceViewModel.SnapshotPath);
			return m_FileNameSanitizer.SanitizeForFileName(snapshotFileNamePart);
		}

		public string Visit(ScaDataSourceViewModel scaDataSourceViewModel)
		{
			// Works like the snapshot case: it uses the project file's name without its extension.
			var scaFileNamePart = Path.GetFileNameWithoutExtension(scaDataSourceViewModel.ProjectFilePath);
			return m_FileNameSanitizer.SanitizeForFileName(scaFileNamePart);
		}

		public string Visit(UnspecifiedDataSourceViewModel unspecifiedDataSourceViewModel)
		{
			return string.Empty;
		}
	}
}
