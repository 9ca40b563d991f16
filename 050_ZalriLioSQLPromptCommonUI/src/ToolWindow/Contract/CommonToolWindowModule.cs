/*
 * Registers the tool-window services and the host factory with Ninject, each as one shared
 * instance per kernel, so all consumers get the same objects.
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
