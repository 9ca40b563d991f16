/*
 * Builds the view model for each kind of comparison data source (live database, backup, snapshot,
 * scripts folder, source control, unspecified and SCA project) from one set of injected services.
 * The constructor only stores those services. Each factory method hands its own subset of them to
 * a new view model, adding any per-call values such as a dialog service, a side or an options
 * object. Where options are optional, null falls back to a default. For scripts folders that
 * default depends on whether the licensing edition enables pro features. The live source is the
 * one case that builds a controller and returns the view model it exposes.
 */
using System;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Services.SOC;
using ZalriLio.Compare.CommonUI.Shared.Utils;
using ZalriLio.DalbeBex.Engine.UIProject.UIProject;
using ZalriLio.SqlServer.ConnectionControl.Containers;
using ZalriLio.SqlServer.SharedGUI.Services.DatabaseCreation;
using ZalriLio.SqlServer.SharedGUI.Services.MRU;
using ZalriLio.SqlServer.SharedGUI.Services.Sca;
using ZalriLio.SqlServer.SharedGUI.Services.ScriptsFolders;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Options;

namespace ZalriLio.SqlServer.SharedGUI.Services.DataSources
{
    /// <summary>
    /// Keeps no state besides its injected services, and every method creates new objects on each
    /// call.
    /// </summary>
    public class DataSourceViewModelFactory
    {
        private readonly IBackupAskForPasswordDialogLauncherService m_AskForPasswordDialogService;
        private readonly IBackupReaderService m_BackupReaderService;
        private readonly ISupportedCollationList m_Collations;
        private readonly ICursorAnimationService m_CursorAnimationService;
        private readonly IDatabaseCreatorService m_DatabaseCreatorService;
        private readonly IFileNameSanitizer m_FileNameSanitizer;
        private readonly IScriptsFolderSourceLoaderService m_FolderLoader;
        private readonly ILicensingEditionViewModel m_LicensingEdition;
        private readonly ILiveControllerFactory m_LiveControllerFactory;
        private readonly ILoggingService m_LogService;
        private readonly IMessageBoxPresenterService m_MessageBoxPresenterService;
        private readonly IOpenFileDialogService m_OpenFileDialogService;
        private readonly IOpenFolderDialogService m_OpenFolderDialogService;
        private readonly IScaProjectMRUListerService m_ScaProjectMRUListerService;
        private readonly IScaProjectReader m_ScaProjectReader;
        private readonly IScaSettingsService m_ScaSettingsService;
        private readonly IScriptsFolderSettingService m_ScriptsFolderSettingService;
        private readonly IScriptFolderMRUListerService m_ScriptsMRU;
        private readonly ISnapshotSourceLoaderService m_SnapshotLoader;
        private readonly ISnapshotMRUListerService m_SnapshotMRU;
        private readonly ISnapshotSettingsService m_SnapshotSettingsService;
        private readonly ISOCLinkBuilderService m_SOCLinkBuilderService;
        private readonly ISOCRepoMRUListerService m_SOCMRU;
        private readonly ISqlSharedSettingsService m_SQLSharedSettingsService;
        private readonly ISupportedSqlVersionList m_SqlVersions;
        private readonly ISupportedDatatypes m_SupportedDatatypes;
        private readonly IWindowLauncherService m_WindowLauncherService;

        /// <summary>
        /// Each argument is stored in its matching field without null checks. The parameter order
        /// differs from the field order, so match by name when adding or removing a service.
        /// </summary>
        public DataSourceViewModelFactory(IDatabaseCreatorService databaseCreatorService,
                                          ILiveControllerFactory liveControllerFactory,
                                          IWindowLauncherService windowLauncherService,
                                          IOpenFolderDialogService openFolderDialogService,
                                          IOpenFileDialogService openFileDialogService,
                                          IBackupReaderService backupReaderService,
                                          IBackupAskForPasswordDialogLauncherService askForPasswordDialogService,
                                          ICursorAnimationService cursorAnimationService,
                                          ISqlSharedSettingsService sqlSharedSettingsService,
                                          ISnapshotMRUListerService snapshotMRU,
                                          ISnapshotSettingsService snapshotSettingsService,
                                          ISOCLinkBuilderService socLinkBuilderService,
                                          IScriptFolderMRUListerService scriptsMRU,
                                          IScriptsFolderSourceLoaderService folderLoader,
                                          ISupportedSqlVersionList sqlVersions,
                                          ISupportedCollationList collations,
                                          IMessageBoxPresenterService messageBoxPresenterService,
                                          ISnapshotSourceLoaderService snapshotLoader,
                                          ISOCRepoMRUListerService socmru,
                                          IFileNameSanitizer fileNameSanitizer,
                                          ISupportedDatatypes supportedDatatypes,
                                          ILicensingEditionViewModel licensingEdition,
                                          IScriptsFolderSettingService scriptsFolderSettingService,
                                          ILoggingService logService,
                                          IScaProjectReader scaProjectReader,
                                          IScaSettingsService scaSettingsService,
                                          IScaProjectMRUListerService scaProjectMRUListerService)
        {
            // The fields are readonly, so these service objects are fixed for the factory's
            // lifetime and the same instances go to every view model it creates.
            m_DatabaseCreatorService = databaseCreatorService;
            m_LiveControllerFactory = liveControllerFactory;
            m_WindowLauncherService = windowLauncherService;
            m_OpenFolderDialogService = openFolderDialogService;
            m_OpenFileDialogService = openFileDialogService;
            m_BackupReaderService = backupReaderService;
            m_AskForPasswordDialogService = askForPasswordDialogService;
            m_CursorAnimationService = cursorAnimationService;

            m_SQLSharedSettingsService = sqlSharedSettingsService;
            m_SnapshotMRU = snapshotMRU;
            m_SnapshotSettingsService = snapshotSettingsService;
            m_MessageBoxPresenterService = messageBoxPresenterService;
            m_SnapshotLoader = snapshotLoader;
            m_SOCMRU = socmru;
            m_FileNameSanitizer = fileNameSanitizer;
            m_SupportedDatatypes = supportedDatatypes;
            m_LicensingEdition = licensingEdition;
            m_ScriptsFolderSettingService = scriptsFolderSettingService;
            m_LogService = logService;
            m_SOCLinkBuilderService = socLinkBuilderService;
            m_ScriptsMRU = scriptsMRU;
            m_FolderLoader = folderLoader;
            m_SqlVersions = sqlVersions;
            m_Collations = collations;
            m_ScaProjectReader = scaProjectReader;
            m_ScaSettingsService = scaSettingsService;
            m_ScaProjectMRUListerService = scaProjectMRUListerService;
        }

