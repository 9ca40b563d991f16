// Stands in for the Ninject dependency-injection library (outside code, not served here):
// the kernel, which holds the bindings, resolves constructor parameters and [Inject]
// properties, keeps singletons per binding, and runs the activation strategies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ninject.Activation;
using Ninject.Activation.Strategies;
using Ninject.Components;
using Ninject.Modules;
using Ninject.Parameters;
using Ninject.Planning.Bindings;
using Ninject.Syntax;

namespace Ninject
{
    public interface IResolutionRoot
    {
        /// <summary>Resolves one instance of the service; throws ActivationException if none or several bindings match.</summary>
        object Get(Type service);
    }

    public interface IKernel : IResolutionRoot, IBindingRoot, IDisposable
    {
        IComponentContainer Components { get; }

        void Load(IEnumerable<INinjectModule> modules);

        /// <summary>Sets the [Inject] properties of an instance built elsewhere.</summary>
        void Inject(object instance);
    }

    public static class ResolutionExtensions
    {
        public static T Get<T>(this IResolutionRoot root)
        {
            return (T)root.Get(typeof(T));
        }
    }

    public class StandardKernel : IKernel, IComponentContainer
    {
        private const int MaxDepth = 64;

        private readonly object m_Lock = new object();
        private readonly Dictionary<Type, List<Binding>> m_Bindings = new Dictionary<Type, List<Binding>>();
        private readonly Dictionary<string, INinjectModule> m_Modules = new Dictionary<string, INinjectModule>();
        private readonly List<IActivationStrategy> m_Strategies = new List<IActivationStrategy>();
        private readonly List<BindingConfiguration> m_Singletons = new List<BindingConfiguration>();
        private bool m_Disposed;

        public StandardKernel(params INinjectModule[] modules)
        {
            Load(modules);
        }

        public IComponentContainer Components
        {
            get { return this; }
        }

        void IComponentContainer.Add<TComponent, TImplementation>()
        {
            object component = Activator.CreateInstance(typeof(TImplementation), true);
            if (component is IActivationStrategy)
            {
                lock (m_Lock)
                    m_Strategies.Add((IActivationStrategy)component);
            }
        }

        public void Load(IEnumerable<INinjectModule> modules)
        {
            foreach (INinjectModule module in modules)
            {
                lock (m_Lock)
                {
                    INinjectModule existing;
                    if (m_Modules.TryGetValue(module.Name, out existing))
                        throw new NotSupportedException("Error loading module '" + module.GetType().FullName + "': another module (of type " + existing.GetType().FullName + ") with the same name has already been loaded.");
                    m_Modules.Add(module.Name, module);
                }
                module.OnLoad(this);
            }
        }

        public IBindingToSyntax<T> Bind<T>()
        {
            return AddBinding<T, object, object, object>(typeof(T));
        }

        public IBindingToSyntax<T1, T2> Bind<T1, T2>()
        {
            return AddBinding<T1, T2, object, object>(typeof(T1), typeof(T2));
        }

        public IBindingToSyntax<T1, T2, T3> Bind<T1, T2, T3>()
        {
            return AddBinding<T1, T2, T3, object>(typeof(T1), typeof(T2), typeof(T3));
        }

        public IBindingToSyntax<T1, T2, T3, T4> Bind<T1, T2, T3, T4>()
        {
            return AddBinding<T1, T2, T3, T4>(typeof(T1), typeof(T2), typeof(T3), typeof(T4));
        }

        private BindingBuilder<T1, T2, T3, T4> AddBinding<T1, T2, T3, T4>(params Type[] services)
        {
            var configuration = new BindingConfiguration(services);
            lock (m_Lock)
            {
                foreach (Type service in services)
                    BindingsOf(service).Add(new Binding(service, configuration, false));
            }
            return new BindingBuilder<T1, T2, T3, T4>(configuration);
        }

        private List<Binding> BindingsOf(Type service)
        {
            List<Binding> list;
            if (!m_Bindings.TryGetValue(service, out list))
            {
                list = new List<Binding>();
                m_Bindings.Add(service, list);
            }
            return list;
        }

        public object Get(Type service)
        {
            return Resolve(service, null, null, 0);
        }

        public void Inject(object instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");
            var context = new Context(this, instance.GetType(), null, null, 0);
            InjectProperties(context, instance);
        }

