/*
 * Hand-written row layouts for several system tables, each a sealed HobtSchema subclass that pairs
 * a fixed allocation unit ID with column definitions, so no database connection is involved. Each
 * constructor stores the allocation unit ID and the page passed in as firstIAM, and the column
 * lists come from expression-bodied properties. Fixed columns carry positive byte offsets, while
 * variable columns carry negative offsets -1, -2, -3 that give their order. Every schema here has
 * an empty sparse list. SysIndexesSchema also offers a static page scan that finds a value to pass
 * as firstIAM.
 */
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader.Schemas;

/// <summary>
/// Column numbers follow the stored order, so number 4 is missing from the fixed list because
/// "name" is the first variable column; fixed offsets run back to back, for example id at 4 with
/// length 4 puts number at 8, and number's length 2 puts colid at 10.
/// </summary>
internal sealed class SysColPars : HobtSchema
{
    /// <summary>
    /// One shared static instance built from two parts; every constructor call assigns this same
    /// object.
    /// </summary>
    public static readonly AllocUnitID AUID = new AllocUnitID((ushort)1, 41u);

    /// <summary>
    /// firstIAM is not checked and is stored unchanged.
    /// </summary>
    public SysColPars(PageAndFileID firstIAM)
    {
        AllocUnitID = AUID;
        FirstIAM = firstIAM;
    }

    /// <summary>
    /// Being expression-bodied with a collection expression, each read builds a new array of new
    /// HobtColumn objects, so changes a caller makes to a returned array are not seen by later
    /// reads.
    /// </summary>
    public override IHobtColumn[] FixedColumns
        => [
            new HobtColumn(1, 4, 4, BackupSqlType.Int, "id"),
            new HobtColumn(2, 8, 2, BackupSqlType.SmallInt, "number"),
            new HobtColumn(3, 10, 4,  BackupSqlType.Int, "colid"),

            new HobtColumn(5, 14, 1,  BackupSqlType.TinyInt, "xtype"),
            new HobtColumn(6, 15, 4,  BackupSqlType.Int, "utype"),
            new HobtColumn(7, 19, 2, BackupSqlType.SmallInt, "length"),
            new HobtColumn(8, 21, 1, BackupSqlType.TinyInt, "prec"),
            new HobtColumn(9, 22, 1, BackupSqlType.TinyInt, "scale"),
            new HobtColumn(10, 23, 4, BackupSqlType.Int, "collationid"),
            new HobtColumn(11, 27, 4, BackupSqlType.Int, "status"),
            new HobtColumn(12, 31, 2, BackupSqlType.SmallInt, "maxinrow"),
            new HobtColumn(13, 33, 4, BackupSqlType.Int, "xmlns"),
            new HobtColumn(14, 37, 4, BackupSqlType.Int, "dflt"),
            new HobtColumn(15, 41, 4, BackupSqlType.Int, "chk"),
        ];

    /// <summary>
    /// The negative offsets -1 and -2 order the variable columns independently of column number,
    /// which is 4 for name and 16 for idtval.
    /// </summary>
    public override IHobtColumn[] VariableColumns
        => [
            new HobtColumn(4, -1, 256, BackupSqlType.NVarChar, "name"),
            new HobtColumn(16, -2, 64, BackupSqlType.VarBinary, "idtval"),
        ];

    /// <summary>
    /// An empty collection expression, so callers get a zero-length array rather than null.
    /// </summary>
    public override IHobtColumn[] SparseColumns => [];
}

/// <summary>
/// This is the hobt for the sys.syscolumns system object. This code is very
/// simple and business logic processing of this data is in the data store itself.
/// </summary>
internal sealed class SysColumnsSchema : HobtSchema
{
    /// <summary>
    /// Kept as a raw 64-bit constant and wrapped in a new AllocUnitID in each constructor call,
    /// unlike the tables that share a static AllocUnitID instance.
    /// </summary>
    public const ulong AUID = 281474976907264;
    public SysColumnsSchema(PageAndFileID firstIAM)
    {
        AllocUnitID = new AllocUnitID(AUID);
        m_FirstIAM = firstIAM;
    }
    public override int FixedDataLength => 42;
    /// <summary>
    /// Matches the highest column number used, language at 21, counting columns 1 and 18 from the
    /// variable list.
    /// </summary>
    public override int ColumnCount => 21;

