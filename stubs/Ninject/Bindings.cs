// Stands in for the Ninject dependency-injection library (outside code, not served here):
// bindings and constructor arguments.
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject.Activation;
using Ninject.Parameters;

namespace Ninject.Parameters
{
    public interface IParameter
    {
        string Name { get; }
    }

    /// <summary>A value given to the constructor parameter of this name.</summary>
    public class ConstructorArgument : IParameter
    {
        public ConstructorArgument(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }
}

namespace Ninject.Planning.Bindings
{
    /// <summary>One service registered with the kernel, and the configuration that builds it.</summary>
    public interface IBinding
    {
        Type Service { get; }
    }

    internal sealed class Binding : IBinding
    {
        internal Binding(Type service, BindingConfiguration configuration, bool isImplicit)
        {
            Service = service;
            Configuration = configuration;
            IsImplicit = isImplicit;
        }

        public Type Service { get; private set; }

        internal BindingConfiguration Configuration { get; private set; }

        internal bool IsImplicit { get; private set; }
    }

    /// <summary>How instances are made: shared by all the services of one Bind call.</summary>
    internal sealed class BindingConfiguration
    {
        private readonly object m_Lock = new object();
        private bool m_Created;
        private object m_Instance;

        internal BindingConfiguration(IEnumerable<Type> services)
        {
            ServiceNames = string.Join(", ", services.Select(t => t.FullName));
            Parameters = new List<ConstructorArgument>();
        }

        internal string ServiceNames { get; private set; }

        internal Type Implementation { get; set; }

        internal Func<IContext, object> Callback { get; set; }

        /// <summary>Tests the type the instance is injected into (null for a direct request).</summary>
        internal Func<Type, bool> Condition { get; set; }

        internal bool IsSingleton { get; set; }

        internal bool IsConstant { get; set; }

        internal List<ConstructorArgument> Parameters { get; private set; }

        internal bool Activated { get; set; }

        internal object Lock
        {
            get { return m_Lock; }
        }

        internal bool TryGetInstance(out object instance)
        {
            instance = m_Instance;
            return m_Created;
        }

        internal void SetInstance(object instance)
        {
            m_Instance = instance;
            m_Created = true;
        }

        internal object TakeInstance()
        {
            object instance = m_Instance;
            m_Instance = null;
            m_Created = false;
            return instance;
        }
    }
}