        /// <summary>The bindings that match a request into <paramref name="injectedInto"/>: explicit ones win over the
        /// implicit self-binding, conditional ones over plain ones.</summary>
        private List<Binding> MatchingBindings(Type service, Type injectedInto)
        {
            List<Binding> matching;
            lock (m_Lock)
            {
                List<Binding> list;
                if (!m_Bindings.TryGetValue(service, out list) || list.Count == 0)
                {
                    if (!IsSelfBindable(service))
                        return new List<Binding>();
                    var configuration = new BindingConfiguration(new[] { service });
                    configuration.Implementation = service;
                    configuration.Callback = context => ((Context)context).Build(service);
                    list = BindingsOf(service);
                    list.Add(new Binding(service, configuration, true));
                }
                matching = list.Where(b => b.Configuration.Callback != null &&
                    (b.Configuration.Condition == null || b.Configuration.Condition(injectedInto))).ToList();
            }
            if (matching.Any(b => !b.IsImplicit))
                matching = matching.Where(b => !b.IsImplicit).ToList();
            if (matching.Any(b => b.Configuration.Condition != null))
                matching = matching.Where(b => b.Configuration.Condition != null).ToList();
            return matching;
        }

        private static bool IsSelfBindable(Type service)
        {
            return !service.IsInterface && !service.IsAbstract && !service.IsValueType && service != typeof(string)
                && !service.ContainsGenericParameters && !typeof(Delegate).IsAssignableFrom(service);
        }

        private static Type ElementTypeOf(Type service)
        {
            if (service.IsArray)
                return service.GetElementType();
            if (service.IsGenericType)
            {
                Type definition = service.GetGenericTypeDefinition();
                if (definition == typeof(IEnumerable<>) || definition == typeof(ICollection<>) || definition == typeof(IList<>) || definition == typeof(List<>))
                    return service.GetGenericArguments()[0];
            }
            return null;
        }

        internal bool CanResolve(Type service, Type injectedInto)
        {
            if (ElementTypeOf(service) != null)
                return true;
            return MatchingBindings(service, injectedInto).Count > 0;
        }

        internal object Resolve(Type service, Type injectedInto, Context parent, int depth)
        {
            if (m_Disposed)
                throw new ObjectDisposedException(GetType().Name);
            if (depth > MaxDepth)
                throw new ActivationException("Error activating " + service.FullName + ": the dependency chain is too deep; a cyclical dependency is likely.");

            Type elementType = ElementTypeOf(service);
            if (elementType != null)
            {
                List<Binding> all = MatchingBindings(elementType, injectedInto);
                Array array = Array.CreateInstance(elementType, all.Count);
                for (int i = 0; i < all.Count; i++)
                    array.SetValue(Activate(all[i], injectedInto, parent, depth), i);
                if (service.IsArray || service.GetGenericTypeDefinition() != typeof(List<>))
                    return array;
                var list = (IList)Activator.CreateInstance(service);
                foreach (object item in array)
                    list.Add(item);
                return list;
            }

            List<Binding> bindings = MatchingBindings(service, injectedInto);
            if (bindings.Count == 0)
                throw new ActivationException("Error activating " + service.FullName + ": no matching bindings are available, and the type is not self-bindable." + DescribePath(parent));
            if (bindings.Count > 1)
                throw new ActivationException("Error activating " + service.FullName + ": more than one matching bindings are available." + DescribePath(parent));
            return Activate(bindings[0], injectedInto, parent, depth);
        }

        private static string DescribePath(Context parent)
        {
            var path = new List<string>();
            for (Context c = parent; c != null; c = c.Parent)
                path.Add(c.Service.FullName);
            return path.Count == 0 ? string.Empty : " Injected into: " + string.Join(" <- ", path);
        }

        private object Activate(Binding binding, Type injectedInto, Context parent, int depth)
        {
            BindingConfiguration configuration = binding.Configuration;
            for (Context c = parent; c != null; c = c.Parent)
            {
                if (c.Configuration == configuration)
                    throw new ActivationException("Error activating " + binding.Service.FullName + ": a cyclical dependency was detected." + DescribePath(parent));
            }

            var context = new Context(this, binding.Service, configuration, parent, depth);
            if (!configuration.IsSingleton)
            {
                object instance = configuration.Callback(context);
                if (configuration.IsConstant)
                {
                    lock (configuration.Lock)
                    {
                        if (configuration.Activated)
                            return instance;
                        configuration.Activated = true;
                    }
                }
                RunStrategies(context, instance);
                return instance;
            }

