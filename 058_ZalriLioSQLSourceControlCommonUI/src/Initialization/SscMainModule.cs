/*
 * Registers the Ninject bindings shared by the add-in's UI. Load first passes this module to
 * CoreBindings.LoadCore, then binds UI controllers, locking queries, commit notification
 * factories, and pre/post script services. It finishes by calling helpers for migration blocks,
 * command-line hook migrations and linkable databases. The class is abstract: SscRunTimeModule
 * calls base.Load and then the protected generic helpers to choose the concrete view controller,
 * database view controller and SSMS events types. Bindings marked InSingletonScope share one
 * instance per kernel. The rest use Ninject's default transient scope and build a new object on
 * each resolution.
 */
using System;
using Ninject;
using Ninject.Modules;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Diff.Interfaces;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Locking;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine.Model.Locking;
using ZalriLio.SQLSourceControl.Engine.Utils.IO;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Commit;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;
using ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel;
using ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks;
using ZalriLio.SQLSourceControl.CommonUI.Controls.PrePostScripts;
using ZalriLio.SQLSourceControl.CommonUI.Interfaces;
using ZalriLio.SQLSourceControl.CommonUI.LinkableDatabases;
using ZalriLio.SQLSourceControl.CommonUI.Menus;
using ZalriLio.SQLSourceControl.CommonUI.Menus.Commands;
using ZalriLio.SQLSourceControl.CommonUI.RGEUI;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.CommonUI.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.CommonUI.Tabs;
using ZalriLio.SQLSourceControl.CommonUI.Web.Controllers;
using ZalriLio.SQLSourceControl.CommonUI.Web.Routing.Callbacks;
using ZalriLio.SQLSourceControl.CommonUI.Web.TaskControllers;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SQLSourceControl.UI.Services.Changes;
using ZalriLio.SQLSourceControl.UI.Services.Migrations;
using ZalriLio.SQLSourceControl.UI.Services.PrePostScripts;
using ZalriLio.SqlSourceControl.Engine.ObjectLocking;
using ZalriLio.SqlSourceControl.Engine.ObjectLocking.Lock.Sql;

