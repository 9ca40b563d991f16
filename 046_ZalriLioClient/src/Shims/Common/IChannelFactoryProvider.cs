/*
 * Declares a source that builds a channel factory from a callback object and an endpoint address.
 */
using System.ServiceModel;
using ZalriLio.Client.Plugins.Common;

namespace ZalriLio.Client.Shims.Common
{
    public interface IChannelFactoryProvider<out T, in TCallback> 
        where T: IBasePluginEndpoint
    {
        IChannelFactory<T> ProvideChannelFactory(TCallback callBackObj, EndpointAddress address);
    }
}
