/*
 * Registers the startup and version services with Ninject. Because IVersionProvider is bound to
 * LatestVersionProvider, any constructor that asks for two IVersionProvider arguments would
 * receive the latest-version provider twice. LatestVersionStore and WelcomeWindow are therefore
 * built by hand, so the latest and current providers each land in their own argument position.
 */
using Ninject;
using Ninject.Modules;
using ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Welcome;
using ZalriLio.SqlPrompt.Core.IO.FileSystem;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness;

public sealed class ValueAwarenessModule : NinjectModule
{
    public override void Load()
    {
        Bind<IVersionProvider>().To<LatestVersionProvider>();
        Bind<LatestVersionStore>()
            .ToMethod(context =>
            {
                var latestVersionProvider = context.Kernel.Get<LatestVersionProvider>();
                var currentVersionProvider = context.Kernel.Get<CurrentVersionProvider>();
                var file = context.Kernel.Get<IFile>();
                var latestVersionFilePath = context.Kernel.Get<LatestVersionFilePath>();
                return new LatestVersionStore(latestVersionProvider, currentVersionProvider, file, latestVersionFilePath);
            });
        // Argument order matters here: swapping the two providers would swap which version
        // WelcomeWindow treats as latest and which as current.
        Bind<WelcomeWindow>()
            .ToMethod(context =>
            {
                var welcomeWindowProvider = context.Kernel.Get<IWelcomeWindowProvider>();
                var latestVersionProvider = context.Kernel.Get<LatestVersionProvider>();
                var currentVersionProvider = context.Kernel.Get<CurrentVersionProvider>();
                var productVersionComparer = context.Kernel.Get<ProductVersionComparer>();
                return new WelcomeWindow(welcomeWindowProvider, latestVersionProvider, currentVersionProvider, productVersionComparer);
            });

        Bind<IValueAwarenessStartup>().To<ValueAwarenessStartup>();
    }
}
