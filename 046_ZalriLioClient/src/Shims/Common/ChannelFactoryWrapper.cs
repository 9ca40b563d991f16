/*
 * Adapts a WCF ChannelFactory<T> to the IChannelFactory<T> interface by forwarding Endpoint, Close
 * and CreateChannel straight to the wrapped factory, so callers depend only on the interface and
 * can be given a substitute. The wrapped factory is required at construction and kept for the
 * wrapper's lifetime.
 */
using System;
using System.ServiceModel.Description;
using ZalriLio.Client.Plugins.Common;

namespace ZalriLio.Client.Shims.Common
{
    public class ChannelFactoryWrapper<T> : IChannelFactory<T>
        where T : IBasePluginEndpoint
    {
        private readonly System.ServiceModel.ChannelFactory<T> m_UnderlyingChannelFactory;

        public ChannelFactoryWrapper(System.ServiceModel.ChannelFactory<T> UnderlyingChannelFactory)
        {
            if (UnderlyingChannelFactory == null)
            {
                // Rejecting null here lets every forwarding member use the factory without further
                // checks.
                throw new ArgumentNullException("UnderlyingChannelFactory");
            }
            m_UnderlyingChannelFactory = UnderlyingChannelFactory;
        }

        public ServiceEndpoint Endpoint
        {
            get { return m_UnderlyingChannelFactory.Endpoint; }
        }

        public void Close()
        {
            m_UnderlyingChannelFactory.Close();
        }

        public T CreateChannel()
        {
            return m_UnderlyingChannelFactory.CreateChannel();
        }
    }
}
