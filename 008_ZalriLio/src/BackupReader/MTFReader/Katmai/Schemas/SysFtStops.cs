/*
 * Hard-coded layout of sysftstops: fixed columns 1, 3 and 4 at offsets 4, 8 and 12, the variable
 * column stopword numbered 2, and no sparse columns. Unlike the other schemas, it sets neither
 * FirstIAM nor AllocUnitID itself.
 */
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.Katmai.Schemas
{
    internal class SysFtStops : MTFReader.HobtSchema
    {
        public override IHobtColumn[] FixedColumns
        {
            get
            {
                return new IHobtColumn[]
                           {
                               new HobtColumn(1, 4, 4, BackupSqlType.Int, "stoplistid"),
                               new HobtColumn(3, 8, 4, BackupSqlType.Int, "lcid"),
                               new HobtColumn(4, 12, 1, BackupSqlType.TinyInt, "status"),
                           };
            }
        }

        public override IHobtColumn[] VariableColumns
        {
            get { return new IHobtColumn[] { new HobtColumn(2, -1, 128, BackupSqlType.NVarChar, "stopword"), }; }
        }

        public override IHobtColumn[] SparseColumns
        {
            get { return new IHobtColumn[] { }; }
        }
    }
}
