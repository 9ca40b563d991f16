/*
 * Reuses the SQL2012 system table store for SQL2014 unchanged, adding nothing.
 */
namespace ZalriLio.BackupReader.MTFReader.SQL2014
{
    class SysTableStore : SQL2012.SysTableStore
    {
        public SysTableStore()
        {
        }
    }
}
