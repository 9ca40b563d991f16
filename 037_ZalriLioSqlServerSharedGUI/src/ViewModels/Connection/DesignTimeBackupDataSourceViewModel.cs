/*
 * Design-time sample of a backup data source. The constructor passes null for all seven base
 * dependencies. It then fills BackupSets with eight canned entries covering full, differential,
 * partial, incomplete, password and not-a-backup cases. Each entry is built by CreateBackupSet
 * around a stub backup set.
 */
using System;
using System.Collections.Generic;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.Legacy.Serialization;
using ZalriLio.SqlServer.SharedGUI.Services.DataSources;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
	internal class DesignTimeBackupDataSourceViewModel : BackupDataSourceViewModel
	{
		public DesignTimeBackupDataSourceViewModel() : base(null, null, null, null, null, null, null)
		{
			BackupSets.AddRange(new[] {
				CreateBackupSet(),
				CreateBackupSet("database_2", "a_server_with_a_longer_name", new DateTime(2016, 1, 6, 10, 30, 56)),
				CreateBackupSet("not_a_backup", serverName: "", date: new DateTime(), type: BackupSetType.NotABackup),
				CreateBackupSet("another_database_diff", type: BackupSetType.DiffBackup),
				CreateBackupSet("incomplete_diff", type: BackupSetType.DiffBackup, isIncomplete: true),
				CreateBackupSet("partial", type: BackupSetType.PartialBackup, isIncomplete: true),
				CreateBackupSet("needs_password", needsPassword: true),
				CreateBackupSet("has_password")
			});
		}

		/// <summary>
		/// Omitted arguments fall back to a_database, a_server, a fixed timestamp and FullBackup.
		/// The date default applies only when date is null, so not_a_backup, which passes new
		/// DateTime(), gets DateTime.MinValue rather than the fixed timestamp. Its explicit empty
		/// serverName likewise overrides a_server.
		/// </summary>
		private static BackupSetViewModel CreateBackupSet(string databaseName = "a_database", string serverName = "a_server", DateTime? date = null, BackupSetType? type = null, bool needsPassword = false, bool isIncomplete = false)
		{
			return new BackupSetViewModel(
				new BackupSet(new NullBackupSet(), databaseName, serverName, date ?? new DateTime(2016, 1, 6, 10, 30, 56), type: type ?? BackupSetType.FullBackup, needsPassword: needsPassword, isIncomplete: isIncomplete)
			);
		}

		/// <summary>
		/// Stub whose Serialize and Deserialize throw NotImplementedException. Every property is
		/// get-only with no initializer, so each returns its type's default value.
		/// </summary>
		private class NullBackupSet : IBackupSet
		{
			public bool Deserialize(int versionId, ISerializeFormatter formatter) => throw new NotImplementedException();
			public void Serialize(ISerializeFormatter formatter) => throw new NotImplementedException();
			public int Version { get; }
			public bool Encrypted { get; }
			public string DatabaseName { get; }
			public string ServerName { get; }
			public DateTime StartDate { get; }
			public DateTime EndDate { get; }
			public string Name { get; }
			public string FirstLsn { get; }
			public string LastLsn { get; }
			public BackupType BackupType { get; }
			public bool CanHandle { get; }
			public ulong Size { get; }
			public bool IsIncomplete { get; }
		}
	}
}
