/*
 * Defines a WCF service contract whose single one-way operation sends a NetworkCredential without
 * waiting for a reply; channel types elsewhere are constrained to it.
 */
using System.Net;
using System.ServiceModel;

namespace ZalriLio.Client.Plugins.Common
{
    [ServiceContract()]
    public interface IBasePluginEndpoint
    {
        [OperationContract(IsOneWay=true)]
        void SendProxyServerCredentialsToClient(NetworkCredential cred);
    }
}
