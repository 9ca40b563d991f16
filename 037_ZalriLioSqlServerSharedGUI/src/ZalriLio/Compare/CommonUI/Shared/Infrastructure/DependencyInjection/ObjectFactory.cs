using System.Linq;
using Ninject;
using Ninject.Activation;
using Ninject.Activation.Strategies;
using Ninject.Modules;
using Ninject.Syntax;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Utils;

namespace ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection
{
    /// <summary>
    /// The application's one kernel. Every instance it builds or injects that listens for messages
    /// is registered with the event aggregator.
    /// </summary>
    public static class ObjectFactory
    {
        private static readonly IKernel s_Kernel = CreateKernel();

        private static IKernel CreateKernel()
        {
            var kernel = new StandardKernel();
            kernel.Components.Add<IActivationStrategy, ListenerActivationStrategy>();
            kernel.Bind<IEventAggregator>().To<EventAggregator>().InSingletonScope();
            kernel.Bind<IFileNameSanitizer>().To<FileNameSanitizer>().InSingletonScope();
            return kernel;
        }

        public static IKernel Kernel => s_Kernel;

        public static void Load(params INinjectModule[] modules)
        {
            s_Kernel.Load(modules);
        }

        public static IBindingToSyntax<T> Bind<T>()
        {
            return s_Kernel.Bind<T>();
        }

        public static T Get<T>()
        {
            return s_Kernel.Get<T>();
        }

        /// <summary>Sets the [Inject] members of an object built elsewhere, such as a control.</summary>
        public static void Inject(object instance)
        {
            s_Kernel.Inject(instance);
            RegisterListener(instance);
        }

        internal static void RegisterListener(object instance)
        {
            if (instance is IEventAggregator || !EventAggregator.MessageTypesOf(instance).Any())
                return;
            s_Kernel.Get<IEventAggregator>().AddListener(instance);
        }

        private class ListenerActivationStrategy : ActivationStrategy
        {
            public override void Activate(IContext context, InstanceReference reference)
            {
                RegisterListener(reference.Instance);
            }
        }
    }
}
