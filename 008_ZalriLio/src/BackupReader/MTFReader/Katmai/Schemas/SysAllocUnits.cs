/*
 * Hard-coded layout of the sysallocunits system table. GetFirstIAM finds that table's first IAM
 * page by scanning pages for an IAM header owned by AUID. The constructor pairs that page with
 * AUID. The table has twelve fixed columns and no variable or sparse columns.
 */
using System;
using ZalriLio.LogRescue.Engine.DBInternals;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.Katmai.Schemas
{
    // contains the sysallocunits table schema
    internal class SysAllocUnits : MTFReader.HobtSchema
    {
        /// <summary>
        /// Reuses one 8192-byte buffer for up to 1000 page IDs and skips pages for which GetPage
        /// returns false. It returns the first page whose header has type IAM and belongs to AUID;
        /// otherwise it logs and throws BackupReaderException.
        /// </summary>
        public static PageAndFileID GetFirstIAM(IPageProvider pageProvider)
        {
            var pageBytes = new byte[8192];

            //The sysallocunits IAM should be at page 1; but it may have moved
            // this is a rare case, so the performance hit is only once
            for (UInt32 index = 0; index < 1000; index++)
            {
                var pid = new PageAndFileID(index, 1);
                bool valid = pageProvider.GetPage(pid, pageBytes);

                if (valid)
                {
                    AllocUnitID pageau;
                    PageHeader header = Page.ParseHeader(pageBytes, out pageau);
                    if (pageau == AUID &&
                        header.m_Type == (byte)PageType.IAM)
                        return pid;
                }
            }
            Logger.Default.Log(@"sysallocunits first IAM not found in first 1000 pages");
            throw new BackupReaderException(Strings.Error_GenericInitFatalError);
        }

        //The ID of the table. Use this to map sysrowset.rowsetid to sysallocunits.ownerid
        public static readonly AllocUnitID AUID = new AllocUnitID(0, 7);

        public SysAllocUnits(PageAndFileID firstIAM)
        {
            FirstIAM = firstIAM;
            AllocUnitID = AUID;
        }

        /// <summary>
        /// Each offset equals the previous offset plus its length, starting at 4: auid 4 + 8 =
        /// 0x0C, type 0x0C + 1 = 0x0D, through dbfragid at 0x45. A new array is built on every
        /// read.
        /// </summary>
        public override IHobtColumn[] FixedColumns
        {
            get
            {
                return new IHobtColumn[]
                {
                   new HobtColumn ( 1, 0x0004, 8, BackupSqlType.BigInt,           "auid"),
                   new HobtColumn ( 2, 0x000C, 1, BackupSqlType.TinyInt,          "type"),
                   new HobtColumn ( 3, 0x000D, 8, BackupSqlType.BigInt,           "ownerid"),
                   new HobtColumn ( 4, 0x0015, 4, BackupSqlType.Int,              "status"),
                   new HobtColumn ( 5, 0x0019, 2, BackupSqlType.SmallInt,         "fgid"),
                   new HobtColumn ( 6, 0x001B, 6, BackupSqlType.Binary,           "pgfirst"),
                   new HobtColumn ( 7, 0x0021, 6, BackupSqlType.Binary,           "pgroot"),
                   new HobtColumn ( 8, 0x0027, 6, BackupSqlType.Binary,           "pgfirstiam"),
                   new HobtColumn ( 9, 0x002D, 8, BackupSqlType.BigInt,           "pcused"),
                   new HobtColumn (10, 0x0035, 8, BackupSqlType.BigInt,           "pcdata"),
                   new HobtColumn (11, 0x003D, 8, BackupSqlType.BigInt,           "pcreserved"),
                   new HobtColumn (12, 0x0045, 4, BackupSqlType.Int,              "dbfragid")
                };
            }
        }

        /// <summary>
        /// No variable or sparse columns; a new empty array is returned on each read.
        /// </summary>
        public override IHobtColumn[] VariableColumns { get { return new IHobtColumn[] { }; } }
        public override IHobtColumn[] SparseColumns { get { return new IHobtColumn[] { }; } }
    }
}
