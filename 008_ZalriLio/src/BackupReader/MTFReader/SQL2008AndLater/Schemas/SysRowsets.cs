/*
 * Hand-written physical layout of sysrowsets, the catalog table linking object IDs (idmajor,
 * idminor) and partition numbers to rowset IDs. SysTableStore loads it second, right after
 * sysallocunits, because its first IAM is read from the sysallocunits rows. SchemaProvider then
 * queries it for rowsetid and numpart.
 */
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.SQL2008AndLater.Schemas
{
    sealed class SysRowsets : MTFReader.HobtSchema
    {
        public readonly static AllocUnitID AUID = new AllocUnitID(0, 5);

        public SysRowsets(ZalriLio.LogRescue.Engine.DBInternals.PageAndFileID firstIAM)
        {
            AllocUnitID = AUID;
            FirstIAM = firstIAM;
        }

        public override IHobtColumn[] FixedColumns
        {
            get
            {
                // Fixed entries are packed back to back from byte 4 (4+8=12, 12+1=13, … 49+2=51,
                // 51+2=53). dbfragid, ordinal 18, sits last at 53 because ordinals 16 and 17 are
                // variable.
                return new IHobtColumn[]
                {
                    new HobtColumn(1, 4, 8, BackupSqlType.BigInt, "rowsetid"),
                    new HobtColumn(2, 12, 1, BackupSqlType.TinyInt, "ownertype"),
                    new HobtColumn(3, 13, 4, BackupSqlType.Int, "idmajor"),
                    new HobtColumn(4, 17, 4, BackupSqlType.Int, "idminor"),
                    new HobtColumn(5, 21, 4, BackupSqlType.Int, "numpart"),
                    new HobtColumn(6, 25, 4, BackupSqlType.Int, "status"),
                    new HobtColumn(7, 29, 2, BackupSqlType.SmallInt, "fgidfs"),
                    new HobtColumn(8, 31, 8, BackupSqlType.BigInt, "rcrows"),
                    new HobtColumn(9, 39, 1, BackupSqlType.TinyInt, "cmprlevel"),
                    new HobtColumn(10, 40, 1, BackupSqlType.TinyInt, "fillfact"),
                    new HobtColumn(11,41,2,BackupSqlType.SmallInt,"maxnullbit"),
                    new HobtColumn(12,43,4,BackupSqlType.Int,"maxleaf"),
                    new HobtColumn(13,47,2,BackupSqlType.SmallInt,"maxint"),
                    new HobtColumn(14, 49, 2, BackupSqlType.SmallInt, "minleaf"),
                    new HobtColumn(15, 51, 2, BackupSqlType.SmallInt, "minint"),
                    new HobtColumn(18, 53, 4, BackupSqlType.Int, "dbfragid")
                };
            }
        }

        public override IHobtColumn[] VariableColumns
        {
            get
            {
                // As in the other schemas here, -1 and -2 in list order stand where the fixed
                // entries give a byte position.
                return new IHobtColumn[]
                {
                    new HobtColumn(16, -1, 16, BackupSqlType.VarBinary, "rsguid"),
                    new HobtColumn(17,-2,8,BackupSqlType.VarBinary,"lockres"),
                };
            }
        }

        public override IHobtColumn[] SparseColumns
        {
            get { return new IHobtColumn[]{}; }
        }
    }
}
