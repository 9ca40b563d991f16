/*
 * Reports whether a Windows service named ZalrilioClient exists on this machine, matching the name
 * case-insensitively; whether that service is running isn't checked.
 */
using System.Linq;
using System.ServiceProcess;

namespace ZalriLio.Client.Shims.Common
{
    public sealed class ClientFinder : IClientFinder
    {
        private const string c_Zalrilioclient = "ZalrilioClient";

        public bool IsInstalledLocally()
        {
            return ServiceController.GetServices().Any(x => x.ServiceName.Equals(c_Zalrilioclient, System.StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
