/*
 * Kinds of data source: live server, backup or scripts, numbered from one.
 */
namespace ZalriLio.SQLDataCompare.Engine.SQLProvider
{
    enum ProviderType
    {
        Live = 1,
        Backup = 2,
        Scripts = 3
    }
}
