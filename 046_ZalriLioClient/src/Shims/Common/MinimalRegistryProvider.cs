using Microsoft.Win32;
using Zalrilio.Client.Common;

namespace ZalriLio.Client.Shims.Common
{
    /// <summary>
    /// This class is has minimal dependencies on assemblies (i.e. assemblies we know the SQL Plugin will have loaded)
    /// so that we can easily load it into a domain that is reliably "clean" of other plugins and libraries - i.e. one
    /// that we can reload regularly to ensure that we pick up on changes in the client path.
    /// </summary>
    public class MinimalRegistryProvider : RegistryProviderBase, IMinimalRegistryProvider
    {
        /// <summary>
        /// All values are read from this subkey under HKEY_LOCAL_MACHINE.
        /// </summary>
        public MinimalRegistryProvider() : base(@"ZalriLio\Client\ActivationPlugin")
        {
        }

        public string GetWcfEndpoint()
        {
            var subkey = GetBaseKeyName();
            // The direct cast throws if the value is not a string, unlike the "as" casts below,
            // which give null.
            return (string) GetValue(RegistryHive.LocalMachine, subkey, "Endpoint");
        }

        public string GetIpcEndpoint()
        {
            var subkey = GetBaseKeyName();
            return GetValue(RegistryHive.LocalMachine, subkey, "IpcEndpoint") as string;
        }

        public string GetPreferredTransport()
        {
            var subkey = GetBaseKeyName();
            return GetValue(RegistryHive.LocalMachine, subkey, "Transport") as string;
        }
    }
}
