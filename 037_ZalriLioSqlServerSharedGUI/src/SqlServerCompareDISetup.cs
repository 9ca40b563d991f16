/*
 * Registers the SQL Server compare GUI's services with a Ninject kernel so that the rest of the
 * application can get them by interface. The module is built with two objects the caller has
 * already created, and Load binds those as constants. Load then maps each remaining interface to
 * an implementation, with every such binding held in singleton scope. Some objects are built
 * inside Load by resolving earlier bindings from the kernel, so the order of the Bind and Get
 * calls matters. The update facade is built lazily through a factory method that captures values
 * resolved during Load.
 */
using System.ComponentModel;
using Ninject;
using Ninject.Activation;
using Ninject.Modules;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Interfaces.ApplicationService;
using ZalriLio.Compare.CommonUI.Interfaces.ErrorService;
using ZalriLio.Compare.CommonUI.Interfaces.ExternalEditorService;
using ZalriLio.Compare.CommonUI.Interfaces.LicensingService;
using ZalriLio.Compare.CommonUI.Interfaces.ProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.Compare.CommonUI.Shared.Services.ApplicationSettings;
using ZalriLio.Compare.CommonUI.Shared.Services.SOC;
using ZalriLio.DatabaseServerDiscovery.SqlServer.Logging;
using ZalriLio.Shared.Controls.LoggingSystemMenu;
using ZalriLio.SqlServer.ConnectionControl.Containers;
using ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid;
using ZalriLio.SqlServer.SharedGUI.Controls.Filtering;
using ZalriLio.SqlServer.SharedGUI.Dialogs.MyProjects;
using ZalriLio.SqlServer.SharedGUI.Forms.MainForm;
using ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard;
using ZalriLio.SqlServer.SharedGUI.Forwarders;
using ZalriLio.SqlServer.SharedGUI.Infrastructure.Commands;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.ApplicationSettings;
using ZalriLio.SqlServer.SharedGUI.Services.BackupSettings;
using ZalriLio.SqlServer.SharedGUI.Services.Common;
using ZalriLio.SqlServer.SharedGUI.Services.DatabaseCreation;
using ZalriLio.SqlServer.SharedGUI.Services.DataSources;
using ZalriLio.SqlServer.SharedGUI.Services.Filesystem;
using ZalriLio.SqlServer.SharedGUI.Services.MRU;
using ZalriLio.SqlServer.SharedGUI.Services.Progress;
using ZalriLio.SqlServer.SharedGUI.Services.ScriptsFolders;
using ZalriLio.SqlServer.SharedGUI.Services.Settings;
using ZalriLio.SqlServer.SharedGUI.Services.Settings.Data;
using ZalriLio.SqlServer.SharedGUI.Services.Settings.Schema;
using ZalriLio.SqlServer.SharedGUI.Services.Sca;
using ZalriLio.SqlServer.SharedGUI.Services.SourceControl;
using ZalriLio.DalbeBex.Engine.UIProject.UIProject;
using ZalriLio.SqlServer.SharedGUI.Services.WindowSize;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;
using ZalriLio.SqlSourceControl.Client;
using ZalriLio.SqlServer.SharedGUI.Services.CaseSensitivityDetection;
using ZalriLio.SqlServer.SharedGUI.Services.ProjectLister;
using ZalriLio.Update.Client;
using ZalriLio.Update.Client.Interfaces;
using SmartExceptionsUI;
using System;

namespace ZalriLio.SqlServer.SharedGUI
{
	/// <summary>
	/// A Ninject module: Load runs when the module is loaded into a kernel, so the Kernel property
	/// it uses is available only at that point.
	/// </summary>
	public class SqlServerCompareDISetup : NinjectModule
	{
		/// <summary>
		/// Kept until Load binds it as a constant, so every request for IApplicationDetailsService
		/// returns this same caller-supplied instance.
		/// </summary>
		private readonly IApplicationDetailsService m_ApplicationDetailsService;

		/// <summary>
		/// Bound as a constant in Load, the same way as the application details service.
		/// </summary>
		private readonly ILoggingUIInterface m_LoggingUiInterface;

		public SqlServerCompareDISetup(IApplicationDetailsService applicationDetailsService, ILoggingUIInterface loggingUiInterface)
		{
			m_ApplicationDetailsService = applicationDetailsService;
			m_LoggingUiInterface = loggingUiInterface;
		}

