/*
 * Hand-written physical layout of syscolpars, the catalog table SchemaProvider queries for column
 * names by object id and colid. SysTableStore builds this schema with the first IAM found for
 * AUID, loads its rows into the store, then indexes id and colid.
 */
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.SQL2008AndLater.Schemas
{
    sealed class SysColPars : MTFReader.HobtSchema
    {
        public readonly static AllocUnitID AUID = new AllocUnitID(1,41);

        public SysColPars(ZalriLio.LogRescue.Engine.DBInternals.PageAndFileID firstIAM)
        {
            AllocUnitID = AUID;
            FirstIAM = firstIAM;
        }

        public override IHobtColumn[] FixedColumns
        {
            get
            {
                // Fixed entries are packed back to back from byte 4 (4+4=8, 8+2=10, 10+4=14,
                // 14+1=15). Skipping ordinal 4 therefore leaves no hole in the offsets, because
                // name is held in the variable list.
                return new IHobtColumn[]
                {
                    new HobtColumn(1,4,4,BackupSqlType.Int,"id"),
                    new HobtColumn(2, 8, 2, BackupSqlType.SmallInt, "number"),
                    new HobtColumn(3, 10, 4, BackupSqlType.Int, "colid"),
                    // 4: name (variable column)
                    new HobtColumn(5, 14, 1, BackupSqlType.TinyInt, "xtype"),
                    new HobtColumn(6, 15, 4, BackupSqlType.Int, "utype"),
                    new HobtColumn(7, 19, 2, BackupSqlType.SmallInt, "length"),
                    new HobtColumn(8, 21, 1, BackupSqlType.TinyInt, "prec"),
                    new HobtColumn(9, 22, 1, BackupSqlType.TinyInt, "scale"),
                    new HobtColumn(10, 23, 4, BackupSqlType.Int, "collationid"),
                    new HobtColumn(11, 27, 4, BackupSqlType.Int, "status"),
                    new HobtColumn(12, 31, 2, BackupSqlType.SmallInt, "maxinrow"),
                    new HobtColumn(13, 33, 4, BackupSqlType.Int, "xmlns"),
                    new HobtColumn(14, 37, 4, BackupSqlType.Int, "dflt"),
                    new HobtColumn(15, 41, 4, BackupSqlType.Int, "chk")

                };
            }
        }

        public override IHobtColumn[] VariableColumns
        {
            get
            {
                // Variable entries take -1 and -2, in list order, as their second argument instead
                // of a byte position. name keeps ordinal 4 and idtval takes 16, after the fixed
                // columns' 15.
                return new IHobtColumn[]
                {
                    new HobtColumn(4, -1, 256, BackupSqlType.NVarChar, "name"),
                    new HobtColumn(16,-2,64,BackupSqlType.VarBinary, "idtval")
                };
            }
        }

        public override IHobtColumn[] SparseColumns
        {
            get { return new IHobtColumn[]{}; }
        }
        
    }
}
