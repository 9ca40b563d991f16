using System.Collections.Generic;
using System.Data;

namespace ZalriLio.BackupReader.MTFReader.SQL2005
{
    /// <summary>
    /// This class reads index metadata by querying the sysiscols, syshobtcolumns and
    /// sysrowsetcolumns tables held in the local store.
    /// </summary>
    internal class IndexProvider : Katmai2K5IndexProviderBase
    {
        protected IIndexSQLProvider2005 m_indexProvider2005;

        /// <summary>
        /// The provider objects are created here from the store, and the other overload does the
        /// actual wiring.
        /// </summary>
        public IndexProvider(IPageProvider pageProvider, ISchemaProvider schemaProvider, ISysTableStore sysTableStore)
            :
                this(
                new Katmai2k5CommonSQLProvider(sysTableStore), new IndexProviderSQL2005(sysTableStore), pageProvider,
                schemaProvider)
        {
        }

        public IndexProvider(IIndexSQLProvider indexSQLProvider, IIndexSQLProvider2005 indexSQLProvider2005,
                             IPageProvider pageProvider, ISchemaProvider schemaProvider)
            : base(indexSQLProvider)
        {
            m_PageProvider = pageProvider;
            m_SchemaProvider = schemaProvider;
            m_indexProvider2005 = indexSQLProvider2005;
        }

        /// <summary>
        /// The map goes from rowset column id to hobt column id. Because BijectiveMap is
        /// one-to-one, a duplicate on either side is likely to fail in Add.
        /// </summary>
        protected override BijectiveMap<int, int> GetRowsetColumnsMap(ulong rowsetID)
        {
            //rowset column ID, hobt column ID; note these may be different in a clustered index, so we need the map
            //(virtual key) --> (physical key)
            var rowsetColOtherColIDMap = new BijectiveMap<int, int>();

            using (IDataReader colSetColumnsReader = m_indexProvider2005.GetRowsetColumnsMap(rowsetID))
            {
                while (colSetColumnsReader.Read())
                {
                    rowsetColOtherColIDMap.Add(colSetColumnsReader.GetInt32(0), colSetColumnsReader.GetInt32(1));
                }
            }

            return rowsetColOtherColIDMap;
        }

        //For the clustered index we do something slightly different. In SQL 2005 the index keys are set by the attributes
        //in sysiscols. This means that syshobtcolumns.ordkey might not be what you expect - it is used for something else
        //to determine the unique-ness of the rows, rather than the index sort order, so it's not what we want for
        //index ordering.

