/*
 * Fills the connection view models from a saved project data source. PopulateRelevantViewModel
 * matches the source's runtime type and hands it to one Populate method. That method writes only
 * the matching view model and leaves the other five untouched. Only the backup path is
 * asynchronous: it rebuilds the file list, restores the saved backup set and then awaits the view
 * model's own refresh steps. Engine authentication types are translated to the UI enum by
 * GetUiAuthenticationType.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Shared.Services.SOC;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Migrations;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.UIProject;
using ZalriLio.SqlServer.ConnectionControl.Utils;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;
using AuthenticationType = ZalriLio.DalbeBex.Engine.AuthenticationType;

namespace ZalriLio.SqlServer.SharedGUI.Services.DataSources
{
    public class DataSourceToViewModelTranslator
    {
        [DoNotCaptureVariables]
        public async Task PopulateRelevantViewModel(IDataSource dataSource, LiveDataSourceViewModel live, BackupDataSourceViewModel backup, SnapshotDataSourceViewModel snapshot, ScriptsFolderDataSourceViewModel scriptsFolder, SourceControlDataSourceViewModel soc, ScaDataSourceViewModel sca)
        {
            switch (dataSource)
            {
                case LiveDatabaseSource liveDataSource:
                    PopulateLiveDataSource(live, liveDataSource);
                    break;

                case BackupDatabaseSource backupDataSource:
                    await PopulateBackupDataSource(backup, backupDataSource);
                    break;

                case SnapshotSource snapshotDataSource:
                    PopulateSnapshotDataSource(snapshot, snapshotDataSource);
                    break;

                case FolderDataSource folderDataSource:
                    PopulateFolderDataSource(scriptsFolder, folderDataSource);
                    break;

                case SourceControlDataSource socDataSource:
                    PopulateSocDataSource(soc, socDataSource);
                    break;

                case ZalriLio.DalbeBex.Engine.UIProject.UIProject.ScaDataSource scaDataSource:
                    PopulateScaDataSource(sca, scaDataSource);
                    break;

                default:
                    // A null source also lands here, since type patterns never match null, and
                    // dataSource.GetType() then throws NullReferenceException instead.
                    throw new NotSupportedException("Unknown project datasource type " + dataSource.GetType().FullName);
            }
        }

        [DoNotCaptureVariables]
        static void PopulateLiveDataSource(LiveDataSourceViewModel live, LiveDatabaseSource liveDataSource)
        {
            // The authentication type is converted first, and this throws for a value with no UI
            // counterpart.
            live.SetConnectionDetails(liveDataSource.ServerName, liveDataSource.DatabaseName, GetUiAuthenticationType(liveDataSource.AuthenticationType), liveDataSource.UserName, liveDataSource.Password, liveDataSource.SavePassword);
            if (!liveDataSource.SavePassword)
            {
                // When the password was not saved with the project, the view model is asked to
                // fill it from the credential store instead.
                live.LiveViewModel.PopulatePasswordsFromWindowsCredentialStore();
            }
        }

        [DoNotCaptureVariables]
        static async Task PopulateBackupDataSource(BackupDataSourceViewModel backup, BackupDatabaseSource backupDataSource)
        {
            // Clearing first means a repeated call replaces the file list rather than adding to
            // it.
            backup.Files.Clear();
            // Files and Passwords are paired through ZipLonger. A null or empty password gives
            // MightNeedPassword, so the file is checked later; any other password gives
            // HasPassword.
            var filesWithPasswords = backupDataSource.Files.ZipLonger(backupDataSource.Passwords, (f, p) => !string.IsNullOrEmpty(p) ? FileWithPassword.HasPassword(f, p) : FileWithPassword.MightNeedPassword(f));
            backup.Files.AddRange(filesWithPasswords);

            // The saved engine set is shown and selected before the refresh, so a selection exists
            // while the files are re-read.
            var selectedSet = new BackupSetViewModel(BackupSet.FromEngine(backupDataSource.BackupSet));
            backup.SelectedBackupSet = selectedSet;
            backup.BackupSets.Add(selectedSet);

            // Password states are settled before the backup sets are refreshed from the files, and
            // the two awaits run in this order.
            await backup.UpdateFilesWhichMightNeedPasswords();
            await backup.RefreshBackupSetsFromFiles();
        }

        [DoNotCaptureVariables]
        static void PopulateSnapshotDataSource(SnapshotDataSourceViewModel snapshot, SnapshotSource snapshotDataSource)
        {
            snapshot.SnapshotPath = snapshotDataSource.FileName;
        }

        [DoNotCaptureVariables]
        static void PopulateFolderDataSource(ScriptsFolderDataSourceViewModel scriptsFolder, FolderDataSource folderDataSource)
        {
            scriptsFolder.ScriptsFolder = folderDataSource.Path;

            var databaseInformation = folderDataSource.DatabaseInformation;
            scriptsFolder.DefaultCollation = databaseInformation.DefaultCollation;
            // The version details are wrapped with a fixed label, and CanonicalizeSqlVersion runs
            // only after SqlVersion is set.
            scriptsFolder.SqlVersion = new SqlVersionViewModel(databaseInformation.GetSqlVersionDetails(), "temporary sql server version");
            scriptsFolder.CanonicalizeSqlVersion();
        }

        [DoNotCaptureVariables]
        static void PopulateSocDataSource(SourceControlDataSourceViewModel soc, SourceControlDataSource socDataSource)
        {
            var repo = SOCRepo.CreateFrom(socDataSource);
            // When no repository can be created from the source, the current selection is left as
            // it was.
            if (repo != null)
            {
                soc.SetSelectedRepo(new RepoEntry(repo));
            }

            // Only a Specific version type sets a revision; for any other type CurrentRevision
            // keeps its value.
            if (socDataSource.VersionType == VersionType.Specific)
            {
                soc.CurrentRevision = new SOCRevision(socDataSource.SpecificVersion);
            }
        }

        [DoNotCaptureVariables]
        static void PopulateScaDataSource(ScaDataSourceViewModel sca, ZalriLio.DalbeBex.Engine.UIProject.UIProject.ScaDataSource scaDataSource)
        {
            // The path is added to the history list on every call, with no duplicate check here,
            // and then made current.
            sca.PreviousProjectFilePaths.Add(scaDataSource.ProjectFilePath);
            sca.ProjectFilePath = scaDataSource.ProjectFilePath;
        }

        /// <summary>
        /// Translates between the engine and UI enums case by case for five values. Any other value
        /// throws ArgumentOutOfRangeException, so a new engine authentication type needs a case
        /// here.
        /// </summary>
        static SqlServer.ConnectionControl.Utils.AuthenticationType GetUiAuthenticationType(AuthenticationType authenticationType)
        {
            switch (authenticationType)
            {
                case AuthenticationType.SqlServerAuthentication:
                    return ConnectionControl.Utils.AuthenticationType.SqlServerAuthentication;
                case AuthenticationType.WindowsAuthentication:
                    return ConnectionControl.Utils.AuthenticationType.WindowsAuthentication;
                case AuthenticationType.AzureADIntegratedAuthentication:
                    return ConnectionControl.Utils.AuthenticationType.AzureADIntegratedAuthentication;
                case AuthenticationType.AzureADPasswordAuthentication:
                    return ConnectionControl.Utils.AuthenticationType.AzureADPasswordAuthentication;
                case AuthenticationType.AzureADUniversalWithMfaAuthentication:
                    return ConnectionControl.Utils.AuthenticationType.AzureADUniversalWithMfaAuthentication;
                default:
                    throw new ArgumentOutOfRangeException(nameof(authenticationType), $"Unrecognised engine authentication type {authenticationType}");
            }
        }
    }
}
