using Ninject.Modules;

namespace ZalriLio.SQLSourceControl.UI.Services
{
    /// <summary>
    /// The UI services shared by the hosts (written from the composition that loads it: the global options service the main pane takes and the comparison options the setup tab takes; the run-time and compare modules bind the process service themselves).
    /// </summary>
    internal class UIServicesModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IGlobalOptionsService>().To<GlobalOptionsService>().InSingletonScope();
            Bind<ComparisonOptions.IComparisonOptionsService>().To<ComparisonOptions.ComparisonOptionsService>();
        }
    }
}