        protected override IIndexKeyColumn[] GetFullKeysForClusteredIndex(uint objectID, ulong rowsetID)
        {
            //(virtual key) --> (physical key)
            BijectiveMap<int, int> rowsetColOtherColIDMap = GetRowsetColumnsMap(rowsetID);
            // The number of mapped columns is only used as a starting capacity. The real number of
            // key columns can be different.
            int keyColCount = rowsetColOtherColIDMap.Count;

            //This is a mapping between the clustering keys and the sorting keys that are actually used, of the form
            //(other column ID) -> (user ordinal key)
            var colIDToOrdKey = new Dictionary<int, int>(keyColCount);
            //This is the mapping from column IDs in syshobtcolumns to column IDs in sysrowsetcolumns
            //(other column ID) --> (record column ID)
            var hobtToRowsetColID = new BijectiveMap<int, int>(keyColCount);
            //These are the info from sysiscols, to which we are going to reference both maps
            using (IDataReader indexIDColReader = m_indexProvider2005.GetFullKeysForClusteredReader1(objectID))
            {
                while (indexIDColReader.Read())
                {
                    // The sysiscols query selects subid, status, tinyprop1 and intprop, in that
                    // order. So ordKey takes intprop, subID takes status and hobtColID takes
                    // tinyprop1. The variable names do not match the columns they read.
                    int ordKey = indexIDColReader.GetInt32(3);
                    int subID = indexIDColReader.GetInt32(1);
                    int hobtColID = indexIDColReader.GetInt32(2);

                    // The value stored against each column is the sysiscols status, which is later
                    // tested for the descending bit.
                    colIDToOrdKey.Add(hobtColID, subID);
                    hobtToRowsetColID.Add(hobtColID, ordKey);
                }
            }

            var cols = new List<IIndexKeyColumn>(keyColCount);
            //This is the list of info from syshobtcolumns
            using (IDataReader indexCol2Reader = m_indexProvider2005.GetFullKeysForClusteredReader2(rowsetID))
            {
                while (indexCol2Reader.Read())
                {
                    var hobtColRecord = new SysHobtColumn(indexCol2Reader);
                    // This turns the physical hobt column id back into the rowset column id
                    // through the map. It assumes every key column is present in sysrowsetcolumns.
                    int colID = rowsetColOtherColIDMap.GetKey(hobtColRecord.hobtColumnID);
                    int ordKey = hobtColRecord.ordkey;
                    bool descending;
                    // Sort direction is looked up only for columns found in sysiscols. Any other
                    // key column defaults to ascending.
                    if (hobtToRowsetColID.ContainsValue(colID))
                    {
                        // Bit 4 of the sysiscols status is set when the key is descending. For
                        // example, a status of 6 gives descending and a status of 2 gives
                        // ascending.
                        descending = (colIDToOrdKey[hobtToRowsetColID.GetKey(colID)] &
                                      /*MAGIC_NUMBER: status bit - ascending/descending flag*/ 4) > 0;
                    }
                    else
                        descending = false; //if the column wasn't in the index, it could be anything ('don't care')
                    var column = new IndexKeyCol(ordKey, colID, hobtColRecord.hobtColumnID, hobtColRecord.offsetLeaf,
                                                 hobtColRecord.offsetInt,
                                                 hobtColRecord.length, false, descending, false,
                                                 (Shared.SQL.BackupReaderInterfaces.BackupSqlType) hobtColRecord.xtype,
                                                 hobtColRecord.nullBitLeaf,
                                                 hobtColRecord.nullBitInt, hobtColRecord.prec, hobtColRecord.scale,
                                                 hobtColRecord.bitPosLeaf,
                                                 hobtColRecord.bitPosInt, hobtColRecord.collationID, ordKey);
                    cols.Add(column);
                }
            }

            return cols.ToArray();
        }


        /// <summary>
        /// This fills baseOrdKeyToHobtColID with one entry for each column whose ordkey is
        /// positive. It returns the largest ordkey found, or 0 when the hobt has no key columns.
        /// </summary>
        protected override int GetBaseMaxOrdKey(BijectiveMap<int, int> baseOrdKeyToHobtColID, ulong baseRowsetID)
        {
            //We need the ordkey and hobtcolumnid from syshobtcolumns for anything >0; keep track of the highest one
            var maxOrdKey = 0;

            using (IDataReader reader = m_indexProvider2005.GetBaseMaxOrdKeyReader(baseRowsetID))
            {
                while (reader.Read())
                {
                    int ordKey = reader.GetInt32(0);
                    if (ordKey > 0)
                    {
                        baseOrdKeyToHobtColID.Add(ordKey, reader.GetInt32(1));
                    }
                    if (ordKey > maxOrdKey) maxOrdKey = ordKey;
                }
            }
            return maxOrdKey;
        }


        /// <summary>
        /// The clusteredIndex argument is not used here, so clustered and non-clustered indexes get
        /// the same full column list.
        /// </summary>
        protected override SysHobtColumn[] GetColumnsForIndex(ulong rowsetID, bool clusteredIndex)
        {
            var columns = new List<SysHobtColumn>(10);

            using (IDataReader reader = m_indexProvider2005.GetColumnsForIndexReader(rowsetID))
            {
                while (reader.Read())
                {
                    columns.Add(new SysHobtColumn(reader));
                }
            }
            return columns.ToArray();
        }
    }
}
