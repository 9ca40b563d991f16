/*
 * Declares three string lookups: WCF endpoint, IPC endpoint and preferred transport.
 */
namespace ZalriLio.Client.Shims.Common
{
    public interface IMinimalRegistryProvider
    {
        string GetWcfEndpoint();
        string GetIpcEndpoint();
        string GetPreferredTransport();
    }
}
