/*
 * Hand-written layout of sysseobjvalues: four fixed key columns followed by two variable value
 * columns. SysTableStore loads it after syscolpars and indexes it on the pair id, subid.
 */
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.SQL2008AndLater.Schemas
{
    sealed class SysSeObjValues : MTFReader.HobtSchema
    {
        public readonly static AllocUnitID AUID = new AllocUnitID(1, 9);

        public SysSeObjValues(ZalriLio.LogRescue.Engine.DBInternals.PageAndFileID firstIAM)
        {
            AllocUnitID = AUID;
            FirstIAM = firstIAM;
        }

        public override IHobtColumn[] FixedColumns
        {
            get
            {
                // Packed from byte 4 (4+1=5, 5+8=13, 13+8=21), so the fixed part ends at byte 25.
                return new IHobtColumn[]
                {
                    new HobtColumn(1, 4, 1, BackupSqlType.TinyInt, "valclass"),
                    new HobtColumn(2, 5, 8, BackupSqlType.BigInt, "id"),
                    new HobtColumn(3, 13, 8, BackupSqlType.BigInt, "subid"),
                    new HobtColumn(4, 21, 4, BackupSqlType.Int, "valnum"),
                    // ordinal 5: value (variable col)
                    // ordinal 6: imageval (variable col)
                };
            }
        }

        public override IHobtColumn[] VariableColumns
        {
            get
            {
                return new IHobtColumn[]
                {
                    new HobtColumn(5,-1,8016,BackupSqlType.sqlSql_variant, "value"),
                    new HobtColumn(6,-2,-1,BackupSqlType.VarBinary, "imageval")
                };
            }
        }

        public override IHobtColumn[] SparseColumns
        {
            get { return new IHobtColumn[]{}; }
        }
    }
}
