/*
 * Exposes only the endpoint, close and channel-creation members of a channel factory, covariant in
 * the channel type.
 */
using System.ServiceModel;
using System.ServiceModel.Description;
using ZalriLio.Client.Plugins.Common;

namespace ZalriLio.Client.Shims.Common
{
    public interface IChannelFactory<out T>
        where T: IBasePluginEndpoint
    {
        ServiceEndpoint Endpoint { get; }
        void Close();
        T CreateChannel();
    }
}
