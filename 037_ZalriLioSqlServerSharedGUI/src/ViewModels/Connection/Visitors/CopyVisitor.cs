/*
 * Copies the user's choices from one data source view model into a new one of the same kind. The
 * visitor holds the destination, and the source's Accept sends control to the matching Visit. Each
 * Visit casts the destination to that kind and sets its properties. Every Visit returns null,
 * because only the side effects matter.
 */
using System.Linq;
using JetBrains.Annotations;
using ZalriLio.SqlServer.SharedGUI.Services.DataSources;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Visitors
{
	/// <summary>
	///     Copies all the properties from the source data source view model to the destination.
	///     This is used when the model being displayed by the GUI changes at runtime, but we
	///     want to persist other non-model-data (for example connected server tree state).
	/// </summary>
	public class CopyVisitor : IDataSourceViewModelVisitor<object>
	{
		private readonly DataSourceViewModel m_ToDataSourceViewModel;

		public CopyVisitor(DataSourceViewModel toDataSourceViewModel)
		{
			m_ToDataSourceViewModel = toDataSourceViewModel;
		}

		[CanBeNull]
		public object Visit(LiveDataSourceViewModel fromLive)
		{
			// The cast throws InvalidCastException unless the source and destination are the same
			// kind of view model.
			var toLive = (LiveDataSourceViewModel) m_ToDataSourceViewModel;
			fromLive?.LiveViewModel.CopyTo(toLive.LiveViewModel);
			return null;
		}

		[CanBeNull]
		public object Visit(ScriptsFolderDataSourceViewModel fromFolder)
		{
			var toFolder = (ScriptsFolderDataSourceViewModel) m_ToDataSourceViewModel;
			toFolder.ScriptsFolder = fromFolder.ScriptsFolder;
			toFolder.SqlVersion = fromFolder.SqlVersion;
			toFolder.DefaultCollation = fromFolder.DefaultCollation;
			return null;
		}

		[CanBeNull]
		public object Visit(SourceControlDataSourceViewModel fromSoc)
		{
			var toSoc = (SourceControlDataSourceViewModel) m_ToDataSourceViewModel;
			// SetSelectedRepo picks the destination's own matching dropdown entry, and it inserts
			// this entry at the top only if nothing matches. The revision is copied afterwards
			// because changing the selected repo resets the revision to HEAD.
			toSoc.SetSelectedRepo(fromSoc.SelectedRepo);
			toSoc.CurrentRevision = fromSoc.CurrentRevision;
			return null;
		}

		[CanBeNull]
		public object Visit(BackupDataSourceViewModel fromBackup)
		{
			var toBackup = (BackupDataSourceViewModel) m_ToDataSourceViewModel;
			if (fromBackup != null)
			{
				toBackup.Files.Clear();
				foreach (var file in fromBackup.Files)
					toBackup.Files.Add((FileWithPassword) file.Clone());

				toBackup.BackupSets.Clear();
				// With no backup sets to copy, the destination shows its fallback summary instead
				// of one built from a set.
				if (!fromBackup.BackupSets.Any())
					toBackup.ShowFallbackSummary();

				foreach (var backupSet in fromBackup.BackupSets)
				{
					var destinationBackupSet = new BackupSetViewModel(new BackupSet(
						backupSet.BackupSet.EngineBackupSet, 
						backupSet.BackupSet.DatabaseName,
						backupSet.BackupSet.ServerName,
						backupSet.BackupSet.Date,
						backupSet.BackupSet.Type,
						backupSet.BackupSet.NeedsPassword,
						backupSet.BackupSet.IsIncomplete,
						backupSet.BackupSet.ErrorMessage));
					toBackup.BackupSets.Add(destinationBackupSet);

					// The selection is matched by reference during the rebuild, so the destination
					// selects its own rebuilt copy of the same set.
					if (backupSet == fromBackup.SelectedBackupSet)
						toBackup.SelectedBackupSet = destinationBackupSet;
				}
			}

			return null;
		}

		[CanBeNull]
		public object Visit(ScaDataSourceViewModel scaDataSourceViewModel)
		{
			var toProjectFile = (ScaDataSourceViewModel) m_ToDataSourceViewModel;
			toProjectFile.ProjectFilePath = scaDataSourceViewModel.ProjectFilePath;
			return null;
		}

		[CanBeNull]
		public object Visit(SnapshotDataSourceViewModel fromSnapshot)
		{
			var toSnapshot = (SnapshotDataSourceViewModel) m_ToDataSourceViewModel;
			// When the path differs, the setter reloads the snapshot on the destination, which
			// refreshes its summary lines and error message.
			toSnapshot.SnapshotPath = fromSnapshot.SnapshotPath;
			return null;
		}

		[CanBeNull]
		public object Visit(UnspecifiedDataSourceViewModel unspecifiedDataSourceViewModel)
		{
			return null;
		}
	}
}
