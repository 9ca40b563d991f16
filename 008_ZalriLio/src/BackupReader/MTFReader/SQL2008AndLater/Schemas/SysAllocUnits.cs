/*
 * Describes the physical row layout of sysallocunits by hand and finds its first IAM page by
 * scanning pages. This table has to be read before any catalog rows exist that could describe it
 * or point to it. SysTableStore.Initialise uses GetFirstIAM and the constructor first, then reads
 * the other catalog tables' IAM locations out of the rows loaded through this schema.
 */
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader.SQL2008AndLater.Schemas
{
    class SysAllocUnits : MTFReader.HobtSchema
    {
        /// <summary>
        /// Compared against each scanned page header's allocation unit ID in GetFirstIAM, and set
        /// as this schema's AllocUnitID.
        /// </summary>
        public readonly static AllocUnitID AUID = new AllocUnitID(0,7);
       
        // Find the IAM for sysallocunits
        public static PageAndFileID GetFirstIAM(IPageProvider pageProvider)
        {
            // One 8192-byte buffer is reused for every read. Pages 0 through 999 of file 1 are
            // tried in order, and pages for which GetPage returns false are skipped. The first
            // page matching both checks is returned.
            byte[] pageData = new byte[8192];
            for( uint i = 0; i < 1000; i++)
            {
                // We wildly assume that there's only one file to worry about at this point...
                PageAndFileID pageAndFileID = new PageAndFileID(i,1);
                if( pageProvider.GetPage(pageAndFileID,pageData) )
                {
                    AllocUnitID auID;
                    PageHeader pageHeader = Page.ParseHeader(pageData, out auID);
                    if( auID == AUID && pageHeader.m_Type == 10 )
                    {
                        // First check is that this is sysallocunits (auid=7) - then check it's an IAM page
                        // per the BOL.
                        return pageAndFileID;
                    }
                }
            }

            // Reaching here means none of the 1000 pages matched; the miss is logged and surfaced
            // as a generic fatal initialisation error.
            Logger.Default.Log("sysallocunits first IAM not found in first 1000 pages");
            throw new BackupReaderException(Strings.Error_GenericInitFatalError);
        }
        public SysAllocUnits(PageAndFileID firstIAM)
        {
            FirstIAM = firstIAM;
            AllocUnitID = AUID;
        }

        public override IHobtColumn[] FixedColumns
        {
            get
            {
                // Entries are packed back to back: each second argument equals the previous
                // entry's second plus third argument (4+8=12, 12+1=13, … 61+8=69), so the fixed
                // part runs from byte 4 to 73. A new array is returned on each read.
                return new IHobtColumn[]
                {
                    new HobtColumn(1,4,8,BackupSqlType.BigInt,"auid"),
                    new HobtColumn(2, 12, 1,BackupSqlType.TinyInt,"type"),
                    new HobtColumn(3, 13, 8, BackupSqlType.BigInt, "ownerid"),
                    new HobtColumn(4, 21, 4, BackupSqlType.Int, "status"),
                    new HobtColumn(5, 25, 2, BackupSqlType.SmallInt, "fgid"),
                    new HobtColumn(6, 27, 6, BackupSqlType.Binary, "pgfirst"),
                    new HobtColumn(7, 33, 6, BackupSqlType.Binary, "pgroot"),
                    new HobtColumn(8, 39, 6, BackupSqlType.Binary, "pgfirstiam"),
                    new HobtColumn(9, 45, 8, BackupSqlType.BigInt, "pcused"),
                    new HobtColumn(10, 53, 8, BackupSqlType.BigInt, "pcdata"),
                    new HobtColumn(11, 61, 8, BackupSqlType.BigInt, "pcreserved"),
                    new HobtColumn(12, 69, 4, BackupSqlType.Int, "dbfragid")
                };
            }
        }

        public override IHobtColumn[] VariableColumns
        {
            get
            {
                // Empty, since every column of this layout is in the fixed list.
                return new IHobtColumn[]
                {
                };
            }
        }

        public override IHobtColumn[] SparseColumns
        {
            get { return new IHobtColumn[] {}; }
        }
        
    }
}
