/*
 * Describes the fixed row layout of the system rowset-column catalog, so its rows can be decoded
 * straight from backup pages. The schema has a set allocation unit, a caller-supplied first IAM
 * page, thirteen fixed columns, and no variable or sparse columns.
 */
using ZalriLio.LogRescue.Engine.DBInternals;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.Katmai.Schemas
{
	internal sealed class SysRsCols : MTFReader.HobtSchema
	{
		public static readonly AllocUnitID AUID = new AllocUnitID(0, 3);

		public SysRsCols(PageAndFileID firstIAM)
		{
			this.AllocUnitID = AUID;
			FirstIAM = firstIAM;
		}

		public override IHobtColumn[] FixedColumns
		{
			get
			{
				// Each offset is the previous offset plus its length. For example, rsid at 4 plus
				// 8 gives 12 for rscolid, and bitpos at 52 plus 2 gives 54 for dbfragid, which is
				// numbered 14.
				return new IHobtColumn[]
				{
					new HobtColumn(1, 4, 8, BackupSqlType.BigInt, "rsid"),
					new HobtColumn(2, 12, 4, BackupSqlType.Int, "rscolid"),
					new HobtColumn(3, 16, 4, BackupSqlType.Int, "hbcolid"),
					new HobtColumn(4, 20, 8, BackupSqlType.BigInt, "rcmodified"),
					new HobtColumn(5, 28, 4, BackupSqlType.Int, "ti"),
					new HobtColumn(6, 32, 4, BackupSqlType.Int, "cid"),
					new HobtColumn(7, 36, 2, BackupSqlType.SmallInt, "ordkey"),
					new HobtColumn(8, 38, 2, BackupSqlType.SmallInt, "maxinrowlen"),
					new HobtColumn(9, 40, 4, BackupSqlType.Int, "status"),
					new HobtColumn(10, 44, 4, BackupSqlType.Int, "offset"),
					new HobtColumn(11, 48, 4, BackupSqlType.Int, "nullbit"),
					new HobtColumn(12, 52, 2, BackupSqlType.SmallInt, "bitpos"),
					new HobtColumn(14, 54, 4, BackupSqlType.Int, "dbfragid")
				};
			}
		}

		public override IHobtColumn[] VariableColumns
		{
			get
			{
				// Empty rather than null: every column in this layout is fixed-width.
				return new IHobtColumn[0];
			}
		}

		public override IHobtColumn[] SparseColumns
		{
			get
			{
				return new IHobtColumn[0];
			}
		}
	}
}
