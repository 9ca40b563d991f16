using Ninject;

namespace ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions
{
    /// <summary>
    /// Resolves a service from the composition root's kernel, for code that is not built by the kernel.
    /// </summary>
    public static class ServiceLocator
    {
        public static T Get<T>()
        {
            return CompositionRoot.Kernel.Get<T>();
        }
    }
}
