using Ninject.Modules;

namespace ZalriLio.SQLSourceControl.Analytics.Ninject
{
    /// <summary>
    /// The add-in's usage analytics: one client, which the screens and prompts report through
    /// (written from the callers), and the in-product notifications' tracker (a plain stand-in).
    /// </summary>
    internal class AnalyticsModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IUsageReporter, Client>().To<Client>().InSingletonScope();
            Bind<Notifications.IActiveNotificationTracker>().To<Notifications.ActiveNotificationTracker>().InSingletonScope();
        }
    }
}
