/*
 * Exposes ConnectionManager2016Plus under a public sealed name and adds no behaviour of its own.
 */
namespace ZalriLio.SharedSSMS.VersionSpecific
{
    public sealed class ConnectionManager : ConnectionManager2016Plus
    {
        public ConnectionManager()
        {
        }
    }
}
