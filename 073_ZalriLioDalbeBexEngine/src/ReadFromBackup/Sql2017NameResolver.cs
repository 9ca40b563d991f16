/*
 * Adds no view SQL; all view text comes from Sql2016NameResolver.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal class Sql2017NameResolver : Sql2016NameResolver
    {
        public Sql2017NameResolver(BackupViews backupViews) : base(backupViews)
        {
        }
    }
}
