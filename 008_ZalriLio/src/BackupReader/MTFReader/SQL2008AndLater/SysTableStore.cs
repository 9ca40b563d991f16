/*
 * Fills the store's SQL tables with the backup's system catalog tables so that later lookups can
 * query them. Initialise must run in a fixed order. sysallocunits is found by page scan and read
 * with a hand-made schema. Its rows give the first IAM pages of sysrowsets, sysrscols, syscolpars
 * and sysseobjvalues, which are also read with hand-made schemas. Once those are loaded,
 * SchemaProvider can describe sysschobjs and every further catalog table by name. Progress is
 * reported in fifteen steps; InitialiseMetaInformation is a lighter path that only records
 * database properties.
 */
using System;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;
using System.Data;
using ZalriLio.LogRescue.Engine.DBInternals;
using ZalriLio.BackupReader.MTFReader.SQL2008AndLater.Schemas;
using ZalriLio.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.SQL2008AndLater
{
    class SysTableStore : SysTableStoreBase
    {
        public SysTableStore()
        {
            // Opens the data store at construction, before any table can be created or filled.
            Open();
        }

        protected override RowProvider GetRowProvider(IPageProvider pageProvider)
        {
            return new RowProvider(pageProvider,true);
        }

        /// <summary>
        /// Writes only the database properties row, yet marks the store both bootstrapped and
        /// initialised; no catalog tables are loaded on this path.
        /// </summary>
        public override void InitialiseMetaInformation(IPageProvider pageProvider,IProgressTracker tracker)
        {
            tracker.SetStatus(0);
            PopulateDBPropertiesTable(pageProvider);
            tracker.SetStatus(100);
            m_Bootstrapped = true;
            m_Initialised = true;
        }

        private const int TABLES_TO_POPULATE = 15;
        /// <summary>
        /// Appended to each index name and incremented per index so that names never repeat.
        /// </summary>
        int m_MaxIndexID;

        private void CreateIndex(string table, string columns)
        {
            // Example: with m_MaxIndexID at 3, CreateIndex("sysrowsets","idmajor") issues CREATE
            // INDEX sysrowsets_3 ON sysrowsets (idmajor); and leaves the counter at 4. columns is
            // inserted verbatim, so "id, subid" makes a two-column index.
            string cmd = string.Format("CREATE INDEX {1}_{0} ON {1} ({2});", m_MaxIndexID++,table, columns);

            using (var index = m_DataStore.CreateCommand())
            {
                index.CommandText = cmd;
                index.ExecuteNonQuery();
            }
        }
        public override void Initialise(IPageProvider pageProvider,IProgressTracker tracker)
        {
            ISchemaProvider schemaProvider = new SchemaProvider(pageProvider, this);
            RowProvider rowProvider = GetRowProvider(pageProvider);

            tracker.SetStatus(0);
            // Counts finished steps. Each SetStatus below reports count*100/15 with integer
            // division, so 1 step gives 6 and the fifteenth gives 100.
            int initialiseStatus = 0;

            // Populate a hardwired schema for sysallocunits
            var sysAUschema = new SysAllocUnits(SysAllocUnits.GetFirstIAM(pageProvider));
            // sysallocunits must come first, because GetFirstIAM for every later hardwired table
            // queries its rows by ownerid; that is why ownerid is indexed next.
            PopulateTableFromBackupTable("sysallocunits", sysAUschema.Columns,
                                         rowProvider.GetTableRowsFromIAM(sysAUschema.AllocUnitID,
                                                                         new TableSchema(sysAUschema), null));

            CreateIndex("sysallocunits","ownerid");

            tracker.SetStatus(++initialiseStatus*100/TABLES_TO_POPULATE);

            // Now sysrowsets
            var sysRowsetsSchema = new SysRowsets( GetFirstIAM(SysRowsets.AUID) );
            // The sysrowsets first IAM is read from the rows just loaded. The rowsetid and idmajor
            // indexes serve SchemaProvider's lookups.
            PopulateTableFromBackupTable("sysrowsets",sysRowsetsSchema.Columns,
                                         rowProvider.GetTableRowsFromIAM(sysRowsetsSchema.AllocUnitID,
                                                                         new TableSchema(sysRowsetsSchema), null));
            CreateIndex("sysrowsets", "rowsetid");
            CreateIndex("sysrowsets","idmajor");
            tracker.SetStatus(++initialiseStatus * 100 / TABLES_TO_POPULATE);

            // sysrscols
            var sysRscolsSchema = new SysRsCols( GetFirstIAM(SysRsCols.AUID));
            // The rsid and rscolid indexes back the column-mapping queries in
            // SchemaProvider.GetTableSchema.
            PopulateTableFromBackupTable("sysrscols", sysRscolsSchema.Columns,
                                         rowProvider.GetTableRowsFromIAM(sysRscolsSchema.AllocUnitID,
                                                                         new TableSchema(sysRscolsSchema), null));
            CreateIndex("sysrscols", "rscolid");
            CreateIndex("sysrscols", "rsid");
            tracker.SetStatus(++initialiseStatus * 100 / TABLES_TO_POPULATE);

            // syscolpars
            var sysCoLparsSchema = new SysColPars( GetFirstIAM(SysColPars.AUID));
            // Supplies the column names that SchemaProvider.GetTableSchema queries by id and
            // colid.
            PopulateTableFromBackupTable("syscolpars", sysCoLparsSchema.Columns,
                                         rowProvider.GetTableRowsFromIAM(sysCoLparsSchema.AllocUnitID,
                                                                         new TableSchema(sysCoLparsSchema), null));
            CreateIndex("syscolpars", "id");
            CreateIndex("syscolpars", "colid");
            tracker.SetStatus(++initialiseStatus * 100 / TABLES_TO_POPULATE);

            // sysseobjvalues
            var sysSeObjValuesSchema = new SysSeObjValues( GetFirstIAM(SysSeObjValues.AUID));
            PopulateTableFromBackupTable("sysseobjvalues", sysSeObjValuesSchema.Columns,
                                         rowProvider.GetTableRowsFromIAM(sysSeObjValuesSchema.AllocUnitID,
                                                                         new TableSchema(sysSeObjValuesSchema), null));
            CreateIndex("sysseobjvalues", "id, subid");
            tracker.SetStatus(++initialiseStatus * 100 / TABLES_TO_POPULATE);

            // Set once the five hand-described tables are loaded, before the first schema is
            // derived from stored catalog rows.
            m_Bootstrapped = true;

            // Alloc unit ID for sysschobjs.clust - this is used to decode columns
            MTFReader.HobtSchema sysschObjsSchema = schemaProvider.GetHobtSchema( new AllocUnitID((ushort)1, 34) );

            // We've now got enough information to scan sysschobjs - get relevant info out

            PopulateTableFromBackupTable("sysschobjs", sysschObjsSchema.Columns,
                                         rowProvider.GetTableRowsFromIAM(sysschObjsSchema.AllocUnitID,
                                                                         new TableSchema(sysschObjsSchema), null));
            // sysschobjs must be loaded before any PopulateSystemTable call, because GetObjectID
            // with a null schema resolves each name against it directly. The sysclsobjs load right
            // after therefore does not depend on sysclsobjs itself.
            CreateIndex("sysschobjs", "id");

            PopulateSystemTable("sysclsobjs", schemaProvider, rowProvider);
            // sysschobjs and sysclsobjs share this one progress step, which keeps the total at
            // fifteen.
            tracker.SetStatus(++initialiseStatus * 100 / TABLES_TO_POPULATE);

            PopulateSystemTable("sysscalartypes", schemaProvider, rowProvider);
            tracker.SetStatus(++initialiseStatus * 100 / TABLES_TO_POPULATE);

            PopulateSystemTable("sysfiles1", schemaProvider, rowProvider);
            tracker.SetStatus(++initialiseStatus * 100 / TABLES_TO_POPULATE);

            PopulateSystemTable("sysnsobjs", schemaProvider, rowProvider);
            tracker.SetStatus(++initialiseStatus * 100 / TABLES_TO_POPULATE);

            PopulateSystemTable("systypedsubobjs", schemaProvider, rowProvider);
            tracker.SetStatus(++initialiseStatus * 100 / TABLES_TO_POPULATE);

            PopulateSystemTable("sysidxstats", schemaProvider, rowProvider);
            tracker.SetStatus(++initialiseStatus * 100 / TABLES_TO_POPULATE);

            PopulateSystemTable("sysiscols", schemaProvider, rowProvider);
            // Among the tables loaded by name, only this one gets an index, on idmajor.
            CreateIndex("sysiscols","idmajor");
            tracker.SetStatus(++initialiseStatus * 100 / TABLES_TO_POPULATE);

            PopulateSystemTable("sysowners", schemaProvider, rowProvider);
            tracker.SetStatus(++initialiseStatus * 100 / TABLES_TO_POPULATE);

            PopulateSystemTable("sysprivs", schemaProvider, rowProvider);
            tracker.SetStatus(++initialiseStatus * 100 / TABLES_TO_POPULATE);

            PopulateSystemTable("syssingleobjrefs", schemaProvider, rowProvider);
            tracker.SetStatus(++initialiseStatus * 100 / TABLES_TO_POPULATE);
            
            // Runs after the fifteenth step, so status already reads 100 while the properties row
            // is written.
            PopulateDBPropertiesTable(pageProvider);
            
            m_Initialised = true;
        }

        /// <summary>
        /// Creates the properties table and inserts a single row: the page provider's default
        /// collation and a flag read from page 9 of file 1.
        /// </summary>
        private void PopulateDBPropertiesTable(IPageProvider pageProvider)
        {
            // Create DB Properties Table (special cased)
            // CollationID and Full-Text enabled state
            using (IDbCommand command = m_DataStore.CreateCommand())
            {
                command.CommandText = "CREATE TABLE "+BackupReaderConstants.DatabasePropertiesTableName+"(CollationID int, FullTextEnabled boolean)";
                command.ExecuteNonQuery();
            }

            byte[] buffer = new byte[8192];
            pageProvider.GetPage(new PageAndFileID(9, 1), buffer);
            AllocUnitID auid; // unused, but required out parm
            Page.ParseHeader(buffer, out auid);
            // The flag is bit 0x20 of the byte at 403 plus the 16-bit value stored in the buffer's
            // last two bytes (8190–8191). For example, a stored value of 96 means byte 499 is
            // tested.
            bool dbftEnabled = (((uint)buffer[403 + BitConverter.ToInt16(buffer, 8190)] & 0x20) >0);
            
            using (IDbCommand propcommand = m_DataStore.CreateCommand())
            {
                propcommand.CommandText = "INSERT INTO "+BackupReaderConstants.DatabasePropertiesTableName+" VALUES(@collationID,@fullTextEnabled)";
                SysTableStoreBase.AddParamWithValue(propcommand,"@collationID",pageProvider.DefaultCollationID);
                SysTableStoreBase.AddParamWithValue(propcommand,"@fullTextEnabled",dbftEnabled);
                propcommand.ExecuteNonQuery();
            }

        }

        private void PopulateSystemTable(string name, ISchemaProvider schemaProvider,RowProvider rowProvider)
        {            
            // Resolves the name in schema ID 4 through sysschobjs, builds its table schema from
            // the stored catalog rows, then reads rows from the first partition's allocation unit.
            uint objectID = schemaProvider.GetObjectID(null, name);
            TableSchema schema = schemaProvider.GetTableSchema(objectID);
            PopulateTableFromBackupTable(name, schema.Columns, rowProvider.GetTableRowsFromIAM(
                schema.HobtSchemas[0].AllocUnitID, schema, null));
        }

        // Find the first IAM for this alloc unit
        private PageAndFileID GetFirstIAM(AllocUnitID auID)
        {
            PageAndFileID retVal;

            using (IDbCommand command = m_DataStore.CreateCommand())
            {
                // Matches ownerid against the allocation unit ID's numeric value. The first row
                // wins, and no row yields NULL_PAGEANDFILE_ID rather than an exception.
                command.CommandText = "SELECT pgfirstiam FROM sysallocunits WHERE ownerid=@auID;";
                SysTableStoreBase.AddParamWithValue(command, "@auID", auID.auID);

                using(var rows = command.ExecuteReader())
                {
                    if( !rows.Read() )
                        return PageAndFileID.NULL_PAGEANDFILE_ID;

                    // pgfirstiam is read as 6 bytes, matching its 6-byte Binary definition in
                    // SysAllocUnits, and decoded by PageAndFileID from offset 0.
                    byte[] fileAndPage = new byte[6];
                    rows.GetBytes(0, 0, fileAndPage, 0, fileAndPage.Length);
                    retVal = new PageAndFileID(fileAndPage, 0);
                }
            }

            return retVal;
        }
    }
}
