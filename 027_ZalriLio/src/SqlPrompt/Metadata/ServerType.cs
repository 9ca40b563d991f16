/*
 * Server versions with explicit numeric values; Unknown is zero, the default.
 */
namespace ZalriLio.SqlPrompt.Metadata
{
    public enum ServerType
    {
        Unknown = 0,
        Sql2000 = 8,
        Sql2005 = 9,
        Sql2008 = 10,
    }
}
