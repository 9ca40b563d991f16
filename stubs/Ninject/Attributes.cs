// Stands in for the Ninject dependency-injection library (outside code, not served here):
// the [Inject] attribute and the exception the kernel throws when it cannot activate a service.
using System;

namespace Ninject
{
    /// <summary>Marks a property to be set, or a constructor to be chosen, by the kernel.</summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class InjectAttribute : Attribute
    {
    }

    /// <summary>Thrown when a service cannot be resolved or activated.</summary>
    [Serializable]
    public class ActivationException : Exception
    {
        public ActivationException(string message) : base(message)
        {
        }

        public ActivationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
