/*
 * Holds service bindings to create, drop and alter, all three taking the constructor's
 * caseSensitive flag, plus a dictionary pairing bindings.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class ServiceBindingsChanges
    {
        public ServiceBindings ServiceBindingsToCreate { get; private set; }
        public ServiceBindings ServiceBindingsToDrop { get; private set; }
        public ServiceBindings ServiceBindingsToAlter { get; private set; }

        /// <summary>
        /// Keys compare by ServiceBinding's own equality because no comparer is passed; Add on an
        /// existing key throws, while the indexer replaces the value.
        /// </summary>
        public Dictionary<ServiceBinding, ServiceBinding> ServiceBindingTargets { get; private set; }

        public ServiceBindingsChanges(bool caseSensitive)
        {
            ServiceBindingsToCreate = new ServiceBindings(caseSensitive);
            ServiceBindingsToDrop = new ServiceBindings(caseSensitive);
            ServiceBindingsToAlter = new ServiceBindings(caseSensitive);

            ServiceBindingTargets = new Dictionary<ServiceBinding, ServiceBinding>();
        }
    }
}
