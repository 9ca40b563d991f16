using Ninject;
using Ninject.Modules;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Ninject
{
    /// <summary>
    /// The engine's controller, which the view controller, the database view controller and the
    /// dialog launcher take (written from the callers).
    /// </summary>
    internal class EngineModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IController>().To<Controller>().InSingletonScope();
            // The controller changes links through the store the persistence module binds.
            Bind<IEditableLinkedDatabaseStore>().ToMethod(c => (IEditableLinkedDatabaseStore)c.Kernel.Get<ILinkedDatabaseStore>());
        }
    }
}
