/*
 * Loads the system tables of a SQL 2000 backup into a local data store, in an order where each
 * step depends only on what came before. sysindexes is read with a hardcoded schema. syscolumns is
 * then read with a hardcoded schema whose first IAM is looked up in the sysindexes copy. The store
 * is then marked bootstrapped, so SchemaProvider can derive every later table's schema from those
 * two. sysobjects follows, then tables resolved by name through sysobjects; indexes are added on
 * lookup columns along the way, and a database properties row is written last.
 * InitialiseMetaInformation writes only that properties row.
 */
using System;
using System.Data;
using ZalriLio.LogRescue.Engine.DBInternals;
using ZalriLio.BackupReader.MTFReader.Schemas;

namespace ZalriLio.BackupReader.MTFReader.SQL2000
{
    internal class SysTableStore : SysTableStoreBase
    {
        public SysTableStore()
        {
            Open();
        }

        protected override RowProvider GetRowProvider( IPageProvider pageProvider )
        {
            return new RowProvider( pageProvider, false );
        }

        /// <summary>
        /// Progress divisor: each report is step * 50 / 12 in integer arithmetic, so step 1 gives 4
        /// and step 6 gives 25. The bare step++ calls advance the counter without reporting, and
        /// the final step, 24, reports exactly 100.
        /// </summary>
        const int TABLES_TO_POPULATE = 12;

        /// <summary>
        /// Sets both flags after writing only the properties table; no system tables are loaded on
        /// this path.
        /// </summary>
        public override void InitialiseMetaInformation( IPageProvider pageProvider, IProgressTracker tracker )
        {
            tracker.SetStatus( 0 );
            PopulateDBPropertiesTable( pageProvider );
            tracker.SetStatus( 100 );
            m_Bootstrapped = true;
            m_Initialised = true;
        }

        public override void Initialise( IPageProvider pageProvider, IProgressTracker tracker )
        {
            ISchemaProvider schemaProvider = new SchemaProvider( pageProvider, this );
            RowProvider rowProvider = this.GetRowProvider( pageProvider );

            tracker.SetStatus( 0 );
            int step = 0;

            //Populate the sysindexes table - no way to get schema from the db, so use the hardcoded one
            MTFReader.HobtSchema sysIndsSchema = new SysIndexesSchema( SysIndexesSchema.GetFirstIAM( pageProvider ) );
            // Object id 2 with index id 1 addresses the sysindexes rows.
            PopulateTableFromBackupTable( "sysindexes", sysIndsSchema.Columns, rowProvider.GetTableRowsFromIAM( new AllocUnitID( 1, (uint) 2 ), new TableSchema( sysIndsSchema ), null ) );
            tracker.SetStatus( ++step * 50 / TABLES_TO_POPULATE );

            // Index names come from CreateIndex's counter, so this first one is sysindexes_0.
            CreateIndex( "sysindexes", "id" );
            tracker.SetStatus( ++step * 50 / TABLES_TO_POPULATE );

            //Populate the syscolumns table - again using the hardcoded schema
            MTFReader.HobtSchema sysColsSchema = new SysColumnsSchema( this.GetFirstIAM( 3 ) );
            PopulateTableFromBackupTable( "syscolumns", sysColsSchema.Columns, rowProvider.GetTableRowsFromIAM( new AllocUnitID( 1, (uint) 3 ), new TableSchema( sysColsSchema ), null ) );
            tracker.SetStatus( ++step * 50 / TABLES_TO_POPULATE );

            CreateIndex( "syscolumns", "id" );
            tracker.SetStatus( ++step * 50 / TABLES_TO_POPULATE );

            // Set here because SchemaProvider.GetObjectID, which PopulateSystemTable uses, throws
            // until the flag is set. From this point on, schemas come from the copied syscolumns
            // and sysindexes.
            m_Bootstrapped = true;

            // sysobjects is object id 1. Unlike the first two tables, its schema is read from the
            // copied catalog.
            TableSchema sysObjsSchema = schemaProvider.GetTableSchema( 1 );
            PopulateTableFromBackupTable( "sysobjects", sysObjsSchema.Columns, rowProvider.GetTableRowsFromIAM( new AllocUnitID( 1, 1 ), sysObjsSchema, null ) );
            tracker.SetStatus( ++step * 50 / TABLES_TO_POPULATE );

            CreateIndex( "sysobjects", "id" );
            tracker.SetStatus( ++step * 50 / TABLES_TO_POPULATE );

            //Populate nice user-friendly database objects
            PopulateSystemTable( "systypes", schemaProvider, rowProvider );

            tracker.SetStatus( ++step * 50 / TABLES_TO_POPULATE );

            CreateIndex( "systypes", "xusertype" );

            tracker.SetStatus( ++step * 50 / TABLES_TO_POPULATE );

            // PopulateSystemTable looks names up with no owner, so they resolve under uid 1 even
            // though sysusers is not loaded yet.
            PopulateSystemTable( "syscomments", schemaProvider, rowProvider ); step++;

            tracker.SetStatus( ++step * 50 / TABLES_TO_POPULATE );
            PopulateSystemTable( "syspermissions", schemaProvider, rowProvider ); step++;

            tracker.SetStatus( ++step * 50 / TABLES_TO_POPULATE );
            PopulateSystemTable( "sysusers", schemaProvider, rowProvider );

            tracker.SetStatus( ++step * 50 / TABLES_TO_POPULATE );
            // The uid index supports the sysusers subquery in GetObjectID when a schema name is
            // given.
            CreateIndex( "sysusers", "uid" );

            tracker.SetStatus( ++step * 50 / TABLES_TO_POPULATE );
            PopulateSystemTable( "sysdepends", schemaProvider, rowProvider ); step++;

            tracker.SetStatus( ++step * 50 / TABLES_TO_POPULATE );
            PopulateSystemTable( "sysreferences", schemaProvider, rowProvider ); step++;

            tracker.SetStatus( ++step * 50 / TABLES_TO_POPULATE );
            PopulateSystemTable( "sysfulltextcatalogs", schemaProvider, rowProvider ); step++;

            tracker.SetStatus( ++step * 50 / TABLES_TO_POPULATE );
            PopulateSystemTable( "sysfulltextnotify", schemaProvider, rowProvider ); step++;

            tracker.SetStatus( ++step * 50 / TABLES_TO_POPULATE );
            PopulateSystemTable( "sysfilegroups", schemaProvider, rowProvider ); step++;

            tracker.SetStatus( ++step * 50 / TABLES_TO_POPULATE );

            // Written last, after every catalog table is in place.
            PopulateDBPropertiesTable( pageProvider );

            //Won't be doing anymore additions so we can index from now on
            m_Initialised = true;
        }