    /// <summary>
    /// Columns 1 and 18 are absent because they are variable, yet offsets still run contiguously
    /// from 4: id takes 4 bytes, so xtype is at 8, typestat at 9 and xusertype at 10.
    /// </summary>
    public override IHobtColumn[] FixedColumns
        => [
            new HobtColumn(2, 4,  4, BackupSqlType.Int, "id"),
            new HobtColumn(3, 8, 1, BackupSqlType.TinyInt, "xtype"),
            new HobtColumn(4, 9, 1, BackupSqlType.TinyInt, "typestat"),
            new HobtColumn(5, 10, 2, BackupSqlType.SmallInt, "xusertype"),
            new HobtColumn(6, 12, 2, BackupSqlType.SmallInt, "length"),
            new HobtColumn(7, 14, 1, BackupSqlType.TinyInt, "xprec"),
            new HobtColumn(8, 15, 1, BackupSqlType.TinyInt, "xscale"),
            new HobtColumn(9, 16, 2, BackupSqlType.SmallInt, "colid"),
            new HobtColumn(10, 18, 2, BackupSqlType.SmallInt, "xoffset"),
            new HobtColumn(11, 20, 1, BackupSqlType.TinyInt, "bitpos"),
            new HobtColumn(12, 21, 1, BackupSqlType.TinyInt, "reserved"),
            new HobtColumn(13, 22, 2, BackupSqlType.SmallInt, "colstat"),
            new HobtColumn(14, 24, 4, BackupSqlType.Int, "cdefault"),
            new HobtColumn(15, 28, 4, BackupSqlType.Int, "domain"),
            new HobtColumn(16, 32, 2, BackupSqlType.SmallInt, "number"),
            new HobtColumn(17, 34, 2, BackupSqlType.SmallInt, "colorder"),
            new HobtColumn(19, 36, 2, BackupSqlType.SmallInt, "offset"),
            new HobtColumn(20, 38, 4, BackupSqlType.Int, "collationid"),
            new HobtColumn(21, 42, 4, BackupSqlType.Int, "language"),
        ];

    /// <summary>
    /// autoval is second in the variable area (-2) even though its column number 18 falls between
    /// fixed columns 17 and 19.
    /// </summary>
    public override IHobtColumn[] VariableColumns
        => [
            new HobtColumn(1, -1, 0, BackupSqlType.NVarChar, "name"),
            new HobtColumn(18, -2, 255, BackupSqlType.VarBinary, "autoval"),
        ];

    public override IHobtColumn[] SparseColumns => [];
}

/// <summary>
/// Schema wrapper for syshobtcolumns
/// </summary>
internal sealed class SysHobtColumns : HobtSchema
{
    public static readonly AllocUnitID AUID = new AllocUnitID((ushort)0, 13u);

    public SysHobtColumns(PageAndFileID firstIAM)
    {
        AllocUnitID = AUID;
        FirstIAM = firstIAM;
    }

    /// <summary>
    /// Every column here is fixed and the first is an 8-byte BigInt, so hobtcolumnid starts at 4 +
    /// 8 = 12; nullbitint at 39 with length 2 ends at 41.
    /// </summary>
    public override IHobtColumn[] FixedColumns
        => [
            new HobtColumn(1, 4,  8, BackupSqlType.BigInt, "hobtid"),
            new HobtColumn(2, 12, 4, BackupSqlType.Int, "hobtcolumnid"),
            new HobtColumn(3, 16, 4, BackupSqlType.Int, "status"),
            new HobtColumn(4, 20, 2, BackupSqlType.SmallInt, "ordkey"),
            new HobtColumn(5, 22, 1, BackupSqlType.TinyInt, "xtype"),
            new HobtColumn(6, 23, 2, BackupSqlType.SmallInt, "length"),
            new HobtColumn(7, 25, 1, BackupSqlType.TinyInt, "prec"),
            new HobtColumn(8, 26, 1, BackupSqlType.TinyInt, "scale"),
            new HobtColumn(9, 27, 4, BackupSqlType.Int, "collationid"),
            new HobtColumn(10, 31, 2, BackupSqlType.SmallInt, "offsetleaf"),
            new HobtColumn(11, 33, 2, BackupSqlType.SmallInt, "offsetint"),
            new HobtColumn(12, 35, 1, BackupSqlType.TinyInt, "bitposleaf"),
            new HobtColumn(13, 36, 1, BackupSqlType.TinyInt, "bitposint"),
            new HobtColumn(14, 37, 2, BackupSqlType.SmallInt, "nullbitleaf"),
            new HobtColumn(15, 39, 2, BackupSqlType.SmallInt, "nullbitint"),
        ];

    public override IHobtColumn[] VariableColumns => [];
    public override IHobtColumn[] SparseColumns => [];
}

