/*
 * Registers the Ninject bindings for the version file, version providers, version store and
 * welcome window, plus the onboarding version source. LatestVersionStore and WelcomeWindow each
 * take two IVersionProvider parameters, so they are built by factory methods that pass the latest
 * and current providers explicitly in the right order. IFile and IWelcomeWindowProvider are
 * resolved from the kernel, so they must be bound there for these factories to succeed.
 */
using ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding;
using ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Welcome;
using ZalriLio.SqlPrompt.Core.IO.FileSystem;
using Ninject;
using Ninject.Modules;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness
{
    public sealed class ValueAwarenessModule : NinjectModule
    {
        public override void Load()
        {
            InitialiseWelcomeWindow();
            InitialiseOnboarding();
        }

        private void InitialiseWelcomeWindow()
        {
            // The factory runs on each resolve, and it always points at the path for the current
            // major version.
            Kernel.Bind<LatestVersionFilePath>().ToMethod(_ => new LatestVersionFilePath(LatestVersionFilePaths.CurrentMajorVersionPath));
            Kernel.Bind<ProductVersionComparer>().ToSelf();
            Kernel.Bind<LatestVersionProvider>().ToSelf();
            Kernel.Bind<CurrentVersionProvider>().ToSelf();
            // Resolves the concrete providers by type rather than by interface, so the latest
            // provider fills the first parameter and the current provider fills the second.
            Kernel.Bind<LatestVersionStore>().ToMethod(context =>
            {
                var latestVersionProvider = context.Kernel.Get<LatestVersionProvider>();
                var currentVersionProvider = context.Kernel.Get<CurrentVersionProvider>();
                var file = context.Kernel.Get<IFile>();
                var filePath = context.Kernel.Get<LatestVersionFilePath>();
                return new LatestVersionStore(latestVersionProvider, currentVersionProvider, file, filePath);
            });
            Kernel.Bind<WelcomeWindow>().ToMethod(context =>
            {
                var welcomeWindowProvider = context.Kernel.Get<IWelcomeWindowProvider>();
                var latestVersionProvider = context.Kernel.Get<LatestVersionProvider>();
                var currentVersionProvider = context.Kernel.Get<CurrentVersionProvider>();
                var productVersionComparer = context.Kernel.Get<ProductVersionComparer>();
                return new WelcomeWindow(welcomeWindowProvider, latestVersionProvider, currentVersionProvider, productVersionComparer);
            });
        }

        private void InitialiseOnboarding()
        {
            // This conditional binding only applies when the target is OnboardingWindow, so its
            // IVersionProvider parameter receives the file-based latest version.
            Kernel.Bind<IVersionProvider>().To<LatestVersionProvider>().WhenInjectedInto<OnboardingWindow>();
        }
    }
}
