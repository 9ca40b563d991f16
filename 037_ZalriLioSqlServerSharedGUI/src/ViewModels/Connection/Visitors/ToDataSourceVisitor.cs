/*
 * Turns each kind of data source view model into the engine's matching data source object, with
 * one Visit overload for each view model type. A missing scripts folder, a missing backup set and
 * the unspecified view model each give an EmptyEngineDataSource. Credentials are copied only when
 * the chosen authentication type needs them. GetEngineAuthenticationType maps UI authentication
 * types to engine ones and rejects any other value.
 */
using System;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Migrations;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.UIProject.UIProject;
using ZalriLio.SqlServer.ConnectionControl.Utils;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlSourceControl.Client;
using ZalriLio.SqlServer.SharedGUI.Services.SourceControl;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;
using AuthenticationType = ZalriLio.DalbeBex.Engine.AuthenticationType;
using Migrations = ZalriLio.DalbeBex.Engine.Migrations;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Visitors
{
	class ToDataSourceVisitor : IDataSourceViewModelVisitor<IDataSource>
	{
		/// <summary>
		/// One project reader is made per visitor and shared by every SCA data source it builds.
		/// </summary>
		private readonly IScaProjectReader m_ScaProjectReader;

		public ToDataSourceVisitor()
		{
			m_ScaProjectReader = new ScaProjectReader();
		}

		public IDataSource Visit(LiveDataSourceViewModel liveDataSourceViewModel)
		{
			var source = new LiveDatabaseSource
			{
				ServerName = liveDataSourceViewModel.Server,
				DatabaseName = liveDataSourceViewModel.Database,
				AuthenticationType = GetEngineAuthenticationType(liveDataSourceViewModel.AuthenticationType)
			};
			// A user name and password are copied only when the authentication type requires them.
			// SavePassword is set only together with the password.
			if (liveDataSourceViewModel.AuthenticationType.UsernameRequired)
				source.UserName = liveDataSourceViewModel.UserName;

			if (liveDataSourceViewModel.AuthenticationType.PasswordRequired)
			{
				source.Password = liveDataSourceViewModel.Password;
				source.SavePassword = liveDataSourceViewModel.SavePassword;
			}

			return source;
		}

		public IDataSource Visit(ScriptsFolderDataSourceViewModel scriptsFolderDataSourceViewModel)
		{
			if (scriptsFolderDataSourceViewModel.ScriptsFolder == null)
				return new EmptyEngineDataSource();

			var source = new FolderDataSource(scriptsFolderDataSourceViewModel.ScriptsFolder);
			source.DatabaseInformation.DefaultCollation = scriptsFolderDataSourceViewModel.DefaultCollation;

			var version = scriptsFolderDataSourceViewModel.SqlVersion;
			// Without a selected SQL version, only the collation is set and the version fields
			// keep their defaults.
			if (version != null)
			{
				source.DatabaseInformation.IsAzure = version.Version.IsAzure;
				source.DatabaseInformation.SQLServerDBVersion = version.Version.GetShuSqlVersion();
				source.DatabaseInformation.ServerVersionNumber = version.Version.Build;
			}

			return source;
		}
		
		public IDataSource Visit(SourceControlDataSourceViewModel sourceControlDataSourceViewModel)
		{
			var source = new SourceControlDataSource();
			// A linked entry supplies the scripts location, database and server from its link. The
			// migrations folder is set only when V1 is both supported and enabled, and a null V1
			// location gives a null folder.
			if (sourceControlDataSourceViewModel.SelectedRepo is LinkedDatabaseEntry linkedRepo)
			{
				var d = linkedRepo.Linked;
				source.ScriptFolderLocation = new Migrations.ScriptsFolderLocation(d.ScriptsLocation.Xml, d.ScriptsLocation.Description);

				if (d.MigrationsV1Supported && d.MigrationsV1Enabled)
					source.MigrationsFolderLocation = (d.MigrationsV1Location == null) ? null : new Migrations.MigrationsV1FolderLocation(d.MigrationsV1Location.Xml);

				source.DatabaseName = d.DatabaseName;
				source.ServerName = d.ServerAndInstanceName;
			}

			// A plain repo entry supplies its scripts and migrations locations directly, with the
			// entry text as the database name. The server name is not set.
			if (sourceControlDataSourceViewModel.SelectedRepo is RepoEntry normalRepo)
			{
				source.ScriptFolderLocation = normalRepo.Repo.Scripts;
				source.DatabaseName = normalRepo.Text;
				source.MigrationsFolderLocation = normalRepo.Repo.Migrations;
			}

			// The head revision becomes Latest with no specific version; any other revision
			// becomes Specific with that revision.
			if (sourceControlDataSourceViewModel.CurrentRevision.IsHead)
			{
				source.VersionType = VersionType.Latest;
			}
			else
			{
				source.VersionType = VersionType.Specific;
				source.SpecificVersion = sourceControlDataSourceViewModel.CurrentRevision.Revision;
			}

			return source;
		}

		public IDataSource Visit(BackupDataSourceViewModel backupDataSourceViewModel)
		{
			if (backupDataSourceViewModel.SelectedBackupSet == null)
				return new EmptyEngineDataSource();

			// Where keeps the file order, so Files and Passwords below stay aligned index for
			// index. A null password becomes an empty string.
			var files = backupDataSourceViewModel.Files.Where(file => !IsNotAValidBackupFile(backupDataSourceViewModel, file)).ToList();

			return new BackupDatabaseSource
			{
				Files = files.Select(x => x.FilePath).ToList(),
				Passwords = files.Select(x => x.Password ?? "").ToList(),
				BackupSet = backupDataSourceViewModel.SelectedBackupSet.BackupSet.EngineBackupSet
			};
		}

		public IDataSource Visit(ScaDataSourceViewModel scaDataSourceViewModel)
		{
			return new ScaDataSource(m_ScaProjectReader, scaDataSourceViewModel.ProjectFilePath);
		}

		public IDataSource Visit(SnapshotDataSourceViewModel snapshotDataSourceViewModel)
		{
			return new SnapshotSource(snapshotDataSourceViewModel.SnapshotPath);
		}

		public IDataSource Visit(UnspecifiedDataSourceViewModel unspecifiedDataSourceViewModel)
		{
			return new EmptyEngineDataSource();
		}

		static bool IsNotAValidBackupFile(BackupDataSourceViewModel backup, Services.DataSources.FileWithPassword file)
		{
			// A file is dropped when any backup set has no engine backup set and a database name
			// equal to the file's path.
			return backup.BackupSets.Any(bs => bs.BackupSet.EngineBackupSet == null && bs.DatabaseName == file.FilePath);
		}

		internal static AuthenticationType GetEngineAuthenticationType(ConnectionControl.Utils.AuthenticationType authenticationType)
		{
			if (authenticationType == ConnectionControl.Utils.AuthenticationType.WindowsAuthentication)
				return AuthenticationType.Windows;
			if (authenticationType == ConnectionControl.Utils.AuthenticationType.SqlServerAuthentication)
				return AuthenticationType.Sql;
			if (authenticationType == ConnectionControl.Utils.AuthenticationType.AzureADIntegratedAuthentication)
				return AuthenticationType.ActiveDirectoryIntegrated;
			if (authenticationType == ConnectionControl.Utils.AuthenticationType.AzureADPasswordAuthentication)
				return AuthenticationType.ActiveDirectoryPassword;
			if (authenticationType == ConnectionControl.Utils.AuthenticationType.AzureADUniversalWithMfaAuthentication)
				return AuthenticationType.ActiveDirectoryInteractive;
			// Any UI authentication type outside the five mapped ones throws, naming the value.
			throw new ArgumentOutOfRangeException(nameof(authenticationType), $"Unknown UI authentication type: {authenticationType}");
		}
	}
}