/// <summary>
/// This is the hobt for the sys.sysindexes system object. This code is very
/// simple and business logic processing of this data is in the data store itself.
/// </summary>
internal sealed class SysIndexesSchema : HobtSchema
{
    public const ulong AUID = 281474976841728;
    /// <summary>
    /// Searches file 1 by requesting page numbers 0 to 999 in turn and returns the first page whose
    /// header names this allocation unit and whose type is 10. If no page in that range matches,
    /// the result is PageAndFileID.NULL_PAGEANDFILE_ID, which callers can compare against before
    /// building a SysIndexesSchema.
    /// </summary>
    public static PageAndFileID GetFirstIAM(IPageProvider pageProvider)
    {
        // A single buffer serves every iteration; each successful GetPage overwrites it, and it is
        // parsed only after GetPage returns true.
        var page = new byte[8192];
        uint pageId;
        const uint numberOfPagesToCheck = 1000;
        for (pageId = 0; pageId < numberOfPagesToCheck; pageId++)
        {
            var pageID = new PageAndFileID(pageId, 1);
            // Pages the provider cannot supply are skipped rather than ending the search, so gaps
            // within the first 1000 pages do not stop the scan.
            if (!pageProvider.GetPage(pageID, page))
            {
                continue;
            }

            AllocUnitID auid;
            // ParseHeader returns the header and outputs the page's allocation unit, whose raw
            // auID is compared with the ulong constant AUID.
            var header = Page.ParseHeader(page, out auid);
            if (auid.auID == AUID)
            {
                // Both tests must pass; a page of this allocation unit with another type is passed
                // over and the scan goes on.
                if (header.m_Type == 10)
                {
                    return pageID;
                }
            }
        }
        return PageAndFileID.NULL_PAGEANDFILE_ID;
    }

    public SysIndexesSchema(PageAndFileID firstIAM)
    {
        AllocUnitID = new AllocUnitID(AUID);
        FirstIAM = firstIAM;
    }

    /// <summary>
    /// Both values are returned as constants rather than computed from the column lists.
    /// </summary>
    public override int FixedDataLength => 78;
    public override int ColumnCount => 28;

    /// <summary>
    /// The Binary columns first, root and FirstIAM take 6 bytes each, so offsets jump by 6: first
    /// at 12 puts indid at 18, and FirstIAM at 68 puts impid at 74.
    /// </summary>
    public override IHobtColumn[] FixedColumns
        => [
            new HobtColumn(1, 4,  4, BackupSqlType.Int, "id"),
            new HobtColumn(2, 8,  4, BackupSqlType.Int, "status"),
            new HobtColumn(3, 12, 6,  BackupSqlType.Binary, "first"),
            new HobtColumn(4, 18, 2, BackupSqlType.SmallInt, "indid"),
            new HobtColumn(5, 20, 6,  BackupSqlType.Binary, "root"),
            new HobtColumn(6, 26, 2, BackupSqlType.SmallInt, "minlen"),
            new HobtColumn(7, 28, 2, BackupSqlType.SmallInt, "keycnt"),
            new HobtColumn(8, 30, 2, BackupSqlType.SmallInt, "groupid"),
            new HobtColumn(9, 32, 4, BackupSqlType.Int, "dpages"),
            new HobtColumn(10, 36, 4, BackupSqlType.Int, "reserved"),
            new HobtColumn(11, 40, 4, BackupSqlType.Int, "used"),
            new HobtColumn(12, 44, 8,  BackupSqlType.BigInt, "rowcnt"),
            new HobtColumn(13, 52, 4, BackupSqlType.Int, "rowmodctr"),
            new HobtColumn(14, 56, 1, BackupSqlType.TinyInt, "reserved3"),
            new HobtColumn(15, 57, 1, BackupSqlType.TinyInt, "reserved4"),
            new HobtColumn(16, 58, 2, BackupSqlType.SmallInt, "xmaxlen"),
            new HobtColumn(17, 60, 2, BackupSqlType.SmallInt, "maxirow"),
            new HobtColumn(18, 62, 1, BackupSqlType.TinyInt, "OrigFillFactor"),
            new HobtColumn(19, 63, 1, BackupSqlType.TinyInt, "StatVersion"),
            new HobtColumn(20, 64, 4, BackupSqlType.Int, "reserved2"),
            new HobtColumn(21, 68, 6,  BackupSqlType.Binary, "FirstIAM"),
            new HobtColumn(22, 74, 2, BackupSqlType.SmallInt, "impid"),
            new HobtColumn(23, 76, 2, BackupSqlType.SmallInt, "lockflags"),
            new HobtColumn(24, 78, 4, BackupSqlType.Int, "pgmodctr"),
        ];

    /// <summary>
    /// Three variable columns in the order keys, name, statblob, with statblob declared as sqlImage
    /// with length 16.
    /// </summary>
    public override IHobtColumn[] VariableColumns
        => [
            new HobtColumn(25, -1, 1088, BackupSqlType.VarBinary, "keys"),
            new HobtColumn(26, -2, 256,  BackupSqlType.NVarChar, "name"),
            new HobtColumn(27, -3, 16,  BackupSqlType.sqlImage, "statblob"),
        ];

