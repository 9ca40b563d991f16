/*
 * Hand-written physical layout with stoplistid, lcid and status as fixed columns and stopword as
 * the only variable column. Unlike the other schemas here, it sets neither AllocUnitID nor
 * FirstIAM.
 */
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.SQL2008AndLater.Schemas
{
    class SysFtStops : MTFReader.HobtSchema
    {
        public override IHobtColumn[] FixedColumns
        {
            get
            {
                // Offsets 4, 8 and 12 each follow a 4-byte predecessor, so the skipped ordinal 2
                // leaves no gap; it appears as stopword below.
                return new IHobtColumn[]
                {
                    new HobtColumn(1, 4, 4, BackupSqlType.Int, "stoplistid"),
                    //  ( Hobt ordinal is 2)
                    new HobtColumn(3, 8, 4, BackupSqlType.Int, "lcid"),
                    new HobtColumn(4, 12, 1, BackupSqlType.TinyInt, "status"),
                    // ( hobt ordinal is 5)
                };
            }
        }

        public override IHobtColumn[] VariableColumns
        {
            get
            {
                return new IHobtColumn[]
                {
                    new HobtColumn(2,-1,128,BackupSqlType.NVarChar,"stopword"),
                };
            }
        }

        public override IHobtColumn[] SparseColumns
        {
            get { return new IHobtColumn[]{}; }
        }
    }
}
