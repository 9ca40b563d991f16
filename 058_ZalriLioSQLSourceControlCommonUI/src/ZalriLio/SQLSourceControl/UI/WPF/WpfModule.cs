using Ninject.Modules;

namespace ZalriLio.SQLSourceControl.UI.WPF
{
    /// <summary>
    /// The WPF views' services (written from the composition that loads it; the tabs' view models are built by WinFormsTabFactory).
    /// </summary>
    internal class WpfModule : NinjectModule
    {
        public override void Load()
        {
            // Nothing in the build takes a WPF service through the container.
        }
    }
}