            lock (configuration.Lock)
            {
                object instance;
                if (configuration.TryGetInstance(out instance))
                    return instance;
                instance = configuration.Callback(context);
                configuration.SetInstance(instance);
                lock (m_Lock)
                    m_Singletons.Add(configuration);
                RunStrategies(context, instance);
                return instance;
            }
        }

        private void RunStrategies(Context context, object instance)
        {
            if (instance == null)
                return;
            IActivationStrategy[] strategies;
            lock (m_Lock)
                strategies = m_Strategies.ToArray();
            var reference = new InstanceReference { Instance = instance };
            foreach (IActivationStrategy strategy in strategies)
                strategy.Activate(context, reference);
        }

        /// <summary>Sets each public writable property marked [Inject] from the kernel.</summary>
        internal void InjectProperties(Context context, object instance)
        {
            Type type = instance.GetType();
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.IsDefined(typeof(InjectAttribute), true))
                    continue;
                MethodInfo setter = property.GetSetMethod();
                if (setter == null)
                    continue;
                object value = Resolve(property.PropertyType, type, context, context.Depth + 1);
                property.SetValue(instance, value, null);
            }
        }

        public void Dispose()
        {
            if (m_Disposed)
                return;
            m_Disposed = true;
            List<BindingConfiguration> singletons;
            lock (m_Lock)
            {
                singletons = m_Singletons.ToList();
                m_Singletons.Clear();
            }
            singletons.Reverse();
            foreach (BindingConfiguration configuration in singletons)
            {
                object instance;
                lock (configuration.Lock)
                    instance = configuration.TakeInstance();
                var disposable = instance as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }
    }
}

namespace Ninject.Activation
{
    /// <summary>One activation: the service asked for, its binding, and the activation it is injected into.</summary>
    internal sealed class Context : IContext
    {
        private readonly StandardKernel m_Kernel;

        internal Context(StandardKernel kernel, Type service, BindingConfiguration configuration, Context parent, int depth)
        {
            m_Kernel = kernel;
            Service = service;
            Configuration = configuration;
            Parent = parent;
            Depth = depth;
        }

        public IKernel Kernel
        {
            get { return m_Kernel; }
        }

        internal Type Service { get; private set; }

        internal BindingConfiguration Configuration { get; private set; }

        internal Context Parent { get; private set; }

        internal int Depth { get; private set; }

        /// <summary>
        /// Builds <paramref name="implementation"/> through the public constructor marked [Inject], or else
        /// the one with the most parameters that can all be resolved, then sets its [Inject] properties.
        /// </summary>
        internal object Build(Type implementation)
        {
            List<ConstructorArgument> arguments = Configuration != null ? Configuration.Parameters : new List<ConstructorArgument>();
            ConstructorInfo[] constructors = implementation.GetConstructors(BindingFlags.Public | BindingFlags.Instance);
            if (constructors.Length == 0)
                throw new ActivationException("Error activating " + implementation.FullName + ": the type has no public constructor.");

            ConstructorInfo chosen = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), true));
            if (chosen == null)
            {
                int best = -1;
                foreach (ConstructorInfo constructor in constructors)
                {
                    ParameterInfo[] parameters = constructor.GetParameters();
                    bool resolvable = parameters.All(p => arguments.Any(a => a.Name == p.Name) || p.HasDefaultValue
                        || m_Kernel.CanResolve(p.ParameterType, implementation));
                    if (resolvable && parameters.Length > best)
                    {
                        best = parameters.Length;
                        chosen = constructor;
                    }
                }
                if (chosen == null)
                    chosen = constructors.OrderByDescending(c => c.GetParameters().Length).First();
            }

            ParameterInfo[] targets = chosen.GetParameters();
            var values = new object[targets.Length];
            for (int i = 0; i < targets.Length; i++)
            {
                ParameterInfo target = targets[i];
                ConstructorArgument argument = arguments.FirstOrDefault(a => a.Name == target.Name);
                if (argument != null)
                    values[i] = argument.Value;
                else if (target.HasDefaultValue && !m_Kernel.CanResolve(target.ParameterType, implementation))
                    values[i] = target.DefaultValue;
                else
                    values[i] = m_Kernel.Resolve(target.ParameterType, implementation, this, Depth + 1);
            }

            object instance;
            try
            {
                instance = chosen.Invoke(values);
            }
            catch (TargetInvocationException ex)
            {
                throw new ActivationException("Error activating " + implementation.FullName + ": its constructor threw " + ex.InnerException.GetType().Name + ": " + ex.InnerException.Message, ex.InnerException);
            }
            m_Kernel.InjectProperties(this, instance);
            return instance;
        }
    }
}
