/*
 * Describes the fixed row layout of the sysallocunits allocation unit and locates its first IAM
 * page. GetFirstIAM scans pages 0 to 999 of file 1 and returns the first page whose header names
 * this allocation unit and whose type is 10. The column list is hardcoded, with no variable-length
 * or sparse columns.
 */
using ZalriLio.LogRescue.Engine.DBInternals;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.Schemas
{
    internal class SysAllocUnits : HobtSchema
    {
        /// <summary>
        /// Index id 0 and object id 7, in the (index, object) argument order used elsewhere for
        /// AllocUnitID.
        /// </summary>
        public static readonly AllocUnitID AUID = new AllocUnitID ( 0x0000, 0x00000007 );

        public static PageAndFileID GetFirstIAM ( IPageProvider pageProvider )
        {
            byte[] page = new byte[8192];
            // One buffer is reused for every page, and pages the provider cannot return are
            // skipped.
            for ( uint pageID = 0; pageID < 1000; ++pageID )
            {
                PageAndFileID pageAndFileId = new PageAndFileID ( pageID, 1 );
                if ( pageProvider.GetPage ( pageAndFileId, page ) )
                {
                    AllocUnitID auID;
                    PageHeader pageHeader = Page.ParseHeader ( page, out auID );
                    if ( auID == AUID && pageHeader.m_Type == 10 )
                    {
                        return pageAndFileId;
                    }
                }
            }
            // Reached only when no page up to 999 matched; the log note is written before the
            // generic fatal error is thrown.
            Logger.Default.Log( "sysallocunits first IAM not found in first 1000 pages" );
            throw new BackupReaderException( Strings.Error_GenericInitFatalError );
        }

        public SysAllocUnits ( PageAndFileID firstIAM )
        {
            FirstIAM = firstIAM;
            AllocUnitID = AUID;
        }

        public override IHobtColumn [] FixedColumns
        {
            get
            {
                // Columns are laid end to end from byte 4: each offset is the previous offset plus
                // its length, e.g. 4 + 8 = 12 and 12 + 1 = 13, ending at 61 + 8 = 69. A new array
                // is built on every call.
                return new IHobtColumn[]
                       {
                           new HobtColumn (  1,  4, 8, BackupSqlType.sqlBigint, "auid") ,
                           new HobtColumn (  2, 12, 1, BackupSqlType.sqlTinyint, "type" ),
                           new HobtColumn (  3, 13, 8, BackupSqlType.sqlBigint, "ownerid" ),
                           new HobtColumn (  4, 21, 4, BackupSqlType.Int, "status" ),
                           new HobtColumn (  5, 25, 2, BackupSqlType.sqlSmallint, "fgid" ),
                           new HobtColumn (  6, 27, 6, BackupSqlType.Binary, "pgfirst" ),
                           new HobtColumn (  7, 33, 6, BackupSqlType.Binary, "pgroot" ),
                           new HobtColumn (  8, 39, 6, BackupSqlType.Binary, "pgfirstiam" ),
                           new HobtColumn (  9, 45, 8, BackupSqlType.sqlBigint, "pcused" ),
                           new HobtColumn ( 10, 53, 8, BackupSqlType.sqlBigint, "pcdata" ),
                           new HobtColumn ( 11, 61, 8, BackupSqlType.sqlBigint, "pcreserved" )
                       };
            }
        }
        public override IHobtColumn [] VariableColumns
        {
            get
            {
                return new IHobtColumn[0];
            }
        }
        public override IHobtColumn [] SparseColumns
        {
            get
            {
                return new IHobtColumn[0];
            }
        }
    }
}
