// Stands in for the Ninject dependency-injection library (outside code, not served here):
// the fluent binding syntax (Bind<>().To<>()/ToSelf/ToConstant/ToMethod/ToProvider,
// InSingletonScope, WhenInjectedInto, WithConstructorArgument).
using System;
using Ninject.Activation;
using Ninject.Parameters;
using Ninject.Planning.Bindings;

namespace Ninject.Syntax
{
    public interface IBindingRoot
    {
        IBindingToSyntax<T> Bind<T>();

        IBindingToSyntax<T1, T2> Bind<T1, T2>();

        IBindingToSyntax<T1, T2, T3> Bind<T1, T2, T3>();

        IBindingToSyntax<T1, T2, T3, T4> Bind<T1, T2, T3, T4>();
    }

    public interface IBindingWithSyntax<T>
    {
        IBindingWithSyntax<T> WithConstructorArgument(string name, object value);
    }

    public interface IBindingInSyntax<T> : IBindingWithSyntax<T>
    {
        IBindingWithSyntax<T> InSingletonScope();
    }

    public interface IBindingWhenInSyntax<T> : IBindingInSyntax<T>
    {
        IBindingInSyntax<T> WhenInjectedInto<TParent>();
    }

    public interface IBindingToSyntax<T>
    {
        IBindingWhenInSyntax<T> To<TImplementation>() where TImplementation : T;

        IBindingWhenInSyntax<T> ToSelf();

        IBindingWhenInSyntax<T> ToConstant(T value);

        IBindingWhenInSyntax<T> ToMethod(Func<IContext, T> method);

        IBindingWhenInSyntax<T> ToMethod<TImplementation>(Func<IContext, TImplementation> method) where TImplementation : T;

        IBindingWhenInSyntax<T> ToProvider<TProvider>() where TProvider : IProvider;
    }

    public interface IBindingToSyntax<T1, T2>
    {
        IBindingWhenInSyntax<T1> To<TImplementation>() where TImplementation : T1, T2;

        IBindingWhenInSyntax<T1> ToConstant<TImplementation>(TImplementation value) where TImplementation : T1, T2;

        IBindingWhenInSyntax<T1> ToMethod<TImplementation>(Func<IContext, TImplementation> method) where TImplementation : T1, T2;
    }

    public interface IBindingToSyntax<T1, T2, T3>
    {
        IBindingWhenInSyntax<T1> To<TImplementation>() where TImplementation : T1, T2, T3;

        IBindingWhenInSyntax<T1> ToMethod<TImplementation>(Func<IContext, TImplementation> method) where TImplementation : T1, T2, T3;
    }

    public interface IBindingToSyntax<T1, T2, T3, T4>
    {
        IBindingWhenInSyntax<T1> To<TImplementation>() where TImplementation : T1, T2, T3, T4;

        IBindingWhenInSyntax<T1> ToMethod<TImplementation>(Func<IContext, TImplementation> method) where TImplementation : T1, T2, T3, T4;
    }

    /// <summary>
    /// Fills one binding configuration, shared by every service of a Bind call, so a singleton
    /// scope set here yields one instance for all of them.
    /// </summary>
    internal sealed class BindingBuilder<T1, T2, T3, T4> : IBindingToSyntax<T1>, IBindingToSyntax<T1, T2>,
        IBindingToSyntax<T1, T2, T3>, IBindingToSyntax<T1, T2, T3, T4>, IBindingWhenInSyntax<T1>
    {
        private readonly BindingConfiguration m_Configuration;

        internal BindingBuilder(BindingConfiguration configuration)
        {
            m_Configuration = configuration;
        }

        private IBindingWhenInSyntax<T1> ToType(Type implementation)
        {
            if (implementation.IsInterface || implementation.IsAbstract)
                throw new ActivationException("Cannot bind " + m_Configuration.ServiceNames + " to " + implementation.FullName + ": an interface or abstract type cannot be built.");
            m_Configuration.Implementation = implementation;
            m_Configuration.Callback = context => ((Context)context).Build(implementation);
            return this;
        }

        private IBindingWhenInSyntax<T1> ToCallback(Func<IContext, object> callback)
        {
            m_Configuration.Callback = callback;
            return this;
        }

        IBindingWhenInSyntax<T1> IBindingToSyntax<T1>.To<TImplementation>() { return ToType(typeof(TImplementation)); }
        IBindingWhenInSyntax<T1> IBindingToSyntax<T1, T2>.To<TImplementation>() { return ToType(typeof(TImplementation)); }
        IBindingWhenInSyntax<T1> IBindingToSyntax<T1, T2, T3>.To<TImplementation>() { return ToType(typeof(TImplementation)); }
        IBindingWhenInSyntax<T1> IBindingToSyntax<T1, T2, T3, T4>.To<TImplementation>() { return ToType(typeof(TImplementation)); }

        public IBindingWhenInSyntax<T1> ToSelf()
        {
            return ToType(typeof(T1));
        }

        public IBindingWhenInSyntax<T1> ToConstant(T1 value)
        {
            m_Configuration.IsConstant = true;
            return ToCallback(context => value);
        }

        IBindingWhenInSyntax<T1> IBindingToSyntax<T1, T2>.ToConstant<TImplementation>(TImplementation value)
        {
            m_Configuration.IsConstant = true;
            return ToCallback(context => value);
        }

        public IBindingWhenInSyntax<T1> ToMethod(Func<IContext, T1> method)
        {
            return ToCallback(context => method(context));
        }

        IBindingWhenInSyntax<T1> IBindingToSyntax<T1>.ToMethod<TImplementation>(Func<IContext, TImplementation> method) { return ToCallback(context => method(context)); }
        IBindingWhenInSyntax<T1> IBindingToSyntax<T1, T2>.ToMethod<TImplementation>(Func<IContext, TImplementation> method) { return ToCallback(context => method(context)); }
        IBindingWhenInSyntax<T1> IBindingToSyntax<T1, T2, T3>.ToMethod<TImplementation>(Func<IContext, TImplementation> method) { return ToCallback(context => method(context)); }
        IBindingWhenInSyntax<T1> IBindingToSyntax<T1, T2, T3, T4>.ToMethod<TImplementation>(Func<IContext, TImplementation> method) { return ToCallback(context => method(context)); }

        public IBindingWhenInSyntax<T1> ToProvider<TProvider>() where TProvider : IProvider
        {
            return ToCallback(context => context.Kernel.Get<TProvider>().Create(context));
        }

        public IBindingInSyntax<T1> WhenInjectedInto<TParent>()
        {
            Type parent = typeof(TParent);
            m_Configuration.Condition = injectedInto => injectedInto != null && parent.IsAssignableFrom(injectedInto);
            return this;
        }

        public IBindingWithSyntax<T1> InSingletonScope()
        {
            m_Configuration.IsSingleton = true;
            return this;
        }

        public IBindingWithSyntax<T1> WithConstructorArgument(string name, object value)
        {
            m_Configuration.Parameters.Add(new ConstructorArgument(name, value));
            return this;
        }
    }
}
