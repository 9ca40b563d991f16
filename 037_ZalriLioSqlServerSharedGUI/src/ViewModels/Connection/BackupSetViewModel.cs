/*
 * Wraps a BackupSet for display, computing its icon, type label, tooltip, date text, combined
 * server and database name, and validity on every read. Nothing is cached or settable, so a view
 * sees whatever the underlying BackupSet holds. The icon follows a fixed order. A password need
 * shows Lock first, then an incomplete set shows Warning, then any other IsValid failure shows
 * Invalid, and OK otherwise. Type and tooltip are blanked or replaced when a password is needed,
 * since the reader could not inspect an encrypted set. The static helpers take the view model as a
 * parameter and are what the instance properties call.
 */
using System.ComponentModel;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.SharedGUI.Services.DataSources;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
	public class BackupSetViewModel : INotifyPropertyChanged
	{
		public BackupSet BackupSet { get; }

		public BackupSetIcon Icon => GetIcon(this);
		public string DatabaseName => BackupSet.DatabaseName;
		public string ServerName => BackupSet.ServerName;

		/// <summary>
		/// A default DateTime shows as an empty string instead of a meaningless date.
		/// </summary>
		public string Date => BackupSet.Date == default
			? ""
			: BackupSet.Date.ToString("d MMM yyyy HH:mm:ss");

		public string Type => GetTypeDescription(this);

		public string Tooltip => GetTooltip(this);

		public string ServerAndDatabaseName
		{
			get
			{
				if (!string.IsNullOrEmpty(ServerName))
				{
					// For example, server "SRV" and database "Sales" give "SRV\Sales"; an empty
					// server gives just "Sales".
					return $"{ServerName}\\{DatabaseName}";
				}

				return DatabaseName;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public BackupSetViewModel(BackupSet backupSet)
		{
			BackupSet = backupSet;
		}

		public static BackupSetIcon GetIcon(BackupSetViewModel backupSetViewModel)
		{
			var backupSet = backupSetViewModel.BackupSet;

			// Checked first, so an encrypted set that is also incomplete still shows Lock.
			if (backupSet.NeedsPassword)
				return BackupSetIcon.Lock;

			if (backupSet.IsIncomplete)
				return BackupSetIcon.Warning;

			// By this point the password and incompleteness checks have passed, so only the type
			// checks in IsValid can fail here.
			if (!backupSetViewModel.IsValid())
				return BackupSetIcon.Invalid;

			return BackupSetIcon.OK;
		}

		public static string GetTypeDescription(BackupSetViewModel backupSetViewModel)
		{
			// if the backupset needs a password, we don't know what type of backup it is, so don't take a guess
			if (backupSetViewModel.BackupSet.NeedsPassword)
				return "";

			switch (backupSetViewModel.BackupSet.Type)
			{
				case BackupSetType.FullBackup:
					return "Full";
				case BackupSetType.DiffBackup:
					return "Diff";
				case BackupSetType.NotABackup:
				case BackupSetType.WrongTypeOfBackup:
				case BackupSetType.Error:
				default:
					return "";
			}
		}

		public static string GetTooltip(BackupSetViewModel backupSetViewModel)
		{
			if (backupSetViewModel.BackupSet.NeedsPassword)
				return "This backup set contains encrypted files. Click to enter password.";
			switch (backupSetViewModel.BackupSet.Type)
			{
				case BackupSetType.FullBackup:
					return "Valid backup set";
				// The guarded case must stay above the plain DiffBackup case or it would never be
				// reached.
				case BackupSetType.DiffBackup when backupSetViewModel.BackupSet.IsIncomplete:
					return "Backup set may be incomplete. To compare a differential backup you must add the corresponding full backup.";
				case BackupSetType.DiffBackup:
					return "Valid differential backup set";
				case BackupSetType.NotABackup:
					return "This is not a valid backup file.";
				case BackupSetType.PartialBackup:
					return "Incomplete backup set";
				case BackupSetType.WrongTypeOfBackup:
					return "This type of backup cannot be used as a data source.";
				case BackupSetType.Error:
					// Error sets show the message the reader recorded.
					return backupSetViewModel.BackupSet.ErrorMessage;
				default:
					return "Unknown backup set type";
			}
		}

		public bool IsValid()
		{
			// Excludes incomplete, encrypted, not-a-backup, wrong-type and error sets; any other
			// type, FullBackup or DiffBackup included, passes.
			return !BackupSet.IsIncomplete
			       && !BackupSet.NeedsPassword
			       && BackupSet.Type != BackupSetType.NotABackup
			       && BackupSet.Type != BackupSetType.WrongTypeOfBackup
			       && BackupSet.Type != BackupSetType.Error;
		}

		private void OnPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
