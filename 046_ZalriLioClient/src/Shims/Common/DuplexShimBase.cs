using System;
using System.Net.Sockets;
using System.ServiceModel;
using ZalriLio.Client.Plugins.Common;

namespace ZalriLio.Client.Shims.Common
{
    /// <summary>
    /// Owns one cached duplex channel to the client and rebuilds it when the channel faults.
    /// </summary>
    public sealed class DuplexShimBase<T, TCallback>: IDisposable
        where T: class, IBasePluginEndpoint
    {
        private readonly IChannelFactoryProvider<T, TCallback> m_ChannelFactoryProvider;
        internal T m_Channel;
        private readonly TCallback m_CallbackObj;
        private IChannelFactory<T> m_ChannelFactory;
        private string m_CurrentAddress = "";
        private readonly IEndpointFinder m_EndpointFinder;

        public DuplexShimBase(TCallback callbackObj, IEndpointFinder endpointFinder, IChannelFactoryProvider<T, TCallback> channelFactoryProvider)
        {
            if (channelFactoryProvider == null) { throw new ArgumentNullException("channelFactoryProvider"); }

            m_CallbackObj = callbackObj;
            m_ChannelFactoryProvider = channelFactoryProvider;
            m_EndpointFinder = endpointFinder;
        }

        /// <summary>
        /// Returns null when there is no address or the port cannot be reached; callers treat null
        /// as "client unavailable".
        /// </summary>
        private T GetChannel()
        {
            if (m_Channel != null)
            {
                return m_Channel;
            }

            var address = m_EndpointFinder.GetBestEndpointAddress();
            if(address == null)
            {
                return null;
            }

            var host = address.Uri.Host;
            var port = address.Uri.Port;

            // If we're connecting to the client over TCP, and it's not our special
            // unit test endpoint, we want to know the client is actually running before
            // we start a channel to it, because WCF wastes too much time trying to connect
            // before giving up, and also logs the error in the Event Log.
            if(address.Uri.Scheme.Equals("net.tcp") &&
                host != "test.example.com")
            {
                try
                {
                    using(var tcpClient = new TcpClient())
                    {
                        // If this fails, we'll end up in the catch clause
                        tcpClient.Connect(host, port);
                        using(tcpClient.GetStream())
                        {
                            // If we can't connect to the endpoint,
                            // it's most likely because the client isn't running.
                        }
                    }
                }
                catch
                {
                    return null;
                }
            }

            // The factory is created once and reused across addresses until Reset clears it.
            if (m_ChannelFactory == null)
            {
                var callbackObj = m_CallbackObj;
                m_ChannelFactory = m_ChannelFactoryProvider.ProvideChannelFactory(callbackObj, address);
            }

            // When the registry address changes, the existing factory is pointed at the new
            // endpoint instead of being rebuilt.
            if (address.ToString() != m_CurrentAddress)
            {
                m_CurrentAddress = address.ToString();
                m_ChannelFactory.Endpoint.Address = address;
            }

            return m_Channel = m_ChannelFactory.CreateChannel();
        }

        /// <summary>
        /// Runs the action on the cached channel, creating it first if needed.
        /// </summary>
        public TReturn UseChannel<TReturn> (Func<T, TReturn> action)
        {
            var channel = GetChannel();

            if (channel == null)
            {
                // Unavailability surfaces as a plain FaultException, so callers handle it the same
                // way as a service fault.
                throw new FaultException();
            }

            // It seems that the channels that WCF gives us don't properly implement the IDisposable interface
			// Therefore we should not be surrounding them with "using" blocks.
			// So instead we just store them for reuse... unless there's a sign that the communication channel 
			// is faulted. In that case, we need to dispose the channel and create a new one.

            try
            {
                return action(channel);
            }
            catch (CommunicationObjectFaultedException)
            {
                Reset();
                throw;
            }
        }
		
		/// <summary>
		/// Close failures are swallowed, so the factory and channel are always cleared and the next
		/// call starts fresh.
		/// </summary>
		public void Reset()
        {
            try
            {
                m_ChannelFactory?.Close();
            }
            catch
            {
                // ignored
            }

            m_ChannelFactory = null;
            m_Channel = null;
        }


        /// <summary>
        /// Unlike Reset, this leaves m_Channel set.
        /// </summary>
        public void Dispose()
        {
            // Clean up
            try
            {
                m_ChannelFactory?.Close();
            }
            catch
            {
                // ignored
            }

            m_ChannelFactory = null;
        }
    }
}
