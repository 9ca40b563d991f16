using Ninject;
using Ninject.Modules;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.Compare;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.MigrationBlocks;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.Migrations.MigrationBlocks;

namespace ZalriLio.SQLSourceControl.Engine.Ninject
{
    /// <summary>
    /// The engine's services, as their callers take them (written from the callers): the controller
    /// (the view controller, the database view controller, the dialog launcher); the compare
    /// engine's work and options (the migration scripts' generator and dependency check); the
    /// migration scripts' local changes and registrar; the pre/post-deployment scripts' locations;
    /// the database-model builder; the databases' wait handles (the main pane); the change-set
    /// mapper and the conflict-resolution store factory (the task controllers); the filter types
    /// (the filter window).
    /// </summary>
    internal class EngineModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IController>().To<Controller>().InSingletonScope();
            // The controller changes links through the store the persistence module binds.
            Bind<IEditableLinkedDatabaseStore>().ToMethod(c => (IEditableLinkedDatabaseStore)c.Kernel.Get<ILinkedDatabaseStore>());
            Bind<ICompareWorkFactory>().To<CompareWorkFactory>();
            Bind<ICompareOptionsFactory>().To<CompareOptionsFactory>();
            Bind<IMigrationBlocksLocalChangesController>().To<MigrationBlocksLocalChangesController>();
            Bind<IMigrationBlocksRegistrar>().To<MigrationBlocksRegistrar>();
            Bind<IPrePostScriptLocations>().To<PrePostScriptLocations>();
            Bind<IDatabaseModelBuilder>().To<DatabaseModelBuilder>();
            Bind<IDatabaseEventWaitHandleStore>().To<DatabaseEventWaitHandleStore>().InSingletonScope();
            Bind<IChangeSetMapper>().To<ChangeSetMapper>();
            Bind<Diff.ConflictResolutionStores.IConflictResolutionStoreFactory>().To<Diff.ConflictResolutionStores.ConflictResolutionStoreFactory>().InSingletonScope();
            Bind<Interfaces.Comparison.TwoDatabase.Filters.IFilterTypeFactory>().To<CompareEngineImpl.SocEngine.Filtering.FilterTypeFactory>();
        }
    }
}
