using Ninject;
using Ninject.Components;
using Ninject.Modules;

namespace ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions
{
    /// <summary>
    /// The one kernel of the add-in: Reset starts a new one, modules and components are added to it,
    /// ServiceLocator resolves from it.
    /// </summary>
    public static class CompositionRoot
    {
        private static readonly object s_Lock = new object();
        private static IKernel s_Kernel = new StandardKernel();

        internal static IKernel Kernel
        {
            get { lock (s_Lock) return s_Kernel; }
        }

        public static void Reset()
        {
            IKernel old;
            lock (s_Lock)
            {
                old = s_Kernel;
                s_Kernel = new StandardKernel();
            }
            old.Dispose();
        }

        public static void AddComponent<TComponent, TImplementation>()
            where TComponent : INinjectComponent
            where TImplementation : TComponent, INinjectComponent
        {
            Kernel.Components.Add<TComponent, TImplementation>();
        }

        public static void LoadModules(params INinjectModule[] modules)
        {
            Kernel.Load(modules);
        }

        public static void Dispose()
        {
            Kernel.Dispose();
        }
    }
}
