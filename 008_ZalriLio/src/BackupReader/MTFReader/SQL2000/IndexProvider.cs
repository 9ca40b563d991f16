/*
 * Reads SQL 2000 index definitions from the copied sysindexes and syscolumns tables and turns them
 * into index objects. GetKeys fetches the key count, packed key descriptors, root page and status
 * for one index, then decodes each 32-byte descriptor, numbers the keys and gives each its ordinal
 * within the clustered index. Unless the NoKeyDeDuplication registry value is "1", it then folds
 * repeated variable-length key columns into their first occurrence. GetIndex builds the schema
 * from those keys and reads the root page when there is one; for an index id above 1 it first
 * builds the table's clustered index recursively. GetIndexIDs lists the indexes to load, and
 * PopulateColumnIDs resolves key names to column ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader.SQL2000
{
    internal sealed class IndexProvider : IndexProviderBase
    {
        /// <summary>
        /// Bit values of the sysindexes status column. GetKeys tests IND_UNIQUE as the literal
        /// 0x02, and GetIndexIDs filters on 8192 * 1024, which equals IND_STAT_AUTO_CRT
        /// (0x00800000).
        /// </summary>
        public const int IND_DPKEYS = 0x00000001;	// I - has dup columns   
        public const int IND_UNIQUE = 0x00000002;	// I - enforces unique constraint
        public const int IND_DUMMY = 0x00000008;	// I - used to build a heap
        public const int IND_CLUST = 0x00000010;	// I - clustered index   
        public const int IND_HYPOTHETICAL = 0x00000020;	// I - hypothetical index
        public const int IND_CREATE_STATS = 0x00000040;	// I - Instantiate stats for the index or column
        public const int IND_PADINDEX = 0x00000100;
        public const int IND_PRIMARY = 0x00000800;
        public const int IND_UNIQUE_CO = 0x00001000;
        public const int IND_NULL_COLS = 0x00200000;
        public const int IND_STAT_AUTO_CRT = 0x00800000;	// I - Statistic was auto-created
        public const int IND_STAT_NORECOMP = 0x01000000;	// I - Do not recompute statistic
        public const int IND_FULLTEXT_KEY = 0x02000000;    // I - Invisible Full-Text index

        private readonly ISysTableStore m_SysTableStore;

        public IndexProvider ( IPageProvider pageProvider, ISchemaProvider schemaProvider, ISysTableStore sysTableStore )
        {
            m_PageProvider = pageProvider;
            m_SysTableStore = sysTableStore;
            m_SchemaProvider = schemaProvider;
        }

        /// <summary>
        /// Returns null when sysindexes has no row for the index. Ids 0 and 1 become a
        /// ClusteredIndex; any higher id becomes a NonClusteredIndex built over the table's
        /// clustered index.
        /// </summary>
        public override Index GetIndex ( uint objectID, UInt16 indexID )
        {
            AllocUnitID auID = new AllocUnitID ( indexID, objectID );
            PageAndFileID root;
            bool unique;
            IIndexKeyColumn[] keys = GetKeys ( objectID, indexID, out root, out unique );

            if ( keys == null )
            {
                return null;
            }

            IndexSchema schema = new IndexSchema ( auID, unique, keys, true );

            // One 8192-byte page buffer, which stays zero-filled when the root is the null page
            // id.
            byte[] pageData = new byte[8192];

            if ( root != global::ZalriLio.LogRescue.Engine.DBInternals.PageAndFileID.NULL_PAGEANDFILE_ID )
            {
                m_PageProvider.GetPage ( root, pageData );
            }

            if ( indexID > 1 )
            {
                // The recursion goes one level only, since id 1 takes the clustered branch. It
                // yields null when the table has no id 1 row, and the page is then built with true
                // as its last argument.
                ClusteredIndex cluIndex = GetIndex ( objectID, 1 ) as ClusteredIndex;

                if ( root != global::ZalriLio.LogRescue.Engine.DBInternals.PageAndFileID.NULL_PAGEANDFILE_ID )
                {
                    IndexPage page = new NonClusteredIndexPage ( auID, pageData, schema, m_PageProvider, cluIndex == null );
                    return new NonClusteredIndex ( new IndexPage[] { page }, m_SchemaProvider.GetTableSchema( objectID ), cluIndex );
                }
                // An index with a null root gets no pages but still carries the table schema and
                // clustered index.
                return new NonClusteredIndex ( new IndexPage[] { }, m_SchemaProvider.GetTableSchema ( objectID ), cluIndex );
            }

            if ( root != global::ZalriLio.LogRescue.Engine.DBInternals.PageAndFileID.NULL_PAGEANDFILE_ID )
            {
                IndexPage page = new IndexPage ( auID, pageData, schema, m_PageProvider );
                HobtPage[] pages = new IndexPage[] { page };
                return new ClusteredIndex ( pages, m_SchemaProvider.GetTableSchema ( objectID ), schema );
            }

            HobtPage[] noPages = new IndexPage[] { };
            return new ClusteredIndex ( noPages, m_SchemaProvider.GetTableSchema ( objectID ),
                schema );
        }

        /// <summary>
        /// Overload for the base class that discards the root page and the uniqueness flag.
        /// </summary>
        protected override IIndexKeyColumn[] GetKeys ( uint objectID, UInt16 indexID )
        {
            PageAndFileID root;
            bool unique;
            return GetKeys ( objectID, indexID, out root, out unique );
        }

        private IIndexKeyColumn[] GetKeys ( uint objectID, UInt16 indexID, out PageAndFileID root, out bool unique )
        {
            int keyCount, status;
            byte[] bKeys;
            
            // Heap id 0 counts as clustered here, so its keys get 1-based ordinals.
            bool clusteredIndex = indexID <= 1;

            using ( IDbCommand cmd = m_SysTableStore.CreateCommand () )
            {
                cmd.CommandText = "SELECT keycnt, keys, root, status FROM sysindexes WHERE id=@objectID AND indid=@indexID";

                SysTableStoreBase.AddParamWithValue(cmd, "@objectID", objectID);
                SysTableStoreBase.AddParamWithValue(cmd, "@indexID", indexID);

                using (IDataReader reader = cmd.ExecuteReader())
               {
                    if ( !reader.Read() )
                    {
                        root = PageAndFileID.NULL_PAGEANDFILE_ID;
                        unique = false;
                        return null;
                    }
                    keyCount = reader.GetInt32 ( 0 );
                    // The buffer is sized from the key count, so 3 keys read 96 bytes of the blob.
                    bKeys = new Byte[keyCount * CKeyInfo.SIZE];
                    reader.GetBytes ( 1, 0, bKeys, 0, bKeys.Length );
                    // The root is a 6-byte page-and-file id.
                    byte[] rootBytes = new byte [6];
                    reader.GetBytes ( 2, 0, rootBytes, 0, rootBytes.Length );
                    root = new PageAndFileID ( rootBytes, 0 );
                    status = reader.GetInt32 ( 3 );
                }
            }

            Dictionary<int, int> baseKeys;

            // If clustered index, then we can assume that index column ordinal position == base table column ordinal position
            // when it comes to determining the base ordinal key
            if ( !clusteredIndex )
            {
                baseKeys = new Dictionary<int, int>();

                // For a nonclustered index, the clustered keys are fetched through a second query
                // and mapped from table column id to their ordinal. With no clustered index the
                // map stays null.
                IIndexKeyColumn[] baseIndexKeys = GetKeys( objectID, 1 );
                if ( baseIndexKeys != null )
                {
                    foreach ( IIndexKeyColumn col in baseIndexKeys )
                    {
                        baseKeys.Add( col.BaseColNum, col.BaseOrdKey );
                    }
                }
                else
                {
                    baseKeys = null;
                }
            }
            else
            {
                baseKeys = null;
            }


            List<IIndexKeyColumn> keys = new List<IIndexKeyColumn>( keyCount );
            for ( int i = 0; i < keyCount; ++i )
            {
                CKeyInfo key = new CKeyInfo( bKeys, CKeyInfo.SIZE * i );

                int baseOrdKey;
                // Clustered keys take their 1-based position as the ordinal. A nonclustered key
                // takes the ordinal of the same column in the clustered key, or 0 if that column
                // is not in it; with no clustered index it takes its 0-based position. Example:
                // clustered keys on columns 4 and 2 map to {4:1, 2:2}, so a nonclustered key on
                // column 2 gets 2 and one on column 7 gets 0.
                if ( clusteredIndex )
                {
                    baseOrdKey = i + 1;
                }
                else
                {
                    if ( baseKeys != null )
                    {
                        if ( !baseKeys.TryGetValue( key.BaseColNum, out baseOrdKey ) )
                        {
                            baseOrdKey = 0;
                        }
                    }
                    else
                    {
                        baseOrdKey = i;
                    }
                }

                key.SetBaseOrdKey( baseOrdKey );

                // The 1-based key position, which CKeyInfo also reports as its null bit position.
                key.ColNum = i + 1;
                keys.Add ( key );
            }

            // De-duplication is skipped only when the registry value reads exactly "1".
            if(Registry.Get("NoKeyDeDuplication", "0") != "1")
            {
                List<IIndexKeyColumn> badKeys = new List<IIndexKeyColumn>();
                
                // For each variable-length key (negative offset), later keys on the same table
                // column are queued for removal and their duplicate flag is merged into the first.
                // Removal waits until after the scan, so i and j stay within keyCount. Example:
                // keys on columns 3 (variable), 5 and 3 keep the first two. The survivors are not
                // renumbered and keep ColNum 1 and 2.
                for ( int i = 0; i < keyCount; ++i )
                {
                    IIndexKeyColumn baseKey = keys[i];
                    if ( baseKey.Xoffset < 0 )
                    {
                        for ( int j = i + 1; j < keyCount; ++j )
                        {
                            if ( keys[j].BaseColNum == baseKey.BaseColNum )
                            {
                                ( (CKeyInfo)baseKey ).SetDuplicateKey( keys[j].DuplicateKey || baseKey.DuplicateKey );

                                badKeys.Add( keys[j] );
                            }
                        }
                    }
                }

                if ( badKeys.Count > 0 )
                {
                    Logger.Default.Log( "Performing key de-duplication on index {0}:{1} - removing {2} keys", objectID, indexID, badKeys.Count );
                }

                foreach ( IIndexKeyColumn badKey in badKeys )
                {
                    keys.Remove( badKey );
                }
            }

            // Bit 0x02 of the status marks a unique index.
            unique = ( status & 0x02 ) > 0;

            return keys.ToArray ();
        }

        /// <summary>
        /// Returns ids 1 to 250 in ascending order, which leaves out heap row 0 and any id above
        /// 250, and drops rows with status bit 8192 * 1024 (0x00800000) set.
        /// </summary>
        protected override ushort[] GetIndexIDs(uint objectID)
        {
            List<ushort> retVal = new List<ushort>();
            using ( IDbCommand command = m_SysTableStore.CreateCommand() )
            {
                command.CommandText = @"
SELECT  indid
FROM    sysindexes
WHERE   id = @objectID
        AND indid > 0
        AND indid <= 250
        AND ( status & ( 8192 * 1024 ) ) = 0 --ignore indexes that are exclusively used for statistics
ORDER BY indid
";
                SysTableStoreBase.AddParamWithValue( command, "@objectID", objectID );
                using ( IDataReader reader = command.ExecuteReader() )
                {
                    while ( reader.Read() )
                    {
                        // indid is read as a 16-bit integer, then cast to ushort.
                        retVal.Add( (ushort) reader.GetInt16( 0 ) );
                    }
                }
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Builds a name-to-column-id map for the object, then sets ColID on every key column. A
        /// name missing from the map throws ApplicationException. The dictionary uses the default
        /// string comparer, so matching is ordinal and case-sensitive.
        /// </summary>
        protected override void PopulateColumnIDs( uint objectID, IndexKeyColumn[] keyCols )
        {
            Dictionary<string, int> columns = new Dictionary<string, int>( 255 );
            using ( IDbCommand command = m_SysTableStore.CreateCommand() )
            {
                command.CommandText = "SELECT name, colid FROM syscolumns WHERE id=@objectID";
                SysTableStoreBase.AddParamWithValue( command, "@objectID", objectID );
                using ( IDataReader reader = command.ExecuteReader() )
                {
                    while ( reader.Read() )
                    {
                        columns.Add( reader.GetString( 0 ), reader.GetInt32( 1 ) );
                    }
                }
            }

            for ( int i = 0; i < keyCols.Length; ++i )
            {
                if ( columns.ContainsKey( keyCols[i].Name ) )
                {
                    keyCols[i].ColID = columns[keyCols[i].Name];
                }
                else
                {
                    throw new ApplicationException( string.Format( "Unknown column name '{0}'", keyCols[i].Name ) );
                }
            }
        }
    }
}