        /// <summary>
        /// Creates the properties table, then fills its single row with the page provider's default
        /// collation and a flag read from page 9 of file 1.
        /// </summary>
        private void PopulateDBPropertiesTable( IPageProvider pageProvider )
        {
            using ( IDbCommand cmd = m_DataStore.CreateCommand() )
            {
                cmd.CommandText = "CREATE TABLE " + Shared.SQL.BackupReaderInterfaces.BackupReaderConstants.DatabasePropertiesTableName + "(CollationID int, FullTextEnabled boolean)";
                cmd.ExecuteNonQuery();
            }

            byte[] bootPage = new byte[8192];
            pageProvider.GetPage( new PageAndFileID( 9, 1 ), bootPage );

            AllocUnitID headerAUID;
            Page.ParseHeader( bootPage, out headerAUID );

            // The full-text flag is bit 0x20 of the byte 403 bytes past the 16-bit offset stored
            // in the last two bytes of the page.
            bool fullTextEnabled = ( bootPage[403 + BitConverter.ToInt16( bootPage, 8190 )] & 0x20 ) > 0;

            using ( IDbCommand cmd = m_DataStore.CreateCommand() )
            {
                cmd.CommandText = "INSERT INTO " + Shared.SQL.BackupReaderInterfaces.BackupReaderConstants.DatabasePropertiesTableName + " VALUES(@collationID,@fullTextEnabled)";
                AddParamWithValue( cmd, "@collationID", pageProvider.DefaultCollationID );
                AddParamWithValue( cmd, "@fullTextEnabled", fullTextEnabled );
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Resolves the table by name under uid 1, builds its schema through index id 1, and copies
        /// its rows with GetTableRowsFromIAM on allocation unit (1, objID).
        /// </summary>
        private void PopulateSystemTable( string name, ISchemaProvider schemaProvider, RowProvider rowProvider )
        {
            uint objID = schemaProvider.GetObjectID ( null, name );
            TableSchema tblSchema = schemaProvider.GetTableSchema ( objID );
            PopulateTableFromBackupTable ( name, tblSchema.Columns, rowProvider.GetTableRowsFromIAM ( new AllocUnitID ( 1, objID ), tblSchema, null ) );
        }

        /// <summary>
        /// Counter that keeps index names distinct: the calls in Initialise yield sysindexes_0,
        /// syscolumns_1, sysobjects_2, systypes_3 and sysusers_4.
        /// </summary>
        int maxIndexID = 0;

        private void CreateIndex ( string table, string columns )
        {
            string idxName = string.Format ( "{1}_{0}", maxIndexID++, table );
            string cmdTxt =
                string.Format ( "CREATE INDEX {0} ON {1} ({2});", idxName, table, columns );
            using ( IDbCommand cmd = m_DataStore.CreateCommand () )
            {
                cmd.CommandText = cmdTxt;
                cmd.ExecuteNonQuery ();
            }
        }
        /// <summary>
        /// Reads the 6-byte first IAM id of the heap or clustered row from the local sysindexes
        /// copy, or returns the null page id when there is none.
        /// </summary>
        PageAndFileID GetFirstIAM ( int objectID )
        {
            using ( IDbCommand cmd = m_DataStore.CreateCommand () )
            {
                cmd.CommandText = "SELECT FirstIAM FROM sysindexes WHERE id=@objectID AND indid < 2;";
                SysTableStoreBase.AddParamWithValue ( cmd, "@objectID", objectID );
                using ( IDataReader reader = cmd.ExecuteReader () )
                {
                    if ( !reader.Read () )
                        return PageAndFileID.NULL_PAGEANDFILE_ID;
                    byte[] iam = new byte [6];
                    reader.GetBytes ( 0, 0, iam, 0, iam.Length );
                    return new PageAndFileID ( iam, 0 );
                }
            }
        }
    }
}
