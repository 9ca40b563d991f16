/*
 * Adds no view SQL of its own; uses Sql2014NameResolver unchanged.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal class Sql2016NameResolver : Sql2014NameResolver
    {
        public Sql2016NameResolver(BackupViews backupViews) : base(backupViews)
        {
        }
    }
}
