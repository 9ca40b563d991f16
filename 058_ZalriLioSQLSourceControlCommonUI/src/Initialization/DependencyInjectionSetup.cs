/*
 * Builds and tears down the application's Ninject composition root. The constructor captures the
 * host mode and the error reporter, and builds a SqlSourceControlModule. SetupDependencyInjection
 * resets the root, adds the initialization activation strategy, then loads the core modules, the
 * caller's host modules, a module chosen from the host mode, and the WPF module. After that it
 * configures database authentication, version control and compare logging, saves options and loads
 * the Honeycomb assembly. The later steps resolve services through the service locator, so they
 * rely on the modules loaded before them. Dispose resets the cancellable-operation tracker and
 * disposes the root.
 */
using System;
using System.IO;
using System.Reflection;
using ZalriLio.Honeycomb.Winforms;
using ZalriLio.SQLSourceControl.Analytics;
using ZalriLio.SQLSourceControl.Analytics.Ninject;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Database;
using ZalriLio.SQLSourceControl.Engine.Database.Authentication;
using ZalriLio.SQLSourceControl.Engine.DatabasePolling;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs.Svn;
using ZalriLio.SQLSourceControl.Engine.Ninject;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.IO;
using ZalriLio.SQLSourceControl.Engine.Utils.Locking;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SQLSourceControl.UI.WPF;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.FolderSelection;
using ZalriLio.Vcs.Common;
using ZalriLio.Vcs.Common.Generic;
using ZalriLio.Vcs.GitCommandLine.Initialization;
using ZalriLio.Vcs.Svn;
using Ninject.Modules;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.Initialization
{
    public sealed class DependencyInjectionSetup : IDisposable
    {
        private readonly HostApplication m_HostApplication;
        private readonly IBackgroundErrorReporter m_BackgroundErrorReporter;
        /// <summary>
        /// Built once in the constructor and loaded into the root on each setup call.
        /// </summary>
        private readonly SqlSourceControlModule m_SqlSourceControlModule;

        public DependencyInjectionSetup(HostApplication hostApplication,
            ISourceControlUserCallBacks sourceControlUserCallBacks,
            IBackgroundErrorReporter backgroundErrorReporter)
        {
            m_HostApplication = hostApplication;
            m_BackgroundErrorReporter = backgroundErrorReporter;
            m_SqlSourceControlModule = new SqlSourceControlModule(sourceControlUserCallBacks, backgroundErrorReporter);
        }

        public void SetupDependencyInjection(params INinjectModule[] ssmsModules)
        {
            // The root is reset first, so the activation strategy and modules below are registered
            // on a freshly reset root.
            NinjectExtensions.CompositionRoot.Reset();
            // This is added before any module loads, so every instance the container activates
            // afterwards passes through InitializationActivationStrategy.
            NinjectExtensions.CompositionRoot.AddComponent<Ninject.Activation.Strategies.IActivationStrategy,
                InitializationActivationStrategy>();

            var evaluationRepository = new NinjectExtensions.InlineModule("EvaluationRepository", k =>
            {
                // Create is called when this module's body runs, and its single result is bound as
                // a constant shared by every request.
                k.Bind<IRepositoryCreator>().ToConstant(SvnRepositoryCreator.Create());
                // The link dialog's evaluation panel asks for these.
                k.Bind<Engine.Interfaces.Evaluation.IEvaluationRepositoryProvider>().To<Engine.Evaluation.EvaluationRepositoryProvider>();
                k.Bind<Engine.Interfaces.Evaluation.IEvaluationRepositoryValidator>().To<Engine.Evaluation.EvaluationRepositoryValidator>();
            });

            NinjectExtensions.CompositionRoot.LoadModules(
                new FileSystemModule(),
                new ThreadManagementModule(),
                new PersistenceModule(),
                m_SqlSourceControlModule,
                new LoggingModule(),
                new AnalyticsModule(),
                new EngineModule(),
                new DatabasePollingModule(),
                new FolderSelectionModule(),
                new UIServicesModule(),
                new GitStatusModule(),
                evaluationRepository
                );

            // Host-supplied modules load after the core modules and before the host-mode module,
            // because choosing that module reads EngineOptions and the analytics client from the
            // container.
            NinjectExtensions.CompositionRoot.LoadModules(ssmsModules);

            var ssmsModule = WireInHostApplication(m_HostApplication);

            NinjectExtensions.CompositionRoot.LoadModules(
                ssmsModule,
                new WpfModule()
                );

            // These run only after all modules are loaded, because InitializeVcs and
            // InitializeCompareLogging resolve their dependencies through the service locator.
            ConfigureDatabaseConnectionFactory();
            InitializeVcs();
            InitializeCompareLogging();

            // Resolving both options objects and saving them writes their current values back once
            // the container is complete.
            NinjectExtensions.ServiceLocator.Get<EngineOptions>().SaveOptions();
            NinjectExtensions.ServiceLocator.Get<UIOptions>().SaveOptions();

            LoadHoneycomb();
        }

        private static void LoadHoneycomb()
        {
            // Honeycomb is loaded from the directory that holds this assembly; GetDirectoryName
            // returns null for a root path, in which case the load is skipped.
            string assemblyLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (assemblyLocation != null)
            {
                Assembly.LoadFrom(Path.Combine(assemblyLocation, "ZalriLio.SQLSourceControl.Honeycomb.Wpf.dll"));
            }
        }

        private void ConfigureDatabaseConnectionFactory()
        {
            // SqlClient's ActiveDirectoryPassword provider is wrapped with a ConcurrentTokenCache
            // and a logger before being handed to DbConnectionFactory.
            DbConnectionFactory.Configure(
                new ActiveDirectoryAuthenticationProviderWithCache(
                    Microsoft.Data.SqlClient.SqlAuthenticationProvider.GetProvider(
                        Microsoft.Data.SqlClient.SqlAuthenticationMethod.ActiveDirectoryPassword),
                    new ConcurrentTokenCache(),
                    LogManager.GetLogger<ActiveDirectoryAuthenticationProviderWithCache>()));
        }

        private void InitializeVcs()
        {
            var fileUtils = NinjectExtensions.ServiceLocator.Get<IProjectFileUtils>();
            var helper = NinjectExtensions.ServiceLocator.Get<Vcs.Definitions.Interfaces.IFilesToInclude>();
            // The error-reported factory takes the container's IBackgroundErrorReporter, while
            // GenericModule below takes the one passed to the constructor.
            var errorReportedFactory = new ErrorReportedFactory(NinjectExtensions.ServiceLocator.Get<IBackgroundErrorReporter>());

            // Four VCS modules are registered: Subversion, the TFS selector, the generic module
            // and the Git command-line module.
            VcsObjectFactoryInitializer.Initialize(
                new IVcsModule[]
                {
                    new SvnModule(),
                    new ZalriLio.Vcs.Common.Tfs.TfsSelectorModule(),
                    new GenericModule(m_BackgroundErrorReporter, fileUtils, helper),
                    new ZalriLio.Vcs.GitCommandLine.GitCommandLineModule(helper,
                        errorReportedFactory,
                        NinjectExtensions.ServiceLocator.Get<ITemporaryFileManager>())
                });
        }

        private INinjectModule WireInHostApplication(HostApplication mode)
        {
            // Compare-hosted runs skip the single-instance check entirely.
            if (mode == HostApplication.FromCompare)
            {
                return new SscCompareModule();
            }

            var allowMultipleSsms = NinjectExtensions.ServiceLocator.Get<EngineOptions>().AllowMultipleSsms;
            // The non-short-circuit | makes AcquireMutex run even when multiple instances are
            // allowed. If either value is true, this instance initializes default analytics and
            // gets SscRunTimeModule.
            if (SingleInstanceCheck.AcquireMutex() | allowMultipleSsms)
            {
                //send notification that we are actually opening this instance
                NinjectExtensions.ServiceLocator.Get<ZalriLio.SQLSourceControl.Analytics.Client>().InitializeAsDefaultAnalytics();
                return new SscRunTimeModule();
            }

            // Otherwise this instance loads a disabled module that shows
            // MultipleInstanceMainPaneControl.
            return new SscDisabledModule<MultipleInstanceMainPaneControl>();
        }

        private static void InitializeCompareLogging()
        {
            // Initializes DalbeBex.Logging.Log.Logger with the container's ILogger and the
            // versionless product name.
            DalbeBex.Logging.Log.Logger.Initialize(NinjectExtensions.ServiceLocator.Get<DalbeBex.Logging.Log.ILogger>(),
            ZalriLio.SQLSourceControl.ProductInformation.SscApplication.VersionlessProductName);
        }

        public void Dispose()
        {
            CancellableOperationFactory.ResetTracker();
            NinjectExtensions.CompositionRoot.Dispose();
        }
    }
}
