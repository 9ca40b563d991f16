/*
 * Declares a single check for whether the client is installed locally.
 */
using System.ServiceModel;
using System.ServiceModel.Description;

namespace ZalriLio.Client.Shims.Common
{
    public interface IClientFinder
    {
        bool IsInstalledLocally();
    }
}
