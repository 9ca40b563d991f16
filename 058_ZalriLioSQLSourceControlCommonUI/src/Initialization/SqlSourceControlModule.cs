/*
 * Supplies two Ninject modules. SqlSourceControlModule takes the host's user callbacks and
 * background error reporter in its constructor and publishes them, with the product's app-data
 * settings, as kernel constants; SscCompareModule loads the core bindings and adds the Object
 * Explorer state service, menu command provider and process service.
 */
using Ninject.Modules;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs.Svn;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using ZalriLio.SQLSourceControl.ProductInformation;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.Vcs.Svn.Wrapper;

namespace ZalriLio.SQLSourceControl.CommonUI.Initialization
{
    class SqlSourceControlModule : NinjectModule
    {
        /// <summary>
        /// Held only so Load can register them as constants.
        /// </summary>
        readonly IBackgroundErrorReporter m_BackgroundErrorReporter;
        readonly ISourceControlUserCallBacks m_SourceControlUserCallBacks;

        public SqlSourceControlModule(ISourceControlUserCallBacks sourceControlUserCallBacks,
            IBackgroundErrorReporter backgroundErrorReporter)
        {
            m_SourceControlUserCallBacks = sourceControlUserCallBacks;
            m_BackgroundErrorReporter = backgroundErrorReporter;
        }

        public override void Load()
        {
            Bind<Vcs.Definitions.Interfaces.IFilesToInclude>()
                .To<FilesToInclude>();

            // Built once, when Load runs, from the company app-data path, the current product name
            // and major version, and the previous major versions.
            Bind<IAppDataSettings>()
                .ToConstant(AppDataSettings.ForProduct(
                    SscApplication.CompanyAppDataPath,
                    SscApplication.ProductNameAndMajorVersion,
                    SscApplication.ProductNameAndPreviousMajorVersions))
                .InSingletonScope();

            Bind<IBackgroundErrorReporter>()
                .ToConstant(m_BackgroundErrorReporter)
                .InSingletonScope();

            // Both callback interfaces resolve to the single object passed to the constructor, so
            // that object must implement both.
            Bind<IVcsCallbacks, ILinkCallbacks>()
                .ToConstant(m_SourceControlUserCallBacks)
                .InSingletonScope();
            // One BackgroundCallBacks instance serves both interfaces.
            Bind<INotifyUserCallbacks, IQueryWindowCallbacks>()
                .To<BackgroundCallBacks>()
                .InSingletonScope();

            Bind<ISvnExceptionWrapper>()
                .To<SvnExceptionWrapper>()
                .InSingletonScope();
        }
    }

    class SscCompareModule : NinjectModule
    {
        public override void Load()
        {
            // Core bindings are loaded first, parameterised by the ExceptionReporterNoOp type.
            CoreBindings.LoadCore<ExceptionReporterNoOp>(this);

            // The same state service instance answers Object Explorer state queries and database
            // change notifications.
            Bind<ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer.IObjectExplorerStateService,
                 ZalriLio.SQLSourceControl.Engine.Interfaces.ChangeNotification.INotifyDatabaseChanges>()
                .To<ZalriLio.SQLSourceControl.Engine.Diff.ObjectExplorerState.ObjectExplorerStateService>()
                .InSingletonScope();

            Bind<Menus.IObjectExplorerMenuCommandProvider>()
                .To<Menus.ObjectExplorerMenuCommandProvider>()
                .InSingletonScope();

            // No scope is set, so each request gets a new ProcessService.
            Bind<IProcessService>().To<ProcessService>();
        }
    }
}