namespace ZalriLio.SQLSourceControl.CommonUI.Initialization
{
    /// <summary>
    /// Abstract so that a derived module supplies the concrete types for IViewController,
    /// IDatabaseViewController and ISsmsEvents through the protected Bind helpers; Load alone
    /// registers none of them.
    /// </summary>
    internal abstract class SscMainModule : NinjectModule
    {
        public override void Load()
        {
            // LoadCore receives this module, so the bindings it adds for ExceptionReporter land in
            // the same kernel as everything below.
            CoreBindings.LoadCore<ExceptionReporter>(this);

            Bind<IUserErrorFormController>()
                .To<UserErrorFormController>()
            .InSingletonScope();

            // Self-binding in singleton scope, so every consumer asking for the concrete
            // WindowStack shares one instance.
            Bind<WindowStack>().ToSelf().InSingletonScope();

            Bind<ISharedSsmsObjectExplorer>().To<SocSharedSsmsObjectExplorer>().InSingletonScope();
            Bind<ZalriLio.SQLSourceControl.UI.Services.IObjectExplorerSelectionService>().To<ObjectExplorerSelectionService>().InSingletonScope();
            Bind<IUIFactory>().To<UIFactory>().InSingletonScope();
            Bind<IDependencyCallBacks>().To<SourceControlUserCallBacks>().InSingletonScope();
            // No scope is given, so each resolution creates a new prompt; the same holds for the
            // dialog launcher two lines down.
            Bind<IAsyncCommitExitPrompt>().To<AsyncCommitExitPrompt>();
            Bind<SsmsIntegrationProviderLink>().ToSelf().InSingletonScope();
            Bind<IAuxiliaryDialogLauncher>().To<AuxiliaryDialogLauncher>();
            Bind<ILocalTimeConverter>().To<LocalTimeConverter>().InSingletonScope();
            Bind<IUiTaskRunner>().To<WinformsUiTaskRunner>().InSingletonScope();
            Bind<IWinformsRevertController>().To<WinformsRevertController>().InSingletonScope();
            Bind<ITaskControllerFactory>().To<TaskControllerFactory>().InSingletonScope();
            // Factory binding: on first request the kernel resolves ITaskControllerFactory and the
            // singleton IMigrationsViewController, then asks the factory for the controller.
            // Singleton scope means this lambda runs once. Because Ninject resolves lazily,
            // IMigrationsViewController being bound later, in BindMigrationBlocks, does not
            // matter.
            Bind<IMigrationsTaskController>().ToMethod(context => context.Kernel.Get<ITaskControllerFactory>().CreateMigrationsTaskController(context.Kernel.Get<IMigrationsViewController>())).InSingletonScope();
            Bind<IWarningsAccepter>().To<WarningsAccepterClass>().InSingletonScope();
            Bind<ICurrentLinkedDatabaseDetailsGetter>().To<CurrentLinkedDatabaseDetailsGetter>().InSingletonScope();
            // One QueryCache serves both IQueryFactory and IQueryCache, because a multi-service
            // singleton binding shares its instance. The clock delegate reads DateTime.UtcNow on
            // each call rather than capturing the time once.
            Bind<IQueryFactory, IQueryCache>().ToMethod(_ => new QueryCache(new QueryFactory(), () => DateTime.UtcNow)).InSingletonScope();

            // From here on, bindings carry no scope, so each injection gets its own object.
            Bind<IIconChooser>().To<IconChooser>();
            Bind<ILockingInstalledQuery>().To<LockingInstalledQuery>();
            Bind<IUnlockObjectCommand>().To<UnlockObjectCommand>();
            Bind<IGetLocksQuery>().To<GetLocksQuery>();
            Bind<IObjectLockingStatusProvider>().To<ObjectLockingStatusProvider>();
            Bind<ILockingTabCallbacks>().To<LockingTabCallbacks>();
            Bind<IWinFormsTabFactory>().To<WinFormsTabFactory>();

            // Concrete classes bound to themselves, so consumers can request them directly; still
            // transient.
            Bind<CommitNotificationsUiPopulator>().ToSelf();
            Bind<CommitMessageWatermarkProvider>().ToSelf();
            Bind<CommitMessageAdditionalWatermarkProvider>().ToSelf();

            Bind<ICommitNotificationMessageFactory>().To<CommitNotificationMessageFactory>();
            Bind<IPollingQueryNotificationFactory>().To<PollingQueryNotificationFactory>();
            Bind<IMigrationScriptNeededNotificationFactory>().To<MigrationScriptNeededNotificationFactory>();
            Bind<IUnpushedCommitsNotificationFactory>().To<UnpushedCommitsNotificationFactory>();

            // Both pre/post script services are singletons, so the view controller and any other
            // consumer see the same file-interaction instance.
            Bind<IPrePostScriptFileInteraction>().To<PrePostScriptFileInteraction>().InSingletonScope();
            Bind<IPrePostScriptsViewController>().To<PrePostScriptsViewController>().InSingletonScope();

            // These helpers only add registrations, so calling them after the flat bindings
            // changes nothing about what resolves first.
            BindMigrationBlocks();
            SetUpBindingsForCommandLineHookMigrations();
            BindLinkableDatabaseService();
        }

        /// <summary>
        /// Binds the migration-block UI and the script generation and dependency verification
        /// services it depends on.
        /// </summary>
        void BindMigrationBlocks()
        {
            // Singleton, so the migrations task controller built in Load and any other consumer
            // share this one view controller.
            Bind<IMigrationsViewController>().To<MigrationBlocksViewController>().InSingletonScope();
            Bind<IMigrationsFormatUpgradeNotificationFactory>().To<MigrationsFormatUpgradeNotificationFactory>();

            Bind<IMigrationScriptHeaderGenerator>().To<MigrationScriptHeaderGenerator>();
            Bind<IMigrationScriptGenerator>().To<CompareMigrationScriptGenerator>();
            Bind<ISocMigrationScriptFactory>().To<SocMigrationScriptFactory>();

            Bind<IDependencyVerificationService>().To<DependencyVerificationService>();
            Bind<IDependencyVerificationPrompt>().To<DependencyVerificationPrompt>();
            
            Bind<ICompareDifferenceSelector>().To<CompareDifferenceSelector>();

            // Transient factory binding: each resolution calls CreateCommitTaskController and
            // wraps the result in ChangesCallbacks, then in SynchronisedChangesCallbacks.
            // Consumers of IChangesCallbacks therefore always receive the synchronised wrapper,
            // never the inner callbacks.
            Bind<IChangesCallbacks>().ToMethod(context => new SynchronisedChangesCallbacks(new ChangesCallbacks(context.Kernel.Get<ITaskControllerFactory>().CreateCommitTaskController())));
        }

