/*
 * Answers schema questions by querying system tables held in the system-table store. It resolves
 * object names to IDs, finds a table's allocation unit, and assembles a table schema from the
 * object's first rowset. GetTableSchema combines the hobt layout from HobtSchema with
 * sysrowsetcolumns and syscolpars to give each physical column a table slot and a name. The index
 * provider is built on first use and reused afterwards. SysTableStore calls this class while
 * bootstrapping, so the catalog tables it queries must already be loaded by then.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ZalriLio.BackupReader.MTFReader.SQL2005
{
    internal sealed class SchemaProvider : ISchemaProvider
    {
        IPageProvider m_PageProvider;
        ISysTableStore m_SysTableStore;
        /// <summary>
        /// Created lazily by the IndexProvider property and then cached.
        /// </summary>
        IndexProviderBase m_IndexProvider;

        public SchemaProvider(IPageProvider pageProvider, ISysTableStore sysTableStore)
        {
            m_PageProvider = pageProvider;
            m_SysTableStore = sysTableStore;
        }

        /// <summary>
        /// Builds a new HobtSchema on each call; the page provider's default collation fills in
        /// columns whose collationid is NULL.
        /// </summary>
        public MTFReader.HobtSchema GetHobtSchema(AllocUnitID rowsetID)
        {
            return new HobtSchema(rowsetID, m_SysTableStore, m_PageProvider.DefaultCollationID);
        }

        /// <summary>
        /// Throws ApplicationException if the object has no rowset with idminor 0 or 1.
        /// </summary>
        public TableSchema GetTableSchema(uint objectID)
        {
            //Get the valid rowset ID - ignoring UpdateUnits and meta-tables
            AllocUnitID id;
            using (IDbCommand cmd = m_SysTableStore.CreateCommand())
            {
                cmd.CommandText =
                    @"SELECT rowsetid, numpart 
                                    FROM sysrowsets 
                                    WHERE idmajor=@idMajor AND idminor<=1 
                                    ORDER BY numpart";
                SysTableStoreBase.AddParamWithValue(cmd, "@idMajor", objectID);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        throw new ApplicationException(String.Format("Couldn't locate rowset for object {0}", objectID));
                    id = new AllocUnitID((UInt64) reader.GetInt64(0));
                    //we're not interested in any more rowsets - we ignore partitioning
                }
            }

            int maxCol;

            using (IDbCommand cmd = m_SysTableStore.CreateCommand())
            {
                // Counts the object's syscolpars columns that have no matching rowset column in
                // this rowset. The sum with the hobt's column count is replaced by the result of
                // the next query.
                cmd.CommandText =
                    @"SELECT COUNT(*) FROM syscolpars WHERE colid NOT IN (SELECT rowsetcolid FROM sysrowsetcolumns WHERE rowsetid=@rowsetID) AND id=@ID;";
                SysTableStoreBase.AddParamWithValue(cmd, "@rowsetID", id.auID);
                SysTableStoreBase.AddParamWithValue(cmd, "@ID", objectID);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    reader.Read();
                    maxCol = reader.GetInt32(0);
                }
            }

            // Only one hobt schema is built, for the rowset chosen above.
            var schemas = new MTFReader.HobtSchema[] {GetHobtSchema(id)};
            maxCol += schemas[0].ColumnCount;

            using (IDbCommand cmd = m_SysTableStore.CreateCommand())
            {
                //Get the highest column ordinal, being the max of the user metadata highest ordinal, or
                //the hobt's highest ordinal that is not registered with syscolpars
                cmd.CommandText =
                    @"SELECT 
									(SELECT MAX(colid) FROM syscolpars WHERE id=@ID) + 
									(SELECT COUNT(*) FROM syshobtcolumns
										WHERE hobtcolumnid NOT IN (SELECT hobtcolid FROM sysrowsetcolumns WHERE rowsetid = @rowsetID
											AND rowsetcolid IN (SELECT colid FROM syscolpars WHERE id=@ID))
										AND hobtid = @rowsetID)";
                SysTableStoreBase.AddParamWithValue(cmd, "@ID", objectID);
                SysTableStoreBase.AddParamWithValue(cmd, "@rowsetID", id.auID);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    reader.Read();
                    maxCol = reader.GetInt32(0);
                }
            }

            // Slots that no hobt column fills stay null.
            var columns = new ITableColumn[maxCol];
            //VirtualColOtherColID = ID in the rowset, OtherColID = ID in table
            var virtualColOtherColIDMap = new Dictionary<int, int>(columns.Length);

            //A map from rowset column IDs to hobt column IDs
            var otherColVirtualColMap = new BijectiveMap<int, int>(maxCol);

            using (IDbCommand cmd = m_SysTableStore.CreateCommand())
            {
                //Only want _real_ columns
                cmd.CommandText =
                    @"SELECT rowsetcolid, hobtcolid FROM sysrowsetcolumns WHERE rowsetid=@rowsetID AND rowsetcolid < 65536;";
                SysTableStoreBase.AddParamWithValue(cmd, "@rowsetID", id.auID);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int rowSetCol = reader.GetInt32(0);
                        otherColVirtualColMap.Add(rowSetCol, reader.GetInt32(1));
                    }
                }
            }

            //Get the user column names
            var rowsetColNames = new Dictionary<int, String>(maxCol);
            using (IDbCommand cmd = m_SysTableStore.CreateCommand())
            {
                cmd.CommandText = @"SELECT colid, name FROM syscolpars WHERE id=@objectID;";
                SysTableStoreBase.AddParamWithValue(cmd, "@objectID", objectID);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        rowsetColNames.Add(reader.GetInt32(0), reader.GetString(1));
                    }
                }
            }

            TableColumn uniqueifier = null;

            foreach (var column in schemas[0].Columns)
            {
                // Hobt columns with no sysrowsetcolumns mapping are left out of the table schema.
                if (otherColVirtualColMap.ContainsValue(column.ColNum))
                {
                    int rowsetColID = otherColVirtualColMap.GetKey(column.ColNum);

                    // A column without a syscolpars entry keeps a null name.
                    string name = rowsetColNames.ContainsKey(rowsetColID) ? rowsetColNames[rowsetColID] : null;
                    var itemCol = new TableColumn(column.Xtype, name, rowsetColID);

                    if (rowsetColID == 0)
                    {
                        //All columns in a table have a number > 0 - '0' means a uniqueifier
                        uniqueifier = itemCol;
                        //the buffer should be created taking account of this.
                        columns[columns.Length - 1] = uniqueifier;
                        // Keys are zero-based hobt column numbers. For example, a uniquifier at
                        // hobt column 1 maps 0 to the final slot.
                        virtualColOtherColIDMap.Add(column.ColNum - 1, columns.Length - 1);
                    }
                    else
                    {
                        // The column is placed at its ColNum minus one, and that same zero-based
                        // value becomes the map target.
                        columns[itemCol.ColNum - 1] = itemCol;
                        virtualColOtherColIDMap.Add(column.ColNum - 1, itemCol.ColNum - 1);
                    }
                }
            }
            // maxCol is passed as the column count, including any slots left null.
            return new TableSchema(schemas, columns, virtualColOtherColIDMap, maxCol);
        }

        /// <summary>
        /// Resolves a schema name and an object name to the object's ID. Throws
        /// ApplicationException when either lookup finds no row.
        /// </summary>
        public UInt32 GetObjectID(string schema, string name)
        {
            //get the schema/namespace ID from the database
            int schemaid;
            if (null == schema)
            {
                //A null schema means the system schema, which has ID 4.
                schemaid = 4;
            }
            else
            {
                if (schema.Length == 0)
                    schema = "dbo";

                using (IDbCommand cmd = m_SysTableStore.CreateCommand())
                {
                    // Schema names are looked up among sysclsobjs rows of class 50.
                    cmd.CommandText = @"SELECT id FROM sysclsobjs WHERE name=@name AND class=50;";
                    SysTableStoreBase.AddParamWithValue(cmd, "@name", schema);
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        if (!reader.Read())
                            throw new ApplicationException(String.Format(
                                "Couldn't locate schema with name '{0}'", schema));
                        schemaid = reader.GetInt32(0);
                    }
                }
            }

            //select the object itself
            int id;
            using (IDbCommand cmd = m_SysTableStore.CreateCommand())
            {
                // The name is matched only within the resolved namespace, so an object with the
                // same name in another schema is not returned.
                cmd.CommandText = @"SELECT id FROM sysschobjs WHERE name=@name AND nsid=@schemaID;";
                SysTableStoreBase.AddParamWithValue(cmd, "@name", name);
                SysTableStoreBase.AddParamWithValue(cmd, "@schemaID", schemaid);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        throw new ApplicationException(String.Format(
                            "Couldn't locate object with name '{0}' in schema '{1}' (ID {2})",
                            name, schema, schemaid));
                    id = reader.GetInt32(0);
                }
            }
            return (uint) id;
        }

        public IndexProviderBase IndexProvider
        {
            get
            {
                // Created on the first read, with this provider as its schema provider; later
                // reads return the same instance.
                if (m_IndexProvider == null)
                {
                    var provider = m_SysTableStore as SysTableStore;
                    m_IndexProvider = new IndexProvider(m_PageProvider, this, provider);
                }
                return m_IndexProvider;
            }
        }

        public AllocUnitID GetAllocUnitID(uint objectID)
        {
            AllocUnitID retVal;

            using (IDbCommand cmd = m_SysTableStore.CreateCommand())
            {
                // Joins each allocation unit to its owning rowset and takes the first type 1 unit
                // for idminor 0 or 1. Throws ArgumentException if no such unit exists.
                cmd.CommandText =
                    @"SELECT auid FROM sysallocunits INNER JOIN sysrowsets ON sysrowsets.rowsetid = sysallocunits.ownerid WHERE idmajor=@idmajor AND idminor<=1 AND type=1;";
                SysTableStoreBase.AddParamWithValue(cmd, "@idmajor", objectID);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        throw new ArgumentException(
                            String.Format("Cannot populate system table: no rowset matching ID {0}", objectID));
                    retVal = new AllocUnitID((UInt64) reader.GetInt64(0));
                }
            }
            return retVal;
        }
    }
}
