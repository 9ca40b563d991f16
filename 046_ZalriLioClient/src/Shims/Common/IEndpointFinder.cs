/*
 * Declares one lookup returning the endpoint address a client should connect to.
 */
using System.ServiceModel;

namespace ZalriLio.Client.Shims.Common
{
    public interface IEndpointFinder
    {
        EndpointAddress GetBestEndpointAddress();
    }
}
