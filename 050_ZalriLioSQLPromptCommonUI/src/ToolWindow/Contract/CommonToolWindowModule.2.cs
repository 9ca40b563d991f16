/*
 * Registers the tool window services and the host factory with Ninject as singletons, so each
 * kernel shares one instance of each.
 */
using Ninject.Modules;
using ZalriLio.SqlPrompt.Core.ToolWindow;

namespace ZalriLio.SQLPrompt.CommonUI.ToolWindow.Contract
{
    public sealed class CommonToolWindowModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IToolWindowService>().To<ToolWindowService>().InSingletonScope();
            Bind<IToolWindowAddinService>().To<ToolWindowAddinService>().InSingletonScope();
            Bind<AddinControlHostFactory>().ToSelf().InSingletonScope();
        }
    }
}
