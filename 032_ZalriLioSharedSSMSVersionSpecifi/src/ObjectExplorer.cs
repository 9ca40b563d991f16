/*
 * Exposes ObjectExplorer2012Plus under a public sealed name and adds no behaviour of its own.
 */
namespace ZalriLio.SharedSSMS.VersionSpecific
{
    public sealed class ObjectExplorer : ObjectExplorer2012Plus
    {
        public ObjectExplorer()
        {
        }
    }
}