    public override IHobtColumn[] SparseColumns => [];
}

/// <summary>
/// Schema wrapper for sysrowsetcolumns
/// </summary>
internal sealed class SysRowsetColumns : HobtSchema
{
    public static readonly AllocUnitID AUID = new AllocUnitID((ushort)0, 4u);

    public SysRowsetColumns(PageAndFileID firstIAM)
    {
        AllocUnitID = AUID;
        FirstIAM = firstIAM;
    }

    /// <summary>
    /// rowsetid and rcmodified are 8-byte BigInts, so hobtcolid lands at 16 and maxinrowlen at 24 +
    /// 8 = 32.
    /// </summary>
    public override IHobtColumn[] FixedColumns
        => [
            new HobtColumn(1, 4,  8, BackupSqlType.BigInt, "rowsetid"),
            new HobtColumn(2, 12, 4, BackupSqlType.Int, "rowsetcolid"),
            new HobtColumn(3, 16, 4, BackupSqlType.Int, "hobtcolid"),
            new HobtColumn(4, 20, 4, BackupSqlType.Int, "status"),
            new HobtColumn(5, 24, 8,  BackupSqlType.BigInt, "rcmodified"),
            new HobtColumn(6, 32, 2, BackupSqlType.SmallInt, "maxinrowlen"),
        ];

    public override IHobtColumn[] VariableColumns => [];
    public override IHobtColumn[] SparseColumns => [];
}

/// <summary>
/// Schema wrapper for sysrowsets
/// </summary>
internal sealed class SysRowsets : HobtSchema
{
    public static readonly AllocUnitID AUID = new AllocUnitID((ushort)0, 5u);

    public SysRowsets(PageAndFileID firstIAM)
    {
        AllocUnitID = AUID;
        FirstIAM = firstIAM;
    }

    /// <summary>
    /// ownertype is a single byte, so idmajor starts at 13 and later columns are not aligned to
    /// their size; fgidfs at 29 with length 2 puts rcrows at 31.
    /// </summary>
    public override IHobtColumn[] FixedColumns
        => [
            new HobtColumn(1, 4,  8, BackupSqlType.BigInt, "rowsetid"),
            new HobtColumn(2, 12, 1, BackupSqlType.TinyInt, "ownertype"),
            new HobtColumn(3, 13, 4, BackupSqlType.Int, "idmajor"),
            new HobtColumn(4, 17, 4, BackupSqlType.Int, "idminor"),
            new HobtColumn(5, 21, 4, BackupSqlType.Int, "numpart"),
            new HobtColumn(6, 25, 4, BackupSqlType.Int, "status"),
            new HobtColumn(7, 29, 2, BackupSqlType.SmallInt, "fgidfs"),
            new HobtColumn(8, 31, 8,  BackupSqlType.BigInt, "rcrows"),
        ];

    public override IHobtColumn[] VariableColumns => [];
    public override IHobtColumn[] SparseColumns => [];
}

/// <summary>
/// Schema wrapper for sysschobjs
/// </summary>
internal sealed class SysSchObjs : HobtSchema
{
    public static readonly AllocUnitID AUID = new AllocUnitID((ushort)1, 34u);

    public SysSchObjs(PageAndFileID firstIAM)
    {
        AllocUnitID = AUID;
        FirstIAM = firstIAM;
    }

    /// <summary>
    /// Column 2 is skipped because name is variable; type is a 2-byte sqlChar at 17, and created
    /// and modified take 8 bytes each at 28 and 36, ending at 44.
    /// </summary>
    public override IHobtColumn[] FixedColumns
        => [
            new HobtColumn(1, 4,  4, BackupSqlType.Int, "id"),
            new HobtColumn(3, 8, 4, BackupSqlType.Int, "nsid"),
            new HobtColumn(4, 12, 1, BackupSqlType.TinyInt, "nsclass"),
            new HobtColumn(5, 13, 4, BackupSqlType.Int, "status"),
            new HobtColumn(6, 17, 2, BackupSqlType.sqlChar, "type"),
            new HobtColumn(7, 19, 4,  BackupSqlType.Int, "pid"),
            new HobtColumn(8, 23, 1, BackupSqlType.TinyInt, "pclass"),
            new HobtColumn(9, 24, 4, BackupSqlType.Int, "intprop"),
            new HobtColumn(10, 28, 8,  BackupSqlType.sqlDatetime, "created"),
            new HobtColumn(11, 36, 8,  BackupSqlType.sqlDatetime, "modified"),
        ];

    /// <summary>
    /// The single variable column, first in the variable area at -1.
    /// </summary>
    public override IHobtColumn[] VariableColumns
        => [
            new HobtColumn(2, -1, 256, BackupSqlType.NVarChar, "name")
        ];
    public override IHobtColumn[] SparseColumns => [];
}
