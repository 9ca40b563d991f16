/*
 * Gives this version the Katmai system table store unchanged; its base constructor opens the data
 * store.
 */
using System.Data.SqlClient;

using ZalriLio.BackupReader.MTFReader.Katmai.Schemas;

namespace ZalriLio.BackupReader.MTFReader.SQL2012
{
    internal class SysTableStore : Katmai.SysTableStore
    {
        public SysTableStore()
            : base()
        {
        }
    }
}
