/*
 * Reuses the SQL2014 system table store for SQL2016 unchanged, adding nothing.
 */
namespace ZalriLio.BackupReader.MTFReader.SQL2016
{
    class SysTableStore : SQL2014.SysTableStore
    {
        public SysTableStore()
        {
        }
    }
}
