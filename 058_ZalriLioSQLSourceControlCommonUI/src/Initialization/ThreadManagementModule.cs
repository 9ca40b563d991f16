/*
 * Registers transient bindings for thread pooling, status handling and delays, mapping status
 * handlers to the throttling factory and delays to thread sleeping.
 */
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;

namespace ZalriLio.SQLSourceControl.CommonUI.Initialization
{
    // ReSharper disable once UnusedMember.Global
    internal class ThreadManagementModule : global::Ninject.Modules.NinjectModule
    {
        public override void Load()
        {
            Bind<IThreadPool>().To<ThreadPool>();
            Bind<IStatusHandlerFactory>().To<ThrottlingStatusHandlerFactory>();
            Bind<IDelayer>().To<ThreadSleepDelayer>();
        }
    }
}
