/*
 * Registers with Ninject the stores and factories that persist linked databases, engine options,
 * commit messages, certificates, credentials and recent servers. Most bindings are singletons, so
 * every consumer in the kernel shares one instance; the linked-database persistent store and
 * project file utilities are built per request. Engine options are read on first request through
 * the IAppDataSettings bound in SqlSourceControlModule, which must already be in the kernel by
 * then.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Initialization
{
    using Ninject;
    using Ninject.Modules;
    using ZalriLio.SQLSourceControl.Engine;
    using ZalriLio.SQLSourceControl.Engine.Interfaces.ChangeNotification;
    using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
    using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
    using ZalriLio.SQLSourceControl.Engine.Utils.IO;
    using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
    using ZalriLio.SQLSourceControl.ProductInformation;
    using ZalriLio.Vcs.Common;
    using ZalriLio.Vcs.Common.Common;
    using ZalriLio.Vcs.Common.Svn;
    using ZalriLio.Vcs.Common.Tfs;
    using System;

    class PersistenceModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IPersistentStoreFactory>()
                .To<PersistentStoreFactory>()
                .InSingletonScope();

            // No scope is set, so each resolution asks the singleton factory again; the file name
            // matches the one given to LinkedDatabaseStore below.
            Bind<IPersistentStore<LinkedDatabaseStoreSerializable>>()
                .ToMethod(c => c.Kernel.Get<IPersistentStoreFactory>().Get<LinkedDatabaseStoreSerializable>("LinkedDatabases.xml", "LinkedDatabaseStore"));

            Bind<ILinkedDatabaseStore>()
                .To<LinkedDatabaseStore>()
                .InSingletonScope()
                .WithConstructorArgument("fileName", "LinkedDatabases.xml");

            // One singleton EngineOptions serves all four interfaces, so a change made through one
            // is seen through the others.
            Bind<IEngineOptions, Vcs.Definitions.Interfaces.IVcsOptions, IDatabasePollingOptions, EngineOptions>()
                .ToMethod<EngineOptions>(x => new Func<EngineOptions>(() =>
                    Options.Load<EngineOptions>(Engine.Utils.NinjectExtensions.ServiceLocator.Get<IAppDataSettings>())).Invoke())
                .InSingletonScope();

            Bind<IProjectFileUtils>()
                .To<ProjectFileUtils>();

            Bind<ILinkedDatabaseFactory>()
                .To<LinkedDatabaseFactory>()
                .InSingletonScope();

            Bind<IWorkspaceLockHandlerFactory>()
                .To<WorkSpaceLockHandlerFactory>()
                .InSingletonScope();

            // The stores below come from PersistenceManager factory methods and are built once, on
            // first request.
            Bind<ICommitMessagesStore>()
                .ToMethod<CommitMessagesStore>(_ => PersistenceManager.CommitMessagesStoreFactory())
                .InSingletonScope();
            Bind<ApprovedHttpsCertificatesStore>()
                .ToMethod(_ => PersistenceManager.ApprovedHttpsCertificatesStoreFactory())
                .InSingletonScope();
            Bind<ICredentialsStore>()
                .ToMethod(_ => PersistenceManager.CredentialsStoreFactory())
                .InSingletonScope();
            Bind<SvnRecentScriptFolderServersStore>()
                .ToMethod(_ => PersistenceManager.SvnRecentScriptFolderServersStoreFactory())
                .InSingletonScope();
            Bind<TfsRecentServersStore>()
                .ToMethod(_ => PersistenceManager.TfsRecentServersStoreFactory())
                .InSingletonScope();
            // Resolving either the interface or the concrete type yields the same watcher.
            Bind<IStoreWatcher, StoreWatcher>()
                .To<StoreWatcher>()
                .InSingletonScope();
        }
    }
}
