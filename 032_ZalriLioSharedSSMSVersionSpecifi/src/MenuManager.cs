/*
 * Exposes MenuManager2012Plus under a public sealed name and adds no behaviour of its own.
 */
namespace ZalriLio.SharedSSMS.VersionSpecific
{
    public sealed class MenuManager : MenuManager2012Plus
    {
        public MenuManager() : base()
        {
        }
    }
}
