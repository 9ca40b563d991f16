using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.LogRescue.Engine.DBInternals;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader.Katmai
{
    /// <summary>
    /// Resolves object, schema and allocation unit IDs, and table layouts, through SQL queries on
    /// the system table store.
    /// </summary>
    internal class SchemaProvider : ISchemaProvider
    {
        private readonly IPageProvider m_PageProvider;
        private readonly ISysTableStore m_SysTableStore;

        private IndexProviderBase m_IndexProvider;

        public SchemaProvider(IPageProvider pageProvider, ISysTableStore sysTableStore)
        {
            m_PageProvider = pageProvider;
            m_SysTableStore = sysTableStore;
        }

        public MTFReader.HobtSchema GetHobtSchema(AllocUnitID rowsetID)
        {
            return new Katmai.HobtSchema(rowsetID, m_SysTableStore, m_PageProvider.DefaultCollationID);
        }

        public TableSchema GetTableSchema(uint objectID)
        {
            AllocUnitID dataRowsetID;
            using (IDbCommand command = m_SysTableStore.CreateCommand())
            {
                // idminor <= 1 covers a heap (0) and a clustered index (1). Only the first row,
                // the one with the lowest numpart, is used.
                command.CommandText = @"SELECT rowsetid, numpart 
                                    FROM sysrowsets 
                                    WHERE idmajor=@idMajor AND idminor<=1 
                                    ORDER BY numpart";
                SysTableStoreBase.AddParamWithValue(command, "@idMajor", objectID);

                using (IDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        throw new ApplicationException(string.Format("Couldn't locate rowset for object {0}", objectID));
                    }

                    dataRowsetID = new AllocUnitID((ulong)reader.GetInt64(0));
                }
            } // end using command

            var hobts = new[] { GetHobtSchema(dataRowsetID) };

            // Calculate the number of additional columns that will be found based on
            // variable length columns stored in-rows, and add these to the list result.
            int colCount = hobts[0].ColumnCount;
            using (var columnsCommand = m_SysTableStore.CreateCommand())
            {
                columnsCommand.CommandText = @"SELECT rscolid FROM sysrscols WHERE rsid = @rowsetID ORDER BY rscolid";
                SysTableStoreBase.AddParamWithValue(columnsCommand, "@rowsetID", dataRowsetID.auID);

                using (IDataReader reader = columnsCommand.ExecuteReader())
                {
                    int prevId = -1;
                    while (reader.Read())
                    {
                        int newId = reader.GetInt32(0);
                        if (prevId != -1 && newId > prevId + 1)
                        {
                            colCount++;
                        }
                        prevId = newId;
                    }
                }
            }

            var columns = new List<ITableColumn>(colCount);
            var ordinalMapping = new Dictionary<int, int>(colCount);
            var hobtIdToOrdKey = new BijectiveMap<int, int>(colCount); // hobt col ID to ORDKEY 

            // mapping between hobtcolid and ordkey, to 
            // work out the correct ordinal for columns with ID 0. keys > 65536 in net use
            // ordkey to denote columns within hash indices
            using (var hobtKeyCommand = m_SysTableStore.CreateCommand())
            {
                hobtKeyCommand.CommandText = @"SELECT rscolid, hbcolid, status FROM sysrscols WHERE rsid=@rowsetID AND rscolid < 65536;";
                SysTableStoreBase.AddParamWithValue(hobtKeyCommand, "@rowsetID", dataRowsetID.auID);

                using (var reader = hobtKeyCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int id = reader.GetInt32(0);
                        int status = reader.GetInt32(2);
                        int hobtColId = reader.GetInt32(1);

                        bool nullable = (status & 128) > 0;
                        // Status bit 128 marks the column as nullable.
                        if (nullable && id == 0)
                        {
                            // If the key column is zero, but "NULLABLE" and therefore is a nullable bit field,
                            // map it to hobt column 1.
                            hobtColId = 1;
                        }

                        hobtIdToOrdKey.Add(id, hobtColId);
                    }
                }
            } // end using hobtKeyReader

            // mapping between colid and column name
            var names = new Dictionary<int, string>(colCount);
            using (IDbCommand command = m_SysTableStore.CreateCommand())
            {
                command.CommandText = "SELECT colid, name FROM syscolpars WHERE id=@objectID;";
                SysTableStoreBase.AddParamWithValue(command, "@objectID", objectID);

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        names.Add(reader.GetInt32(0), reader.GetString(1));
                    }
                }
            } // end using command

            TableColumn uniqifierColumn = null;
            int uniquifierKey = -1;

            // Populate the final list of table columns.
            // Also create mapping between hobtcolid and 
            // columnid. columnid = hobtcolid, unless hobtcolid = 0 in which case 
            // the lowest columnid is used. This will be ordinal position as long as
            // columnid < 65536 (subsequent columns in the hash indices will
            // be >= 65536
            foreach (IHobtColumn hc in hobts[0].Columns)
            {
                // Only hbcolids that have an rscolid below 65536 become table columns.
                if (!hobtIdToOrdKey.ContainsValue(hc.ColNum)) continue;

                int ordKey = hobtIdToOrdKey.GetKey(hc.ColNum);
                string name = (names.ContainsKey(ordKey)) ? names[ordKey] : null;
                TableColumn tc = new TableColumn(hc.Xtype, name, ordKey);
                // The column with ordkey 0 is set aside and appended after all the others.
                if (ordKey == 0)
                {
                    uniqifierColumn = tc;
                    uniquifierKey = hc.ColNum;
                    continue;
                }
                // Null bit columns are inserted after fixed length columns.
                // Normally, the removal of other columns from the list 
                // would break the ordinal positions, but because the in-row 
                // columns are still there we can simply join the buckets together.
                if (tc.ColNum - 1 >= columns.Count)
                {
                    // Fills with nulls up to the ordinal, so that ordinals which never appear stay
                    // null in the result.
                    for (int i = columns.Count; i < tc.ColNum; ++i) columns.Insert(i, null);
                }
                columns[tc.ColNum - 1] = tc;
                // Maps a zero-based hbcolid to a zero-based table ordinal. A repeated hbcolid
                // makes Add throw.
                ordinalMapping.Add(hc.ColNum - 1, tc.ColNum - 1);
            }
            if (uniqifierColumn != null)
            {
                columns.Add(uniqifierColumn);
                ordinalMapping.Add(uniquifierKey - 1, columns.Count - 1);
            }

            return new TableSchema(hobts, columns.ToArray(), ordinalMapping, colCount);
        }

        /// <summary>
        /// A null schema goes straight to ID 4 without a lookup. An empty schema name is looked up
        /// as "dbo".
        /// </summary>
        public uint GetObjectID(string schema, string name)
        {
            int schema_id;

            if (schema == null)
            {
                // dbo is hard coded as it has id of 4
                schema_id = 4;
            }
            else
            {
                if (schema.Length == 0) schema = "dbo";

                // first get schema id
                using (var schemaCommand = m_SysTableStore.CreateCommand())
                {
                    schemaCommand.CommandText = "SELECT id FROM sysclsobjs WHERE name=@name AND class=50;"; // class 50 represents schemas
                    SysTableStoreBase.AddParamWithValue(schemaCommand, "@name", schema);

                    using (IDataReader reader = schemaCommand.ExecuteReader())
                    {
                        if (!reader.Read())
                        {
                            throw new ApplicationException(string.Format("Couldn't locate schema with name '{0}'", schema));
                        }

                        schema_id = reader.GetInt32(0);
                    }
                }
            }

            int objid;
            // now have schema id, get system table id
            using (var command = m_SysTableStore.CreateCommand())
            {
                command.CommandText = "SELECT id FROM sysschobjs WHERE name=@name AND nsid=@schemaID;";
                SysTableStoreBase.AddParamWithValue(command, "@name", name);
                SysTableStoreBase.AddParamWithValue(command, "@schemaID", schema_id);

                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        throw new ApplicationException(
                            string.Format("Couldn't locate object with name '{0}' in schema '{1}' (ID {2})", name, schema, schema_id));
                    }

                    objid = reader.GetInt32(0);
                }

                // The ID is returned only when a row was found; otherwise an exception has already
                // been thrown.
                return (uint)objid;
            }
        }

        /// <summary>
        /// Returns the in-row allocation unit (type 1) of the object's heap or clustered rowset.
        /// Throws ArgumentException when there is none.
        /// </summary>
        public AllocUnitID GetAllocUnitID(uint objectID)
        {
            AllocUnitID rowsetID;
            using (IDbCommand command = m_SysTableStore.CreateCommand())
            {
                command.CommandText = @"SELECT auid FROM sysallocunits INNER JOIN sysrowsets ON sysrowsets.rowsetid = sysallocunits.ownerid WHERE idmajor=@idmajor AND idminor<=1 AND type=1;";
                SysTableStoreBase.AddParamWithValue(command, "@idmajor", objectID);

                using (IDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        throw new ArgumentException(string.Format("Cannot populate system table: no rowset matching ID {0}", objectID));
                    }

                    rowsetID = new AllocUnitID((UInt64)reader.GetInt64(0));
                }
            }

            return rowsetID;
        }

        public IndexProviderBase IndexProvider
        {
            get
            {
                if (m_IndexProvider == null)
                {
                    // The "as" cast yields null when the store is not a SysTableStore, and that
                    // null is passed to the constructor as it stands.
                    m_IndexProvider = new IndexProvider(m_PageProvider, this, m_SysTableStore as SysTableStore);
                }
                return m_IndexProvider;
            }
        }
    }
}
