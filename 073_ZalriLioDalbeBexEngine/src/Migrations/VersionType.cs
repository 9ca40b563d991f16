/*
 * Unversioned, as value 0, is the default of any unset VersionType.
 */
namespace ZalriLio.DalbeBex.Engine.Migrations
{
    public enum VersionType
    {
        Unversioned,
        Latest,
        Specific
    }
}
