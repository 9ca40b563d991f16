/*
 * Loads system catalog tables from a backup's pages into a local data store, one table at a time,
 * in an order where each step depends on the ones before it. Sysallocunits is found from the pages
 * directly. The next three tables are located by querying sysallocunits for their first IAM pages.
 * Once those four are loaded, a SchemaProvider can describe the remaining system tables by name.
 * Each table is indexed on the columns that later lookups filter on, and progress is reported in
 * fourteen equal steps. A database properties table with the collation ID and the full-text flag
 * is created last.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ZalriLio.BackupReader.MTFReader.Katmai.Schemas;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader.Katmai
{
	internal class SysTableStore : SysTableStoreBase
	{
		/// <summary>
		/// This counts progress steps, not tables: sysschobjs and sysclsobjs share one step, so
		/// fifteen tables map onto fourteen steps.
		/// </summary>
		private const int TABLES_TO_POPULATE = 14;
		/// <summary>
		/// Appended to each index name so the names stay distinct within this store. It starts at 0
		/// and only ever grows.
		/// </summary>
		private int m_MaxIndexID;
		public SysTableStore()
		{
            // Runs the base class's Open at construction, before any Initialise call uses
            // m_DataStore.
            Open();
		}

		protected override RowProvider GetRowProvider(IPageProvider pageProvider)
		{
			// Initialise gets its row reader through this override.
			return new RowProvider(pageProvider, true);
		}

		/// <summary>
		/// Builds only the properties table, yet sets both flags. After this call the store counts
		/// as bootstrapped and initialised even though no catalog tables were loaded. Progress
		/// jumps straight from 0 to 100.
		/// </summary>
		public override void InitialiseMetaInformation(IPageProvider pageProvider, IProgressTracker tracker)
		{
            tracker.SetStatus(0);
            PopulateDBPropertiesTable(pageProvider);
            tracker.SetStatus(100);

			m_Bootstrapped = true;

			m_Initialised = true;
		}

		private void CreateIndex(string table, string columns)
		{
			// {0} is the counter, {1} the table and {2} the column list. For example, the third
			// call, CreateIndex("sysrowsets", "idmajor"), produces "CREATE INDEX sysrowsets_2 ON
			// sysrowsets (idmajor);".
			const string indexNameFormat = "CREATE INDEX {1}_{0} ON {1} ({2});";

			string indexName = string.Format(indexNameFormat, m_MaxIndexID++, table, columns);
			using (IDbCommand command = m_DataStore.CreateCommand())
			{
				command.CommandText = indexName;
				command.ExecuteNonQuery();
			}

		}

		/// <summary>
		/// The order matters. Each of sysrowsets, sysrscols and syscolpars needs sysallocunits to
		/// be loaded first, and every schemaProvider lookup needs those four tables.
		/// </summary>
		public override void Initialise(IPageProvider pageProvider, IProgressTracker tracker)
		{
            ISchemaProvider schemaProvider = new SchemaProvider(pageProvider, this);

			RowProvider rowProvider = GetRowProvider(pageProvider);

            tracker.SetStatus(0);
			int i = 0;

			// populate the sysAllocunits table
			PageAndFileID firstIAM = SysAllocUnits.GetFirstIAM(pageProvider);
            // sysallocunits cannot supply its own first IAM page because it is still empty, so
            // SysAllocUnits reads that page directly from the backup pages.
            SysAllocUnits allocationUnits = new SysAllocUnits(firstIAM);
			PopulateTableFromBackupTable("sysallocunits", allocationUnits.Columns, 
				rowProvider.GetTableRowsFromIAM(allocationUnits.AllocUnitID, new TableSchema(allocationUnits), null));
			// GetFirstIAM filters on ownerid for the next three tables.
			CreateIndex("sysallocunits", "ownerid"); 
			// Integer division: the first step reports 1*100/14 = 7, and the fourteenth reports
			// 100.
			tracker.SetStatus(++i * 100 / TABLES_TO_POPULATE);

            // populate the sysRowsets table
            SysRowsets rowsets = new SysRowsets(GetFirstIAM(SysRowsets.AUID));
			PopulateTableFromBackupTable("sysrowsets", rowsets.Columns, 
				rowProvider.GetTableRowsFromIAM(rowsets.AllocUnitID, new TableSchema(rowsets), null));
			CreateIndex("sysrowsets", "rowsetid");
			CreateIndex("sysrowsets", "idmajor");
			tracker.SetStatus(++i * 100 / TABLES_TO_POPULATE);

			// populate the sysrscols table
            SysRsCols rscols = new SysRsCols(GetFirstIAM(SysRsCols.AUID));
			PopulateTableFromBackupTable("sysrscols",  rscols.Columns,
				rowProvider.GetTableRowsFromIAM(rscols.AllocUnitID, new TableSchema(rscols), null));
			CreateIndex("sysrscols", "rscolid");
			CreateIndex("sysrscols", "rsid");
			tracker.SetStatus(++i * 100 / TABLES_TO_POPULATE);

			// populate the syscolpars table
            SysColPars colPars = new SysColPars(GetFirstIAM(SysColPars.AUID));
			PopulateTableFromBackupTable("syscolpars", colPars.Columns,
				rowProvider.GetTableRowsFromIAM(colPars.AllocUnitID, new TableSchema(colPars), null));
			CreateIndex("syscolpars", "id");
			CreateIndex("syscolpars", "colid");
			tracker.SetStatus(++i * 100 / TABLES_TO_POPULATE);

			// OK - we've got enough to be able to read user tables.

			m_Bootstrapped = true;


			// Time to open up all the system tables we really need.

			// populate the sysschobjs table
            HobtSchema sysSchObjSchema = schemaProvider.GetHobtSchema(new AllocUnitID(1, 34));
			PopulateTableFromBackupTable("sysschobjs", sysSchObjSchema.Columns,
				rowProvider.GetTableRowsFromIAM(sysSchObjSchema.AllocUnitID, new TableSchema(sysSchObjSchema), null));
			CreateIndex("sysschobjs", "id");

            // No progress update comes between these two tables, so they count as one of the
            // fourteen steps.
            PopulateSystemTable("sysclsobjs", schemaProvider, rowProvider);
			tracker.SetStatus(++i * 100 / TABLES_TO_POPULATE);

			// populate the sysscalartypes table
            PopulateSystemTable("sysscalartypes", schemaProvider, rowProvider);
			tracker.SetStatus(++i * 100 / TABLES_TO_POPULATE);

			// populate the sysfiles1 table
			PopulateSystemTable("sysfiles1", schemaProvider, rowProvider);
			tracker.SetStatus(++i * 100 / TABLES_TO_POPULATE);

			// populate the sysnsobjs table
            PopulateSystemTable("sysnsobjs", schemaProvider, rowProvider);
			tracker.SetStatus(++i * 100 / TABLES_TO_POPULATE);

			// populate the systypedsubobjs table
            PopulateSystemTable("systypedsubobjs", schemaProvider, rowProvider);
			tracker.SetStatus(++i * 100 / TABLES_TO_POPULATE);

			// populate the sysidxstats table
            PopulateSystemTable("sysidxstats", schemaProvider, rowProvider);
			tracker.SetStatus(++i * 100 / TABLES_TO_POPULATE);

			// populate the sysiscols table
            PopulateSystemTable("sysiscols", schemaProvider, rowProvider);
			CreateIndex("sysiscols", "idmajor");
			tracker.SetStatus(++i * 100 / TABLES_TO_POPULATE);	

			// populate the sysowners table
            PopulateSystemTable("sysowners", schemaProvider, rowProvider);
			tracker.SetStatus(++i * 100 / TABLES_TO_POPULATE);

			// populate the sysprivs table
            PopulateSystemTable("sysprivs", schemaProvider, rowProvider);
			tracker.SetStatus(++i * 100 / TABLES_TO_POPULATE);

			// populate the syssingleobjrefs table
            PopulateSystemTable("syssingleobjrefs", schemaProvider, rowProvider);
			// This is step fourteen, so progress reaches 14*100/14 = 100.
			tracker.SetStatus(++i * 100 / TABLES_TO_POPULATE);

			// populate the tables we can't get from wherever (and create new tables)
            PopulateDBPropertiesTable(pageProvider);

			// Set only once every table has loaded. If a step throws after bootstrapping,
			// m_Bootstrapped is true while this flag stays false.
			m_Initialised = true;
		}


		/// <summary>
		/// Adds a one-row, two-column table. The collation comes from the page provider, and the
		/// full-text flag is read from a status byte on page 9 of file 1.
		/// </summary>
		private void PopulateDBPropertiesTable(IPageProvider pageProvider)
		{
            using (IDbCommand command = m_DataStore.CreateCommand())
            {
                command.CommandText = "CREATE TABLE " + ZalriLio.Shared.SQL.BackupReaderInterfaces.BackupReaderConstants.DatabasePropertiesTableName +
                                      "(CollationID int, FullTextEnabled boolean)";
                command.ExecuteNonQuery();
            }

			// get the collation ID from page 9
			byte[] pageData = new byte[8192];
			// Fills an 8192-byte buffer with page 9 of file 1.
			pageProvider.GetPage(new PageAndFileID(9, 1), pageData);

			AllocUnitID auID;
			Page.ParseHeader(pageData, out auID);

			// For example, if the two bytes at 8190 hold 96, the byte at 499 is tested against
			// 0x20.
			bool fullTextEnabled = (pageData[
				403 + 	// B42, the collation is in a bitmap
                BitConverter.ToInt16(pageData, 8190)] & // Offset 2 bytes from end of page
                0x20					// full text enabled status
								) > 0;	// so long as it's not 0 we have it switched on.

			using (IDbCommand command = m_DataStore.CreateCommand())
			{

                command.CommandText = "INSERT INTO " + ZalriLio.Shared.SQL.BackupReaderInterfaces.BackupReaderConstants.DatabasePropertiesTableName + " VALUES(@collationID,@fullTextEnabled)";
                // Only the full-text flag comes from the page; the collation is
                // pageProvider.DefaultCollationID.
                AddParamWithValue(command, "@collationID", pageProvider.DefaultCollationID);
                AddParamWithValue(command, "@fullTextEnabled", fullTextEnabled);
                command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Resolves the name to an object ID, with null passed as the first argument, then fetches
		/// the table schema. Rows are read only from the allocation unit of the first HoBT schema.
		/// </summary>
		private void PopulateSystemTable(string name, ISchemaProvider schemaProvider, RowProvider rowProvider)
		{
			uint tableID = schemaProvider.GetObjectID(null, name);
            TableSchema tableSchema = schemaProvider.GetTableSchema(tableID);
			PopulateTableFromBackupTable(name, tableSchema.Columns,
				rowProvider.GetTableRowsFromIAM(tableSchema.HobtSchemas[0].AllocUnitID, 
                tableSchema, null));
		}

        /// <summary>
        /// Reads the first IAM page of an allocation unit from the loaded sysallocunits table. When
        /// no row matches it returns NULL_PAGEANDFILE_ID instead of throwing. Only the first
        /// matching row is used.
        /// </summary>
        private PageAndFileID GetFirstIAM(AllocUnitID auID)
		{
			using (IDbCommand command = m_DataStore.CreateCommand())
			{
				command.CommandText = "SELECT pgfirstiam FROM sysallocunits WHERE ownerid=@auID;";
                AddParamWithValue(command, "@auID", auID.auID);
                using (IDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return PageAndFileID.NULL_PAGEANDFILE_ID;

                    // Only the first six bytes of pgfirstiam are read; those bytes are what
                    // PageAndFileID is built from.
                    byte[] b = new byte[6];
                    reader.GetBytes(0, 0, b, 0, b.Length);
                    return new PageAndFileID(b, 0);
                }
			}
		}
	}
}
