/*
 * Builds table schemas and heap or B-tree schemas for a live SQL Server database from its catalog
 * views, and resolves schema and table names to object and allocation unit IDs. GetTableSchema
 * takes the first heap or clustered partition, estimates the possible column count, maps partition
 * column IDs to column numbers, attaches names from sys.columns, and converts the partition
 * schema's columns to table columns with any uniquifier placed last. Per-partition schemas come
 * from GetHobtSchema using the page provider's default collation. The index provider is created on
 * first use and shares this object's connection and page provider, with this object as its schema
 * source.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.BackupReader;
using ZalriLio.BackupReader.LogRescue.MTF;

namespace ZalriLio.BackupReader.MTFReader.LiveDB
{
    /// <summary>
    /// This class is used for extracting table schema. It is intended to be used against a
    /// live SQL Server source database.
    /// </summary>
    internal class LiveSchemaProvider : ISchemaProvider
    {
        #region Fields

        private readonly IDbConnection m_Conn;
        private readonly IPageProvider m_PageProvider;
        /// <summary>
        /// Created lazily by the IndexProvider property and then kept for later reads.
        /// </summary>
        private IndexProviderBase m_IndexProvider;

        #endregion

        #region Internals

        internal LiveSchemaProvider(IPageProvider pageProvider, IDbConnection conn)
        {
            if (conn == null)
                throw new System.ArgumentNullException("conn");
            if (pageProvider == null)
                throw new System.ArgumentNullException("pageProvider");

            m_Conn = conn;
            m_PageProvider = pageProvider;
        }

        #endregion

        #region ISchemaProvider Members
        /// <summary>
        /// Builds a new LiveHobtSchema on every call and reads DefaultCollationID from the page
        /// provider each time.
        /// </summary>
        public HobtSchema GetHobtSchema(AllocUnitID auID)
        {
            return new LiveHobtSchema(m_Conn, auID, m_PageProvider.DefaultCollationID);
        }

        /// <summary>
        /// Get a TableSchema object representing the schema of table 'objectID'.
        /// </summary>
        /// <param name="objectID">The object id of the table for which to get the schema.</param>
        /// <returns>The object's schema, or null if one couldn't be found.</returns>
        /// <exception>Throws an exception upon error.</exception>
        /// <remarks>This method only supports old-style tables; partitioned tables are not supported.</remarks>
        public TableSchema GetTableSchema(uint objectID)
        {
            AllocUnitID auID;

            using (var cmd = m_Conn.CreateCommand())
            {
                // The index_id <= 1 filter limits rows to the heap or clustered index. Only the
                // lowest partition_number row is read, so later partitions are ignored, and if
                // there is no row an ApplicationException is thrown.
                cmd.CommandText = @"SELECT sp.partition_id, sp.partition_number 
                                    FROM sys.partitions sp
                                    WHERE sp.object_id=@objectID AND sp.index_id<=1 
                                    ORDER BY sp.partition_number";
                SysTableStoreBase.AddParamWithValue(cmd, "@objectID", (int)objectID);

                using (var reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        throw new ApplicationException(string.Format("Couldn't locate rowset for object {0}", objectID));

                    // The partition_id is wrapped directly as the AllocUnitID that is used for the
                    // schema and for the column queries below.
                    auID = new AllocUnitID((ulong)reader.GetInt64(0));
                }
            }

            var hobtSchemas = new HobtSchema[] { GetHobtSchema(auID) };
            int maxPossibleColCount = hobtSchemas[0].ColumnCount; //find the maximum number of possible columns
            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT partition_column_id FROM sys.system_internals_partition_columns WHERE partition_id = @partitionID ORDER BY partition_column_id";
                
                SysTableStoreBase.AddParamWithValue(cmd, "@partitionID", (long)auID.auID);
                
                using (var reader = cmd.ExecuteReader())
                {
                    // Adds one for each gap larger than one between consecutive
                    // partition_column_ids. For example, IDs 1, 2, 5 add one for the jump from 2
                    // to 5, a gap of any width still adds only one, and the first row never
                    // counts.
                    int prevOrdkey = -1;
                    while (reader.Read())
                    {
                        int ordkey = reader.GetInt32(0);
                        if (prevOrdkey != -1 && ordkey > prevOrdkey+1)
                            ++maxPossibleColCount; //this one's a clustered index
                        prevOrdkey = ordkey;
                    }
                }
            }

            //load the synsystable for columns
            var tableCols = new List<ITableColumn>(maxPossibleColCount);
            var columnMap = new Dictionary<int, int>(maxPossibleColCount);
            var itMap = new BijectiveMap<int, int>(maxPossibleColCount);
            using (var cmd = m_Conn.CreateCommand())
            {
                // Reads partition_column_id, then a column number (key_ordinal, or
                // partition_column_id for non-key columns whose key_ordinal is 0), then the same
                // status bitmask the index reader builds; IDs of 65536 and above are excluded.
                cmd.CommandText = @"SELECT 
                                            partition_column_id, 
                                            (CASE WHEN key_ordinal = 0 THEN partition_column_id ELSE key_ordinal END),
                                            (CASE WHEN is_replicated=1 THEN 1 ELSE 0 END) +
                                            (CASE WHEN is_dropped=1 THEN 2 ELSE 0 END) +
	                                        (CASE WHEN is_logged_for_replication=1 THEN 4 ELSE 0 END) +
	                                        (CASE WHEN is_descending_key=1 THEN 8 ELSE 0 END) +
	                                        (CASE WHEN is_uniqueifier=1 THEN 16 ELSE 0 END) +
	                                        (CASE WHEN is_filestream=1 THEN 32 ELSE 0 END) +
	                                        (CASE WHEN is_anti_matter=1 THEN 64 ELSE 0 END) +
	                                        (CASE WHEN is_nullable=0 THEN 128 ELSE 0 END) AS status
                                        FROM sys.system_internals_partition_columns 
                                        WHERE partition_id=@partitionID AND partition_column_id < 65536;";
                SysTableStoreBase.AddParamWithValue(cmd, "@partitionID", (long)auID.auID);
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int itID        = reader.GetInt32(0);
                        // keyOrdVal takes ordinal 2, which is the status bitmask, and colNum takes
                        // ordinal 1, which is the column number.
                        int keyOrdVal   = reader.GetInt32(2);
                        int colNum      = reader.GetInt32(1);

                        // For example, itID 0 with status 144 (16 + 128) is mapped to column
                        // number 1.
                        if (((keyOrdVal & 128)>0) && (itID == 0))
                            colNum = 1; //the NOT NULL uniquifier coalesced with column 1

                        // Keys are partition column IDs and values are column numbers; the loop
                        // below looks up by value to recover the partition column ID.
                        itMap.Add(itID, colNum);
                    }
                }
            }

            //load colnames from sys.columns
            Dictionary<int, string> paramNames = new Dictionary<int, string>(maxPossibleColCount);
            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT column_id, name FROM sys.columns WHERE object_id=@objectID;";
                SysTableStoreBase.AddParamWithValue(cmd, "@objectID", (int)objectID);
                           
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Names are keyed by column_id, and a partition column ID with no entry
                        // here later gets a null name.
                        paramNames.Add(reader.GetInt32(0), reader.GetString(1));
                    }
                }
            }

            TableColumn tcUniq = null;
            IHobtColumn hcUniq = null;
            //convert the HobtColumns to Table columns
            foreach (var hobtColumn in hobtSchemas[0].Columns)
            {
                // Only schema columns whose ColNum appears as a value in itMap become table
                // columns; the mapped partition column ID supplies their name and position.
                if (itMap.ContainsValue(hobtColumn.ColNum))
                {
                    var xtype = hobtColumn.Xtype;
                    var itnum = itMap.GetKey(hobtColumn.ColNum);
                    var name = paramNames.ContainsKey(itnum) ? paramNames[itnum] : null;
                    var tc = new TableColumn(xtype, name, itnum);
                    // Partition column 0 is held back as the uniquifier so that it can be appended
                    // after all the ordinary columns.
                    if (itnum == 0)
                    {
                        tcUniq = tc;
                        hcUniq = hobtColumn;
                    }
                    else
                    {
                        // Pads with nulls so that slot tc.ColNum - 1 exists. With 1 entry and
                        // tc.ColNum 4, nulls go into slots 1 to 3 and then slot 3 is set; a column
                        // for a slot that already exists overwrites it.
                        if (tc.ColNum - 1 >= tableCols.Count)
                        {
                            for (int i = tableCols.Count; i < tc.ColNum; ++i)
                            {
                                tableCols.Insert(i, null);
                            }
                        }
                        tableCols[tc.ColNum - 1] = tc;

                        // Maps the zero-based schema column index to the zero-based table column
                        // index; Dictionary.Add throws if two schema columns share a ColNum.
                        columnMap.Add(hobtColumn.ColNum - 1, tc.ColNum - 1);
                    }
                }
            }

            #region deal with uniquifier
            if (tcUniq != null)
            {
                // The uniquifier takes the last slot, for example index 3 after three ordinary
                // columns, and columnMap points its schema index there.
                tableCols.Add(tcUniq);
                columnMap.Add(hcUniq.ColNum - 1, tableCols.Count - 1);
            }
            #endregion
                     

            // The estimated maxPossibleColCount is passed on rather than the number of filled
            // slots, and tableCols may still contain null gaps.
            return new TableSchema(hobtSchemas, tableCols.ToArray(), columnMap, maxPossibleColCount);
        }

        /// <summary>
        /// Get the object id (ie. table ID) for a table.
        /// </summary>
        /// <param name="schema">The schema in which the table was declared.</param>
        /// <param name="name">The name of the table.</param>
        /// <returns>The table's object ID.</returns>
        /// <exception cref="ApplicationException">If an object ID couldn't be found.</exception>
        public uint GetObjectID(string schema, string name)
        {
            // Only a non-null schema is looked up, and a name missing from sys.schemas throws
            // ApplicationException.
            int schemaID;
            if (schema == null)
            {
                schemaID = 4; //the prefix is omitted - since we have no info, default to [dbo]
            } 
            else 
            {
                if (schema.Length == 0)
                    schema = "dbo"; //no schema prefix assumes dbo
            
                using (var cmdSchemas = m_Conn.CreateCommand())
                {
                    cmdSchemas.CommandText = "SELECT ss.schema_id FROM sys.schemas ss WHERE ss.name=@name";
                    SysTableStoreBase.AddParamWithValue(cmdSchemas, "@name", schema);
                    
                    using (var reader = cmdSchemas.ExecuteReader())
                    {
                        if (!reader.Read())
                            throw new ApplicationException(string.Format("Couldn't locate schema with name '{0}'", schema));
                    
                        schemaID = (int)reader.GetInt32(0);
                    }
                }
            }
            
            int objectID;

            using (var cmd = m_Conn.CreateCommand())
            {
                // Matches the object by name within the chosen schema. If nothing matches,
                // ApplicationException is thrown, and when schema was null its message shows an
                // empty schema name and ID 4.
                cmd.CommandText = "SELECT so.object_id FROM sys.objects so WHERE so.name=@name AND so.schema_id=@schemaID;";
                SysTableStoreBase.AddParamWithValue(cmd, "@name", name);
                SysTableStoreBase.AddParamWithValue(cmd, "@schemaID", schemaID);

                using (var reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        throw new ApplicationException(string.Format("Couldn't locate object with name '{0}' in schema '{1}' (ID {2})", name, schema, schemaID));

                    objectID = (int)reader.GetInt32(0);
                }
            }

            return (uint) objectID;
        }

        public IndexProviderBase IndexProvider
        {
            get
            {
                // Created on the first read with this provider as its schema source; later reads
                // return the same instance.
                if (m_IndexProvider == null)
                    m_IndexProvider = new LiveIndexProvider2008(m_Conn, m_PageProvider, this);
                return m_IndexProvider;
            }
        }

        /// <summary>
        /// Get an AllocUnitID for a data table.
        /// </summary>
        /// <param name="objectID">The object ID of the table for which the ID should be extracted.</param>
        /// <returns>The AllocUnitID for the specified rowset.</returns>
        /// <remarks>This function only returns allocunitids of type IN_ROW_DATA (ie 1).</remarks>
        public AllocUnitID GetAllocUnitID(uint objectID)
        {
            AllocUnitID auid;
            using (var cmd = m_Conn.CreateCommand())
            {
                // Returns the first IN_ROW_DATA allocation unit of the heap or clustered
                // partitions. With no ORDER BY, a table with several partitions gives whichever
                // row the server returns first, and if there is no row an ArgumentException is
                // thrown.
                cmd.CommandText = @"SELECT 
                        iau.allocation_unit_id 
                      FROM sys.system_internals_allocation_units iau
                      INNER JOIN sys.partitions sp ON sp.partition_id = iau.container_id 
                      WHERE sp.object_id=@objectID AND sp.index_id<=1 AND iau.type=1;";
                SysTableStoreBase.AddParamWithValue(cmd, "@objectID", (int)objectID);

                using (var reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        throw new ArgumentException(string.Format("Cannot populate system table: no rowset matching ID {0}", objectID));

                    auid = new AllocUnitID((ulong)reader.GetInt64(0));
                }
            }

            return auid;
        }

        #endregion

    }
}
