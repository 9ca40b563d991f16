/*
 * Answers schema questions about a backed-up database by running SQL against the copies of its
 * system tables held in the ISysTableStore. The store must already hold sysrowsets, sysrscols,
 * syscolpars and sysschobjs, plus sysclsobjs for named schemas and sysallocunits for allocation
 * units. GetObjectID turns a schema and a name into an object ID. GetTableSchema and
 * GetAllocUnitID turn that ID into a logical column layout or an allocation unit. GetHobtSchema
 * builds the per-rowset physical layout that the table schema is built on. The page provider
 * supplies the default collation and is handed to the lazily built index provider.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.SQL2008AndLater
{
    class SchemaProvider : ISchemaProvider
    {
        /// <summary>
        /// Passed to the index provider, and the source of DefaultCollationID for every HOBT schema
        /// built here.
        /// </summary>
        private readonly IPageProvider m_PageProvider;
        private readonly ISysTableStore m_SysTableStore;
        /// <summary>
        /// Null until IndexProvider is first read, then reused for every later read.
        /// </summary>
        private IndexProviderBase m_IndexProvider;

        public SchemaProvider(IPageProvider pageProvider, ISysTableStore sysTableStore)
        {
            m_PageProvider = pageProvider;
            m_SysTableStore = sysTableStore;
        }

        /// <summary>
        /// Builds a fresh HobtSchema on each call with nothing cached, stamped with the database
        /// default collation from the page provider.
        /// </summary>
        public MTFReader.HobtSchema GetHobtSchema(AllocUnitID rowsetID)
        {
            return new HobtSchema(rowsetID, m_SysTableStore, m_PageProvider.DefaultCollationID);
        }

        /// <summary>
        /// Reads only one rowset. It finds the rowset, builds its HobtSchema and counts columns,
        /// then joins sysrscols (rowset column to HOBT column) with syscolpars (names) to place
        /// each table column by its column number. Positions with no column stay null, and the
        /// column with rowset column ID 0 goes last.
        /// </summary>
        public TableSchema GetTableSchema(uint objectID)
        {
            AllocUnitID mainRowsetID;
            using (var rowsetIDCommand = m_SysTableStore.CreateCommand())
            {
                rowsetIDCommand.CommandText = @"SELECT rowsetid, numpart 
                                    FROM sysrowsets 
                                    WHERE idmajor=@idMajor AND idminor<=1 
                                    ORDER BY numpart";
                SysTableStoreBase.AddParamWithValue(rowsetIDCommand,"@idMajor",objectID);

                using (var rows = rowsetIDCommand.ExecuteReader())
                {
                    // No sysrowsets row with this idmajor and an idminor of 0 or 1 means there is
                    // no table to describe, so this fails instead of returning an empty schema.
                    if (!rows.Read())
                        throw new ApplicationException(string.Format("Couldn't locate rowset for object {0}",objectID));

                    // Because of ORDER BY numpart, only the first row, the lowest partition
                    // number, is used; other partitions are not read.
                    mainRowsetID = new AllocUnitID((ulong)rows.GetInt64(0));
                }
            }

            MTFReader.HobtSchema[] partitions = new[] {GetHobtSchema(mainRowsetID)};
            // colCount starts from the HOBT column count and only grows for holes in the ascending
            // rscolid sequence; each hole adds one. Example: rscolids 1, 2, 4, 5 contain one hole
            // (2 to 4), so a 4-column HOBT gives colCount 5. A hole spanning several IDs still
            // adds only one.
            int colCount = partitions[0].ColumnCount;
            using (var partitionsCommand = m_SysTableStore.CreateCommand())
            {
                partitionsCommand.CommandText =
                    "SELECT rscolid FROM sysrscols WHERE rsid = @rowsetID ORDER BY rscolid";
                SysTableStoreBase.AddParamWithValue(partitionsCommand, "@rowsetID", mainRowsetID.auID);

                using (var rs = partitionsCommand.ExecuteReader())
                {
                    // -1 marks "no previous row", so the first rscolid can never count as a gap.
                    int last = -1;
                    while( rs.Read() )
                    {
                        int rscolid = rs.GetInt32(0);
                        // Account for any sparse columns - in format=1 part table it's possible to
                        // have gaps in the rscolids
                        if( last != -1 && rscolid > last+1)
                        {
                            colCount++;
                        }
                        last = rscolid;
                    }
                }
            }
        
            // mapping is keyed by zero-based HOBT column index and gives the zero-based index into
            // colList.
            var colList = new List<ITableColumn>(colCount);
            var mapping = new Dictionary<int, int>(colCount);

            // First map rscol IDs to hbcol IDs - note these are 1-based
            BijectiveMap<int, int> rscolsToHbcols = new BijectiveMap<int, int>(colCount);

            // Only rscolids below 65536 are mapped by this query.
            using (var rscolsCommand = m_SysTableStore.CreateCommand())
            {
                rscolsCommand.CommandText =
                    "SELECT rscolid, hbcolid, status FROM sysrscols WHERE rsid=@rowsetID AND rscolid < 65536;";
                SysTableStoreBase.AddParamWithValue(rscolsCommand,"@rowsetID",mainRowsetID.auID);

                using( var rs = rscolsCommand.ExecuteReader() )
                {
                    while( rs.Read() )
                    {
                        int rscolid = rs.GetInt32(0);
                        int status = rs.GetInt32(2);
                        int hbcolid = rs.GetInt32(1);

                        // Spot the fake sparse column and put it at the beginning.
                        if( (status & 0x80) > 0 && rscolid == 0 )
                        {
                            // Forcing hbcolid to 1 makes the walk below find rscolid 0 when it
                            // reaches HOBT column 1, which sends that column into the
                            // hidden-column branch.
                            hbcolid = 1;
                        }

                        // Keys are rscolids and values are hbcolids; the loop below looks up in
                        // the value-to-key direction.
                        rscolsToHbcols.Add(rscolid, hbcolid);
                    }
                }
            }

            // Now pull in column names
            var columnNames = new Dictionary<int,string>(colCount);
            using (var syscolparsCommand = m_SysTableStore.CreateCommand())
            {
                syscolparsCommand.CommandText = "SELECT colid, name FROM syscolpars WHERE id=@objectID;";
                SysTableStoreBase.AddParamWithValue(syscolparsCommand,"@objectID",objectID);

                using (var rs = syscolparsCommand.ExecuteReader())
                {
                    while( rs.Read() )
                    {
                        // Dictionary.Add throws on a repeated key, so every syscolpars row for
                        // this object must carry a distinct colid.
                        columnNames.Add(rs.GetInt32(0),rs.GetString(1));
                    }
                }
            }


            {
                TableColumn nonNullableSparseColumn=null;
                IHobtColumn nonNullableSparseHobtColumn=null;

                // Walks HOBT columns in the HOBT schema's order. A HOBT column with no sysrscols
                // entry is skipped and gets neither a TableColumn nor a mapping entry.
                foreach (var col in partitions[0].Columns)
                {
                    if (rscolsToHbcols.ContainsValue(col.ColNum))
                    {
                        // Mapping - find column name
                        int rscolnum = rscolsToHbcols.GetKey(col.ColNum);

                        // A rowset column absent from syscolpars gets a null name rather than an
                        // error.
                        string name = columnNames.ContainsKey(rscolnum) ? columnNames[rscolnum] : null;

                        var tableColumn = new TableColumn(col.Xtype, name, rscolnum);

                        // Held aside so it is appended after every positioned column instead of
                        // taking a numbered slot.
                        if (rscolnum == 0)
                        {
                            // Hide any non-nullable sparse column
                            nonNullableSparseColumn = tableColumn;
                            nonNullableSparseHobtColumn = col;
                        }
                        else
                        {
                            // Assume col enumeration is 1-based
                            if (tableColumn.ColNum - 1 >= colList.Count)
                            {
                                // Pad with nulls
                                for (int i = colList.Count; i < tableColumn.ColNum; i++)
                                {
                                    // Grows the list to exactly ColNum entries. Example: with 1
                                    // entry and ColNum 4, nulls go in at indexes 1, 2 and 3, and
                                    // index 3 is overwritten on the next line. Indexes never
                                    // filled stay null in the final array.
                                    colList.Insert(i, null);
                                }
                            }
                            // When the slot already exists, this overwrites it, which also fills a
                            // null left by earlier padding.
                            colList[tableColumn.ColNum - 1] = tableColumn;

                            // Note: Assume 1-based column numbering from HOBT schema.
                            mapping.Add(col.ColNum - 1, tableColumn.ColNum - 1);
                        }
                    }
                }

                // Appended last, so after the add its table index is colList.Count - 1; with 5
                // positioned slots it becomes index 5.
                if (nonNullableSparseColumn != null)
                {
                    colList.Add(nonNullableSparseColumn);
                    mapping.Add(nonNullableSparseHobtColumn.ColNum -1, colList.Count - 1);
                }

            }
            


            // The column array may contain null entries for positions that no HOBT column filled.
            return new TableSchema(partitions, colList.ToArray(), mapping, colCount);
        }

        /// <summary>
        /// A null schema skips the sysclsobjs lookup and uses schema ID 4 directly. An empty string
        /// is treated as dbo and looked up like any other name. Each lookup takes the first
        /// matching row and throws ApplicationException when there is none.
        /// </summary>
        public uint GetObjectID(string schema, string name)
        {
            int schemaID;
            if (schema == null)
                schemaID = 4;
            else
            {
                if (schema.Length == 0)
                    schema = "dbo";

                using (var cmd = m_SysTableStore.CreateCommand())
                {
                    cmd.CommandText = "SELECT id FROM sysclsobjs WHERE name=@name AND class=50;";
                    SysTableStoreBase.AddParamWithValue(cmd,"@name",schema);

                    using (var r = cmd.ExecuteReader())
                    {
                        if (!r.Read())
                            throw new ApplicationException(
                                string.Format("Couldn't locate schema with name '{0}'", schema));

                        schemaID = r.GetInt32(0);
                    }
                }
            }

            int objectID;
            using (var objectCmd = m_SysTableStore.CreateCommand())
            {
                // Object names are matched only within the resolved schema ID (nsid).
                objectCmd.CommandText = "SELECT id FROM sysschobjs WHERE name=@name AND nsid=@schemaID;";
                SysTableStoreBase.AddParamWithValue(objectCmd,"@name",name);
                SysTableStoreBase.AddParamWithValue(objectCmd,"@schemaID",schemaID);

                using (var r = objectCmd.ExecuteReader())
                {
                    if (!r.Read())
                        throw new ApplicationException(
                            string.Format("Couldn't locate object with name '{0}' in schema '{1}' (ID {2})", name, schema, schemaID));

                    objectID = r.GetInt32(0);
                }
            }

            return (uint)objectID;
        }

        /// <summary>
        /// Joins sysallocunits to the object's rowsets through ownerid and keeps only type 1 units.
        /// The first matching row is returned; no match raises ArgumentException.
        /// </summary>
        public AllocUnitID GetAllocUnitID(uint objectID)
        {
            AllocUnitID auID;
            using (var cmd = m_SysTableStore.CreateCommand())
            {
                cmd.CommandText =
                    "SELECT auid FROM sysallocunits INNER JOIN sysrowsets ON sysrowsets.rowsetid = sysallocunits.ownerid WHERE idmajor=@idmajor AND idminor<=1 AND type=1;";
                SysTableStoreBase.AddParamWithValue(cmd,"@idmajor", objectID);

                using (var rd = cmd.ExecuteReader())
                {
                    if (!rd.Read())
                        throw new ArgumentException(
                            string.Format("Cannot populate system table: no rowset matching ID {0}", objectID));

                    auID = new AllocUnitID((ulong)rd.GetInt64(0));
                }
            }

            return auID;
        }

        /// <summary>
        /// Built on first read and cached. It receives this provider and the store cast with as,
        /// which yields null when the store is not a SysTableStore.
        /// </summary>
        public IndexProviderBase IndexProvider
        {
            get
            {
                if( m_IndexProvider == null)
                {
                    m_IndexProvider = new IndexProvider(m_PageProvider, this, m_SysTableStore as SysTableStore);
                }

                return m_IndexProvider;
            }
        }
    }
}