        /// <summary>
        /// The caller supplies the dialog service and the side, and every other controller
        /// dependency comes from a field.
        /// </summary>
        public LiveDataSourceViewModel Live(IDialogService dialogService,
                                            DataSourceSide side,
                                            LiveDataSourceViewModelOptions viewModelOptions = null)
        {
            // Passing no options is the same as passing LiveDataSourceViewModelOptions.Default.
            viewModelOptions = viewModelOptions ?? LiveDataSourceViewModelOptions.Default;
            // Unlike the other methods, the view model here comes from a new controller. The
            // factory holds no reference to that controller and returns only its ViewModel.
            var controller = new LiveDataSourceController(viewModelOptions,
                                                          dialogService,
                                                          m_WindowLauncherService,
                                                          m_DatabaseCreatorService,
                                                          m_LiveControllerFactory,
                                                          m_FileNameSanitizer,
                                                          m_MessageBoxPresenterService,
                                                          side);
            return controller.ViewModel;
        }

        /// <summary>
        /// Takes no options and no side. The caller's dialog service is passed along with the file
        /// dialog, backup reader, password prompt, cursor animation, shared settings and licensing
        /// services.
        /// </summary>
        public BackupDataSourceViewModel Backup(IDialogService dialogService)
        {
            return new BackupDataSourceViewModel(m_OpenFileDialogService,
                                                 m_BackupReaderService,
                                                 m_AskForPasswordDialogService,
                                                 m_CursorAnimationService,
                                                 m_SQLSharedSettingsService,
                                                 dialogService,
                                                 m_LicensingEdition);
        }

        public SnapshotDataSourceViewModel Snapshot(
            SnapshotDataSourceViewModelOptions viewModelOptions = null)
        {
            // Null options are replaced by SnapshotDataSourceViewModelOptions.Default. Snapshots
            // need no dialog service or side.
            viewModelOptions = viewModelOptions ?? SnapshotDataSourceViewModelOptions.Default;
            return new SnapshotDataSourceViewModel(viewModelOptions,
                                                   m_OpenFileDialogService,
                                                   m_SnapshotMRU,
                                                   m_SnapshotLoader,
                                                   m_SnapshotSettingsService);
        }

        /// <summary>
        /// This is the only method that reads the licensing edition itself, and only to choose
        /// default options.
        /// </summary>
        public ScriptsFolderDataSourceViewModel ScriptsFolder(
            ScriptsFolderDataSourceViewModelOptions viewModelOptions = null)
        {
            // A default is chosen only when no options are given, and explicit options are used as
            // they are whatever the edition. For example, with EnableProFeatures false and no
            // argument the view model gets NoCreateLink, while with true it gets Default.
            if (viewModelOptions == null)
            {
                viewModelOptions = m_LicensingEdition.EnableProFeatures
                                       ? ScriptsFolderDataSourceViewModelOptions.Default
                                       : ScriptsFolderDataSourceViewModelOptions.NoCreateLink;
            }

            // The licensing edition is also handed to the view model, together with the SQL
            // version and collation lists and the scripts folder settings.
            return new ScriptsFolderDataSourceViewModel(viewModelOptions,
                                                        m_OpenFolderDialogService,
                                                        m_ScriptsMRU,
                                                        m_FolderLoader,
                                                        m_SqlVersions,
                                                        m_Collations,
                                                        m_LicensingEdition,
                                                        m_ScriptsFolderSettingService);
        }

        /// <summary>
        /// Needs no per-call input. It is built from the link builder, the repository MRU list, the
        /// licensing edition and the message box presenter.
        /// </summary>
        public SourceControlDataSourceViewModel SourceControl()
        {
            return new SourceControlDataSourceViewModel(m_SOCLinkBuilderService,
                                                        m_SOCMRU,
                                                        m_LicensingEdition,
                                                        m_MessageBoxPresenterService);
        }

        /// <summary>
        /// The caller's callback and the side are passed through unchanged with the supported
        /// datatypes; here the side parameter is named automationIdSide.
        /// </summary>
        public UnspecifiedDataSourceViewModel Unspecified(Action<DataSourceType> changeDataSourceType,
                                                          DataSourceSide automationIdSide)
        {
            return new UnspecifiedDataSourceViewModel(changeDataSourceType,
                                                      m_SupportedDatatypes,
                                                      automationIdSide);
        }

        /// <summary>
        /// Like SourceControl, takes no arguments and draws the file dialog, project reader, MRU
        /// lister, licensing edition and SCA settings from fields.
        /// </summary>
        public ScaDataSourceViewModel ScaProject()
        {
            return new ScaDataSourceViewModel(m_OpenFileDialogService,
                                              m_ScaProjectReader,
                                              m_ScaProjectMRUListerService,
                                              m_LicensingEdition,
                                              m_ScaSettingsService);
        }
    }
}
