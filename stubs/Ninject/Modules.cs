// Stands in for the Ninject dependency-injection library (outside code, not served here):
// modules, which add their bindings to the kernel they are loaded into.
using System;
using Ninject.Syntax;

namespace Ninject.Modules
{
    public interface INinjectModule
    {
        string Name { get; }

        void OnLoad(IKernel kernel);
    }

    /// <summary>A set of bindings; Load runs once, when the module is loaded into a kernel.</summary>
    public abstract class NinjectModule : INinjectModule, IBindingRoot
    {
        public IKernel Kernel { get; private set; }

        public virtual string Name
        {
            get { return GetType().FullName; }
        }

        public void OnLoad(IKernel kernel)
        {
            if (kernel == null)
                throw new ArgumentNullException("kernel");
            Kernel = kernel;
            Load();
        }

        public abstract void Load();

        public IBindingToSyntax<T> Bind<T>()
        {
            return RequireKernel().Bind<T>();
        }

        public IBindingToSyntax<T1, T2> Bind<T1, T2>()
        {
            return RequireKernel().Bind<T1, T2>();
        }

        public IBindingToSyntax<T1, T2, T3> Bind<T1, T2, T3>()
        {
            return RequireKernel().Bind<T1, T2, T3>();
        }

        public IBindingToSyntax<T1, T2, T3, T4> Bind<T1, T2, T3, T4>()
        {
            return RequireKernel().Bind<T1, T2, T3, T4>();
        }

        private IKernel RequireKernel()
        {
            if (Kernel == null)
                throw new InvalidOperationException("The module " + Name + " is not loaded into a kernel.");
            return Kernel;
        }
    }
}
