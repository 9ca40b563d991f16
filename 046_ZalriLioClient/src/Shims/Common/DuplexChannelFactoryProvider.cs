/*
 * Builds a duplex WCF channel factory for a callback object and address, using NetTcp with
 * reliable sessions and a 15-second send timeout, then returns it wrapped as IChannelFactory<T>.
 */
using System;
using System.ServiceModel;
using ZalriLio.Client.Plugins.Common;

namespace ZalriLio.Client.Shims.Common
{
    public class DuplexChannelFactoryProvider<T, TCallback> : IChannelFactoryProvider<T, TCallback>
        where T : IBasePluginEndpoint
    {
        public IChannelFactory<T> ProvideChannelFactory(TCallback callBackObj, EndpointAddress address)
        {
            // The InstanceContext hosts the callback object so the service can call back into it.
            InstanceContext site = new InstanceContext(callBackObj);

            NetTcpBinding binding = new NetTcpBinding
            {
                ReliableSession = { Enabled = true },

                // Mirroring ProxyService OperationTimeout & CallbackTimeout
                SendTimeout = new TimeSpan(0, 0, 0, 15)
            };

            var untypedChannelFactory = new DuplexChannelFactory<T>(site, binding, address);

            return new ChannelFactoryWrapper<T>(untypedChannelFactory);
        }
    }
}
