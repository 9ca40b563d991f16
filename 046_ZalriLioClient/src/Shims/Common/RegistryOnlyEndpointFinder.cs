/*
 * Supplies the client's endpoint address from the WCF endpoint string read through the registry
 * provider. The string is read once at construction, where finding it or not is logged, and read
 * again on a lookup only while it is still null. So a value that appears later is picked up, but a
 * value that changes is not.
 */
using System;
using System.Net.Sockets;
using System.ServiceModel;
using Zalrilio.Client.Common;

namespace ZalriLio.Client.Shims.Common
{
    public sealed class RegistryOnlyEndpointFinder : IEndpointFinder
    {
        private string m_EndpointAddress;
        private readonly IMinimalRegistryProvider m_RegistryProvider;

        public RegistryOnlyEndpointFinder(IZalriLioClientLogger logger, IMinimalRegistryProvider registryProvider)
        {
            if (logger == null) { throw new ArgumentNullException("logger"); }
            if (registryProvider == null) { throw new ArgumentNullException("registryProvider"); }

            m_RegistryProvider = registryProvider;
            ReadRegistry();

            if(m_EndpointAddress != null)
            {
                logger.Info("Found client endpoint at " + m_EndpointAddress);
            }
            else
            {
                logger.Error("Client endpoint not specified in registry.");
            }

        }

        /// <summary>
        /// Reads (or re-reads) the registry value for the client's address.
        /// </summary>
        private void ReadRegistry()
        {
            m_EndpointAddress = m_RegistryProvider.GetWcfEndpoint();
        }

        public EndpointAddress GetBestEndpointAddress()
        {
            // Retrying only on null avoids a registry read on every call once a value is known.
            if(m_EndpointAddress == null)
            {
                ReadRegistry();
            }

            if(m_EndpointAddress == null)
            {
                return null;
            }

            // A new EndpointAddress is built on each call, so a malformed stored string makes this
            // constructor throw on every lookup.
            return new EndpointAddress(m_EndpointAddress);
        }
    }
}
