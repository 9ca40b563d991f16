/*
 * Exposes one public string constant holding a URI-style namespace value.
 */
namespace ZalriLio.Client.Plugins.Common
{
    public class Constants
    {
        public const string ZalrilioServiceContractNamespace = "http://www.vendor.example";
    }
}
