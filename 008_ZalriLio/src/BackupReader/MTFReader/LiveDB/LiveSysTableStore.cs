/*
 * Backs the system-table store with a live SQL Server connection instead of reading system tables
 * from pages. The constructor stores the connection and calls Open. Initialise, which
 * InitialiseMetaInformation also calls, writes a single database-properties row into the local
 * data store and then marks the store as bootstrapped and initialised. Row providers created here
 * wrap the page provider passed in.
 */
using System;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;
using System.Data;
using System.Text;
using ZalriLio.BackupReader;
using ZalriLio.BackupReader.Collation;
using ZalriLio.BackupReader.LogRescue.MTF;
using ZalriLio.BackupReader.MTFReader.SQL2008AndLater;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.LogRescue.Engine.DBInternals;
using System.Runtime.CompilerServices;

namespace ZalriLio.BackupReader.MTFReader.LiveDB
{
    internal class LiveSysTableStore : SysTableStoreBase
    {
        private readonly IDbConnection m_Conn;

        internal LiveSysTableStore(IDbConnection conn)
            : base()
        {
            if (conn == null) throw new ArgumentNullException("conn");
            m_Conn = conn;
            Open();
        }

        protected override RowProvider GetRowProvider(IPageProvider pageProvider)
        {
            return new RowProvider(pageProvider, true);
        }

        /// <summary>
        /// Delegates to Initialise, so both entry points produce the same one-row properties table.
        /// </summary>
        public override void InitialiseMetaInformation(IPageProvider pageProvider, IProgressTracker tracker)
        {
            Initialise(pageProvider, tracker);
        }

        /// <summary>
        /// Create a DBProperties table within the datastore.
        /// </summary>
        /// <param name="pageProvider"></param>
        private void PopulateDBPropertiesTable(IPageProvider pageProvider)
        {

            // The table is created without an existence check, so a second Initialise on the same
            // store issues CREATE TABLE for an existing name again.
            using (var cmdCreateDiagnosticTable = m_DataStore.CreateCommand())
            {
                cmdCreateDiagnosticTable.CommandText = "CREATE TABLE " + BackupReaderConstants.DatabasePropertiesTableName + "(CollationID int, FullTextEnabled boolean)";
                cmdCreateDiagnosticTable.ExecuteNonQuery();
            }

            // Full-text is recorded as enabled in every case, and the collation comes from the
            // page provider's DefaultCollationID.
            bool fulltextEnabled = true;
            using (var cmdInsertDiagnosticTable = m_DataStore.CreateCommand())
            {
                cmdInsertDiagnosticTable.CommandText = "INSERT INTO " + BackupReaderConstants.DatabasePropertiesTableName + " VALUES(@collationID,@fullTextEnabled)";
                AddParamWithValue(cmdInsertDiagnosticTable, "@collationID", pageProvider.DefaultCollationID);
                AddParamWithValue(cmdInsertDiagnosticTable, "@fullTextEnabled", fulltextEnabled);
                        
                cmdInsertDiagnosticTable.ExecuteNonQuery();
            }

        }

        public override void Initialise(IPageProvider pageProvider, IProgressTracker tracker)
        {
            PopulateDBPropertiesTable(pageProvider);

            // Both flags are set only after the properties row has been written, so an exception
            // during that step leaves them unset.
            m_Bootstrapped = true;
            m_Initialised = true;
        }

        private void PopulateSystemTable(string name, ISchemaProvider schemaProvider, RowProviderBase rowProvider)
        {
            // Resolves the name with a null schema, so the lookup uses schema_id 4, then copies
            // the rows returned by GetTableRowsFromIAM for the first schema's allocation unit into
            // a table with the same name.
            uint objectID = schemaProvider.GetObjectID(null, name);
            TableSchema schema = schemaProvider.GetTableSchema(objectID);

            PopulateTableFromBackupTable(name, schema.Columns, rowProvider.GetTableRowsFromIAM(schema.HobtSchemas[0].AllocUnitID, schema, null));
        }

        private PageAndFileID GetFirstIAM(AllocUnitID auID)
        {
            PageAndFileID iam;

            using (var cmd = m_Conn.CreateCommand())
            {
                // Returns NULL_PAGEANDFILE_ID when no allocation unit has this container ID;
                // otherwise the first 6 bytes of first_iam_page become the PageAndFileID.
                cmd.CommandText = "SELECT iau.first_iam_page FROM sys.system_internals_allocation_units iau WHERE iau.container_id=@auID;";
                AddParamWithValue(cmd, "@auID", auID.auID);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        return PageAndFileID.NULL_PAGEANDFILE_ID;

                    byte[] pageAndFile = new byte[6];
                    reader.GetBytes(0, 0, pageAndFile, 0, pageAndFile.Length);
                    iam = new PageAndFileID(pageAndFile, 0);
                }
            }

            return iam;
        }
    }
}