		public override void Load()
		{
			// The Get call on the next line only works because this binding already exists; it
			// returns the same object as the field. That local copy is what the update logger and
			// update facade lambdas later capture.
			Bind<IApplicationDetailsService>().ToConstant(m_ApplicationDetailsService);
			IApplicationDetailsService applicationDetailsService = Kernel.Get<IApplicationDetailsService>();
			Bind<ILoggingUIInterface>().ToConstant(m_LoggingUiInterface);
			Bind<ICommandService>().To<CommandService>().InSingletonScope();
			Bind<IUIThreadInvoker>().To<UIThreadInvoker>().InSingletonScope();
			// ISynchronizeInvoke is served by the same implementation type as IUIThreadInvoker, so
			// consumers that expect the standard ComponentModel interface get the UI thread
			// marshalling too.
			Bind<ISynchronizeInvoke>().To<UIThreadInvoker>().InSingletonScope();
			Bind<IApplicationService>().To<ApplicationService>().InSingletonScope();
			Bind<IErrorService>().To<ErrorService>().InSingletonScope();
			Bind<IDifferencesService>().To<DifferencesService>().InSingletonScope();
			// The interface is written with its full namespace because that namespace is not
			// imported by the using directives above.
			Bind<ZalriLio.Compare.CommonUI.Shared.Data.IRowLevelSelectionsService>().To<RowLevelSelectionsService>().InSingletonScope();
			Bind<ISchemaSelectionsService>().To<SchemaSelectionsService>().InSingletonScope();
			Bind<IWarningsService>().To<WarningsService>().InSingletonScope();
			// Binding the concrete forwarder type and its interface in one Bind call gives both
			// requests a single shared instance, whether a consumer asks for MainFormForwarder or
			// IMainForm. The two forwarder bindings below follow the same pattern.
			Bind<MainFormForwarder, IMainForm>().To<MainFormForwarder>().InSingletonScope();
			Bind<FilterChooserControlForwarder, IFilterChooserControl>().To<FilterChooserControlForwarder>().InSingletonScope();
			Bind<DifferencesGridControlForwarder, IDifferencesGridControl>().To<DifferencesGridControlForwarder>().InSingletonScope();
			// Only one of the two differences-settings interfaces is bound, chosen by the static
			// application type read at load time. For a Schema application,
			// IDataDifferencesSettingsService gets no binding from this module, and for any other
			// type ISchemaDifferencesSettingsService gets none.
			if (SQLApplication.ApplicationType == ApplicationType.Schema)
			{
				Bind<ISchemaDifferencesSettingsService>().To<SchemaDifferencesSettingsService>().InSingletonScope();
			}
			else
			{
				Bind<IDataDifferencesSettingsService>().To<DataDifferencesSettingsService>().InSingletonScope();
			}
			Bind<IDeploymentScriptSettingsService>().To<DeploymentScriptSettingsService>().InSingletonScope();
			Bind<IMainFormSettingsService>().To<MainFormSettingsService>().InSingletonScope();
			Bind<IProjectSettingsService>().To<ProjectSettingsService>().InSingletonScope();
			Bind<ISynchronizationWizardSettingsService>().To<SynchronizationWizardSettingsService>().InSingletonScope();
			Bind<IPageFactory>().To<PageFactory>().InSingletonScope();
			// This binding must come before the Get on the next line, which would otherwise find
			// no binding for ILoggingService. Because it is a singleton, the logger fetched here
			// is the same instance later consumers receive.
			Bind<ILoggingService>().To<SharedUtilsLoggingService>().InSingletonScope();
			ILoggingService logger = Kernel.Get<ILoggingService>();
			// The factory is built eagerly here rather than by the kernel, because it needs a
			// named logger, the exception-reporting delegate and the application name and version.
			// The cast to IProgressLogger throws at load time if the returned logger does not
			// implement that interface. The finished factory is bound as a constant further down.
			LiveControllerFactory factory = new LiveControllerFactory((IProgressLogger)logger.GetLogger("LiveControllerFactory"), ExceptionReporting.Report, applicationDetailsService.ApplicationName, applicationDetailsService.ApplicationVersion);
			Bind<IOpenFolderDialogService>().To<OpenFolderDialogService>().InSingletonScope();
			Bind<IOpenFileDialogService>().To<OpenFileDialogService>().InSingletonScope();
			Bind<ILiveControllerFactory>().ToConstant(factory);
			Bind<IMessageBoxService>().To<MessageBoxService>().InSingletonScope();
			Bind<IProjectMRUListerService>().To<ProjectMRUListerService>().InSingletonScope();
			Bind<IScriptFolderMRUListerService>().To<ScriptFolderMRUListerService>().InSingletonScope();
			Bind<ISnapshotMRUListerService>().To<SnapshotMRUListerService>().InSingletonScope();
			Bind<ISOCRepoMRUListerService>().To<SOCRepoMRUListerService>().InSingletonScope();
			Bind<IScaProjectMRUListerService>().To<ScaProjectMRUListerService>().InSingletonScope();
			Bind<IBackupReaderService>().To<BackupReaderService>().InSingletonScope();
			Bind<IBackupAskForPasswordDialogLauncherService>().To<BackupAskForPasswordDialogLauncherService>().InSingletonScope();
			Bind<ISnapshotSourceLoaderService>().To<SnapshotSourceLoaderService>().InSingletonScope();
			Bind<IScriptsFolderSourceLoaderService>().To<ScriptsFolderSourceLoaderService>().InSingletonScope();
			Bind<IMessageBoxPresenterService>().To<MessageBoxPresenterService>().InSingletonScope();
			Bind<ICursorAnimationService>().To<CursorAnimationService>().InSingletonScope();
			Bind<ISqlSharedSettingsService>().To<SqlSharedSettingsService>().InSingletonScope();
			Bind<IAuthenticationCallbacks>().To<SOCCompareCallbacks>().InSingletonScope();
			Bind<ISupportedCollationList>().To<SupportedCollationList>().InSingletonScope();
			Bind<ISupportedSqlVersionList>().To<SupportedSqlVersionList>().InSingletonScope();
			Bind<ILexerService>().To<LexerService>().InSingletonScope();
			Bind<ISqlEditorPathLocator>().To<SqlEditorPathLocator>().InSingletonScope();
			Bind<IProjectService>().To<SqlServerProjectService>().InSingletonScope();
			Bind<IWindowLauncherService>().To<WindowLauncherService>().InSingletonScope();
			Bind<IProgressDialogRunner>().To<ProgressDialogRunner>().InSingletonScope();
			Bind<ICaseSensitivityDetectionService>().To<CaseSensitivityDetectionService>().InSingletonScope();
			Bind<ICloseOnCompletionSettingsService>().To<CloseOnCompletionSettingsService>().InSingletonScope();
			Bind<ITransactionSettingsService>().To<TransactionSettingsService>().InSingletonScope();
			Bind<IExternalEditorService>().To<ExternalEditorService>().InSingletonScope();
			Bind<ISnapshotSettingsService>().To<SnapshotSettingsService>().InSingletonScope();
			Bind<IScriptsFolderSettingService>().To<ScriptsFolderSettingService>().InSingletonScope();
			Bind<IScaSettingsService>().To<ScaSettingsService>().InSingletonScope();
			Bind<IScaProjectReader>().To<ScaProjectReader>().InSingletonScope();
			Bind<ISqlServerProjectLoaderService>().To<SqlServerProjectLoaderService>().InSingletonScope();
			Bind<ISOCLinkBuilderService>().To<SOCLinkBuilderService>().InSingletonScope();
			Bind<IMainFormHandleService>().To<MainFormHandleService>().InSingletonScope();
			Bind<IDatabaseCreatorService>().To<DatabaseCreatorService>().InSingletonScope();
			Bind<IFileExistenceService>().To<FileExistenceService>().InSingletonScope();
			Bind<ILicensingService>().To<LicensingService>().InSingletonScope();
			Bind<ILicensingEditionViewModel>().To<LicensingEditionViewModel>().InSingletonScope();
			Bind<IBackupSettingsService>().To<BackupSettingsService>().InSingletonScope();
			Bind<IDeploymentScriptOpenerService>().To<DeploymentScriptOpenerService>().InSingletonScope();
			Bind<IProjectFolderMRUListerService>().To<ProjectFolderMRUListerService>().InSingletonScope();
			Bind<IProjectListerService>().To<ProjectListerService>().InSingletonScope();
			Bind<IMyProjectsWindowSettings>().To<MyProjectsWindowSettings>().InSingletonScope();
			Bind<IWindowSizeService>().To<WindowSizeService>().InSingletonScope();
			Bind<IInProductNotificationService>().To<InProductNotificationService>().InSingletonScope();
			// A separate named logger is used for the update client, so its messages can be told
			// apart from the factory's.
			ILogger updateClientLogger = logger.GetLogger("UpdateClient");
			// Adapts the update client's logging callbacks onto the named logger: plain messages
			// go to Info, and messages with an exception go to Warn. The delegates capture the
			// logger, so it stays referenced for as long as the update logger lives.
			IUpdateLogger updateLogger = new DefaultUpdateLogger(delegate(string m)
			{
				updateClientLogger.Info(m);
			}, delegate(string m, Exception ex)
			{
				updateClientLogger.Warn(m, ex);
			});
			// The factory method delays building the UpdateFacade until it is first requested, and
			// singleton scope means it is built only once. It reads the application name, version
			// and update-channel setting name from the captured details service at that moment.
			Bind<UpdateFacade>().ToMethod((IContext context) => new UpdateFacade(applicationDetailsService.ApplicationName, applicationDetailsService.ApplicationVersion, applicationDetailsService.GetCfuChannelSettingName(), updateLogger)).InSingletonScope();
			// IChannelSetting is served by resolving the UpdateFacade singleton, so both requests
			// return the same facade object rather than building a second one.
			Bind<IChannelSetting>().ToMethod((IContext context) => context.Kernel.Get<UpdateFacade>()).InSingletonScope();
			Bind<IFeatureFlagSettingsService>().To<FeatureFlagSettingsService>().InSingletonScope();
			Bind<IProjectWindowService>().To<EditProjectWindowService>().InSingletonScope();
			Bind<IAuthenticationCallbacksFactory>().To<GuiAuthCallbacksFactory>().InSingletonScope();
		}
	}
}
