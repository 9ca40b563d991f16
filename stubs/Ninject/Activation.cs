// Stands in for the Ninject dependency-injection library (outside code, not served here):
// the activation context, providers, instance references and activation strategies.
using System;
using Ninject.Components;

namespace Ninject.Activation
{
    /// <summary>What a provider or factory method is given when it is asked for an instance.</summary>
    public interface IContext
    {
        IKernel Kernel { get; }
    }

    /// <summary>Creates instances of a type for a binding set up with ToProvider.</summary>
    public interface IProvider
    {
        Type Type { get; }

        object Create(IContext context);
    }

    public interface IProvider<T> : IProvider
    {
    }

    /// <summary>Holds the instance being activated.</summary>
    public class InstanceReference
    {
        public object Instance { get; set; }

        public void IfInstanceIs<T>(Action<T> action)
        {
            if (Instance is T)
                action((T)Instance);
        }
    }
}

namespace Ninject.Activation.Strategies
{
    /// <summary>A step run on every instance the kernel activates, after it is built and injected.</summary>
    public interface IActivationStrategy : INinjectComponent
    {
        void Activate(IContext context, InstanceReference reference);
    }

    public abstract class ActivationStrategy : IActivationStrategy
    {
        public virtual void Activate(IContext context, InstanceReference reference)
        {
        }
    }
}

namespace Ninject.Components
{
    public interface INinjectComponent
    {
    }

    /// <summary>The kernel's components, such as the activation strategies it runs.</summary>
    public interface IComponentContainer
    {
        void Add<TComponent, TImplementation>()
            where TComponent : INinjectComponent
            where TImplementation : TComponent, INinjectComponent;
    }
}
