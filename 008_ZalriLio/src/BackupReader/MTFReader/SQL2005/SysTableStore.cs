/*
 * Loads the catalog tables of a database backup into the local data store so they can be queried
 * with SQL. Initialise first reads six bootstrap tables using built-in schemas, each located
 * through the sysallocunits rows loaded just before it. It then loads thirteen more tables using
 * schemas that SchemaProvider derives from those six. Indexes are added after selected tables to
 * speed the lookups that follow, and progress is reported in nineteen steps.
 * InitialiseMetaInformation is a lighter path that only records the default collation and the
 * full-text flag.
 */
using System;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;
using System.Data;
using ZalriLio.BackupReader.MTFReader.Schemas;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader.SQL2005
{
    internal class SysTableStore : SysTableStoreBase
    {
        /// <summary>
        /// Matches the nineteen tables Initialise loads, so the last step reports 100. After the
        /// first table the status is 1*100/19 = 5 under integer division.
        /// </summary>
        const int TABLES_TO_POPULATE = 19;
        //The number of tables we populate, in case anybody cares

        public SysTableStore()
        {
            // The data store is opened as soon as the object is constructed.
            Open();
        }

        protected override RowProvider GetRowProvider(IPageProvider pageProvider)
        {
            return new RowProvider(pageProvider, true);
        }

        /// <summary>
        /// Incremented by each CreateIndex call, so every index gets a distinct name suffix.
        /// </summary>
        private int m_MaxIndexID;

        /// <summary>
        /// Creates only the database properties table, then marks the store both bootstrapped and
        /// initialised.
        /// </summary>
        public override void InitialiseMetaInformation(IPageProvider pageProvider, IProgressTracker tracker)
        {
            tracker.SetStatus(0);
            PopulateDBPropertiesTable(pageProvider);
            tracker.SetStatus(100);

            m_Bootstrapped = true;
            m_Initialised = true;
        }

        public override void Initialise(IPageProvider pageProvider, IProgressTracker tracker)
        {
            ISchemaProvider schemaProvider = new SchemaProvider(pageProvider, this);
            RowProvider rowProvider = GetRowProvider(pageProvider);

            tracker.SetStatus(0);

            int nTablesPopulated = 0;

            // sysallocunits comes first because its first IAM is found through the page provider.
            // Every later bootstrap table finds its own IAM by querying this table.
            var sysAllocUnits = new SysAllocUnits(SysAllocUnits.GetFirstIAM(pageProvider));

            PopulateTableFromBackupTable("sysallocunits", sysAllocUnits.Columns,
                                         rowProvider.GetTableRowsFromIAM(sysAllocUnits.AllocUnitID,
                                                                         new TableSchema(sysAllocUnits),
                                                                         null));
            // The ownerid index serves GetFirstIAM and HobtSchema, both of which filter on that
            // column.
            CreateIndex("sysallocunits", "ownerid");
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);
            var sysRowsets = new SysRowsets(GetFirstIAM(SysRowsets.AUID));

            PopulateTableFromBackupTable("sysrowsets", sysRowsets.Columns,
                                         rowProvider.GetTableRowsFromIAM(sysRowsets.AllocUnitID,
                                                                         new TableSchema(sysRowsets),
                                                                         /*allocUnits*/ null));

            // rowsetid and idmajor are the columns that SchemaProvider filters sysrowsets on.
            CreateIndex("sysrowsets", "rowsetid");
            CreateIndex("sysrowsets", "idmajor");
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);

            var sysRowsetColumns = new SysRowsetColumns(GetFirstIAM(SysRowsetColumns.AUID));

            PopulateTableFromBackupTable("sysrowsetcolumns", sysRowsetColumns.Columns,
                                         rowProvider.GetTableRowsFromIAM(sysRowsetColumns.AllocUnitID,
                                                                         new TableSchema(sysRowsetColumns),
                                                                         /*allocUnits*/ null));
            CreateIndex("sysrowsetcolumns", "rowsetid");
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);

            var sysHobtColumns = new SysHobtColumns(GetFirstIAM(SysHobtColumns.AUID));

            PopulateTableFromBackupTable("syshobtcolumns", sysHobtColumns.Columns,
                                         rowProvider.GetTableRowsFromIAM(sysHobtColumns.AllocUnitID,
                                                                         new TableSchema(sysHobtColumns),
                                                                         /*allocUnits*/ null));
            // hobtid is the filter used by HobtSchema and by the index queries.
            CreateIndex("syshobtcolumns", "hobtid");
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);

            var sysSchObjs = new SysSchObjs(GetFirstIAM(SysSchObjs.AUID));

            PopulateTableFromBackupTable("sysschobjs", sysSchObjs.Columns,
                                         rowProvider.GetTableRowsFromIAM(sysSchObjs.AllocUnitID,
                                                                         new TableSchema(sysSchObjs),
                                                                         /*allocUnits*/ null));
            CreateIndex("sysschobjs", "id");
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);

            var sysColPars = new SysColPars(GetFirstIAM(SysColPars.AUID));

            PopulateTableFromBackupTable("syscolpars", sysColPars.Columns,
                                         rowProvider.GetTableRowsFromIAM(sysColPars.AllocUnitID,
                                                                         new TableSchema(sysColPars),
                                                                         /*allocUnits*/ null));
            CreateIndex("syscolpars", "id");
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);

            // Set before the schema-driven loads below, which go through SchemaProvider and need
            // the six tables above already populated.
            m_Bootstrapped = true;
            // sysclsobjs can be loaded this way because a null schema name makes GetObjectID use
            // ID 4 without querying sysclsobjs.
            PopulateSystemTable("sysclsobjs", schemaProvider, rowProvider);
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);
            PopulateSystemTable("sysscalartypes", schemaProvider, rowProvider);
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);
            PopulateSystemTable("sysfiles1", schemaProvider, rowProvider);
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);
            PopulateSystemTable("syshobts", schemaProvider, rowProvider);
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);
            PopulateSystemTable("sysserefs", schemaProvider, rowProvider);
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);
            PopulateSystemTable("sysnsobjs", schemaProvider, rowProvider);
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);
            PopulateSystemTable("systypedsubobjs", schemaProvider, rowProvider);
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);
            PopulateSystemTable("sysidxstats", schemaProvider, rowProvider);
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);
            PopulateSystemTable("sysiscols", schemaProvider, rowProvider);
            // The clustered-key query filters sysiscols on idmajor.
            CreateIndex("sysiscols", "idmajor");
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);
            PopulateSystemTable("sysowners", schemaProvider, rowProvider);
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);
            PopulateSystemTable("sysprivs", schemaProvider, rowProvider);
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);
            PopulateSystemTable("syssingleobjrefs", schemaProvider, rowProvider);
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);
            PopulateSystemTable("sysxprops", schemaProvider, rowProvider);
            tracker.SetStatus(++nTablesPopulated*100/TABLES_TO_POPULATE);

            // Runs after all tables have loaded and is not part of the progress count.
            PopulateDBPropertiesTable(pageProvider);

            m_Initialised = true;
        }

        /// <summary>
        /// Creates the properties table and stores one row holding the page provider's default
        /// collation and a full-text flag read from page 9 of file 1.
        /// </summary>
        private void PopulateDBPropertiesTable(IPageProvider pageProvider)
        {
            using (IDbCommand cmd = m_DataStore.CreateCommand())
            {
                cmd.CommandText = "CREATE TABLE " + BackupReaderConstants.DatabasePropertiesTableName +
                                  "(CollationID int, FullTextEnabled boolean)";
                cmd.ExecuteNonQuery();
            }
            var buffer = new Byte[8192];
            pageProvider.GetPage(new PageAndFileID((UInt32) 9, (UInt16) 1),
                                 buffer);
            AllocUnitID headerAllocUnitID;
            Page.ParseHeader(buffer, out headerAllocUnitID);
            // The boot page stores the flag for a full-text-enabled database.
            bool fulltextEnabled = (buffer[403 + BitConverter.ToInt16(buffer, 8190)] &
                                    32) > 0;

            using (IDbCommand cmd = m_DataStore.CreateCommand())
            {
                cmd.CommandText = "INSERT INTO " + BackupReaderConstants.DatabasePropertiesTableName +
                                  " VALUES(@collationID,@fullTextEnabled)";
                AddParamWithValue(cmd, "@collationID", pageProvider.DefaultCollationID);
                AddParamWithValue(cmd, "@fullTextEnabled", fulltextEnabled);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// With m_MaxIndexID at 0, CreateIndex("sysallocunits", "ownerid") runs CREATE INDEX
        /// sysallocunits_0 ON sysallocunits (ownerid); and then the counter moves to 1.
        /// </summary>
        private void CreateIndex(string table, string columns)
        {
            string cmdText = String.Format("CREATE INDEX {1}_{0} ON {1} ({2});", m_MaxIndexID++, table,
                                           columns);
            using (IDbCommand cmd = m_DataStore.CreateCommand())
            {
                cmd.CommandText = cmdText;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Finds the table by name in the system schema and derives its schema through
        /// SchemaProvider. It then reads the rows from the allocation unit of the first hobt
        /// schema.
        /// </summary>
        void PopulateSystemTable(string name, ISchemaProvider schemaProvider, RowProvider rowProvider)
        {
            uint objectID = schemaProvider.GetObjectID(null, name);
            TableSchema schema = schemaProvider.GetTableSchema(objectID);
            PopulateTableFromBackupTable(name, schema.Columns,
                                         rowProvider.GetTableRowsFromIAM(schema.HobtSchemas[0].AllocUnitID,
                                                                         schema, null));
        }

        /// <summary>
        /// Looks up the first IAM of the allocation unit whose owner is the given ID, reading the
        /// first six bytes of pgfirstiam. If no row exists it returns NULL_PAGEANDFILE_ID rather
        /// than throwing.
        /// </summary>
        PageAndFileID GetFirstIAM(AllocUnitID auID)
        {
            using (IDbCommand cmd = m_DataStore.CreateCommand())
            {
                cmd.CommandText = @"SELECT pgfirstiam FROM sysallocunits WHERE ownerid=@auID;";
                AddParamWithValue(cmd, "@auID", auID.auID);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        return PageAndFileID.NULL_PAGEANDFILE_ID; //no entry for object
                    var buffer4 = new Byte[6];
                    reader.GetBytes(0, 0, buffer4, 0, buffer4.Length);
                    return new PageAndFileID(buffer4, 0);
                }
            }
        }
    }
}
