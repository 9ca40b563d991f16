/*
 * Describes the on-page row layout of a system rowset catalog, so its rows can be read from backup
 * pages before any catalog exists to describe it. The allocation unit is fixed, and the caller
 * supplies the first IAM page. Columns are split by storage: sixteen fixed columns at set byte
 * offsets, two variable-length columns and no sparse columns.
 */
using ZalriLio.LogRescue.Engine.DBInternals;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.Katmai.Schemas
{
	internal sealed class SysRowsets : MTFReader.HobtSchema
	{
		/// <summary>
		/// SysTableStore uses this ID to look up the unit's first IAM page in the already loaded
		/// sysallocunits table.
		/// </summary>
		public static readonly AllocUnitID AUID = new AllocUnitID(0, 5);

		public SysRowsets(PageAndFileID firstIAM)
		{
			this.AllocUnitID = AUID;
			FirstIAM = firstIAM;
		}

		public override IHobtColumn[] FixedColumns
		{
			get
			{
				// The offsets are contiguous: rowsetid starts at 4 with length 8 and ends at 12,
				// which is where ownertype starts. Column 18 follows minint at 53 even though its
				// number breaks the sequence.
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
					new HobtColumn(11, 41, 2, BackupSqlType.SmallInt, "maxnullbit"),
					new HobtColumn(12, 43, 4, BackupSqlType.Int, "maxleaf"),
					new HobtColumn(13, 47, 2, BackupSqlType.SmallInt, "maxint"),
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
				// Negative offsets mark these columns as variable-length rather than fixed; the
				// third argument is their maximum length.
				return new IHobtColumn[]
				{
					new HobtColumn(16, -1, 16, BackupSqlType.VarBinary, "rsguid"),
					new HobtColumn(17, -2, 8, BackupSqlType.VarBinary, "lockres")
				};
			}
		}

		public override IHobtColumn[] SparseColumns
		{
			get
			{
				// This is an empty array, not null, because the layout has no sparse columns.
				return new IHobtColumn[0];
			}
		}
	}
}