        /// <summary>
        /// Singletons for file handling and for migrating earlier-format files and command-line
        /// hooks.
        /// </summary>
        void SetUpBindingsForCommandLineHookMigrations()
        {
            Bind<IFileHandler>().To<FileHandler>().InSingletonScope();
            Bind<IPreviousVersionFileMigrator>().To<PreviousVersionFileMigrator>().InSingletonScope();
            Bind<ICommandLineHookMigrator>().To<CommandLineHookMigrator>().InSingletonScope();
        }

        /// <summary>
        /// Generic hook for derived modules: binds IDatabaseViewController to the chosen type as a
        /// singleton.
        /// </summary>
        protected void BindDatabaseViewController<TDatabaseViewController>() where TDatabaseViewController : IDatabaseViewController
        {
            Bind<IDatabaseViewController>().To<TDatabaseViewController>().InSingletonScope();
        }

        /// <summary>
        /// The constraint enforces only IViewController and IWinformsAuxiliaryDialogLauncher. The
        /// binding below also registers IBoundDatabaseGetter and ILinkManager, so TViewController
        /// must implement those too for resolution to succeed.
        /// </summary>
        protected void BindViewController<TViewController>() where TViewController : IViewController, IWinformsAuxiliaryDialogLauncher
        {
            // A multi-service binding with InSingletonScope yields one shared TViewController for
            // all four interfaces.
            Bind<IViewController, IWinformsAuxiliaryDialogLauncher, IBoundDatabaseGetter, ILinkManager>().To<TViewController>().InSingletonScope();
            // These three interfaces resolve through IViewController, so they get the same
            // TViewController instance as the ones bound above.
            Bind<INonDisposingGetLatestService, ICurrentDatabaseIdGetter, IMainWindowActivator>().ToMethod(context => (TViewController)context.Kernel.Get<IViewController>()).InSingletonScope();
        }

        /// <summary>
        /// The derived module picks the ISsmsEvents implementation; singleton scope gives every
        /// subscriber the same event source.
        /// </summary>
        protected void BindSsmsEvents<TSsmsEvents>() where TSsmsEvents : ISsmsEvents
        {
            Bind<ISsmsEvents>().To<TSsmsEvents>().InSingletonScope();
        }

        /// <summary>
        /// Registers database-listing services: filters, the current server/database id provider,
        /// an error-handling provider around the full database list, and the linkable-databases
        /// service.
        /// </summary>
        protected void BindLinkableDatabaseService()
        {
            // Two IDatabaseFilter bindings are added, so a consumer injecting
            // IEnumerable<IDatabaseFilter> receives both the system-database and the
            // linked-database filters.
            Bind<IDatabaseFilter>().To<SystemDatabasesFilter>().InSingletonScope();
            Bind<IDatabaseFilter>().To<LinkedDatabasesFilter>().InSingletonScope();
            Bind<ICurrentServerDatabaseIdProvider>().To<CurrentServerDatabaseIdProvider>().InSingletonScope();
            // The AllDatabasesProvider is constructed here when Load runs, not by the kernel, so
            // it receives no injected dependencies. The argument name must match the constructor
            // parameter databasesProvider.
            Bind<IDatabasesProvider>().To<ErrorHandlingAllDatabasesProvider>().InSingletonScope().WithConstructorArgument("databasesProvider", new AllDatabasesProvider());
            Bind<ILinkableDatabasesService>().To<LinkableDatabasesCallbacks>().InSingletonScope();
        }
    }
}
