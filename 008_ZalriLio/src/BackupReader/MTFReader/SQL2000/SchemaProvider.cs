/*
 * Answers schema questions for a SQL 2000 backup by querying the system tables copied into the sys
 * table store. Hobt schemas are built fresh on every call, and a table schema always comes from
 * the index id 1 allocation unit. Object ids are looked up by name and owner. The index provider
 * is created on first use, with this provider passed into it.
 */
using System.Data;

namespace ZalriLio.BackupReader.MTFReader.SQL2000
{
    internal sealed class SchemaProvider : ISchemaProvider
    {
        public SchemaProvider( IPageProvider pageProvider, ISysTableStore sysTableStore )
        {
            m_PageProvider = pageProvider;
            m_SysTableStore = sysTableStore;
        }

        public MTFReader.HobtSchema GetHobtSchema ( AllocUnitID auID )
        {
            return new HobtSchema ( auID, m_SysTableStore );
        }

        /// <summary>
        /// Index id 1 is used even for heaps. HobtSchema reads columns by object id and its first
        /// IAM from any index id below 2, so a heap still resolves.
        /// </summary>
        public TableSchema GetTableSchema(uint objectID)
        {
            ushort indexID = 1;
            return new TableSchema(GetHobtSchema(new AllocUnitID(indexID, objectID)));
        }

        /// <summary>
        /// Throws until the store is bootstrapped. With no schema, the name is matched only among
        /// objects owned by uid 1; otherwise the owner uid comes from sysusers. An unknown name
        /// returns 0, and when several rows match the first row read wins.
        /// </summary>
        public uint GetObjectID ( string schema, string name )
        {
            if ( !m_SysTableStore.Bootstrapped )
                throw new System.ApplicationException ( "SysTableStore not bootstrapped" );
            uint objID;
            using ( IDbCommand cmd = m_SysTableStore.CreateCommand() )
            {
                if (string.IsNullOrEmpty(schema))
                    cmd.CommandText = "SELECT id FROM sysobjects WHERE name=@name AND uid=1";
                else
                    cmd.CommandText = "SELECT id FROM sysobjects WHERE name=@name AND uid IN (SELECT uid FROM sysusers WHERE name=@schema);";
                SysTableStoreBase.AddParamWithValue(cmd, "@name", name);
                SysTableStoreBase.AddParamWithValue(cmd, "@schema", schema);
                using ( IDataReader reader = cmd.ExecuteReader() )
                {
                    if ( !reader.Read() )
                        return 0;
                    objID = (uint) reader.GetInt32 ( 0 );
                }
            }
            return objID;
        }

        public IndexProviderBase IndexProvider
        {
            get
            {
                // Created once and reused by later calls.
                if ( m_IndexProvider == null )
                    m_IndexProvider = new IndexProvider ( m_PageProvider, this, m_SysTableStore as SysTableStore );
                return m_IndexProvider;
            }
        }
        
        /// <summary>
        /// Finds the heap (0) or clustered (1) index row for the object and throws
        /// ArgumentException when neither exists.
        /// </summary>
        public AllocUnitID GetAllocUnitID ( uint objectID )
        {
            ushort indexID;
            using ( IDbCommand cmd = m_SysTableStore.CreateCommand () )
            {
                cmd.CommandText = "SELECT indid FROM sysindexes WHERE id=@id AND indid <= 1;";
                SysTableStoreBase.AddParamWithValue ( cmd, "@id", objectID );
                using ( IDataReader reader = cmd.ExecuteReader () )
                {
                    if ( !reader.Read () )
                        throw new System.ArgumentException ( string.Format ( "No object found with object ID {0}", objectID ) );
                    indexID = (ushort) reader.GetInt16 ( 0 );
                }
            }
            return new AllocUnitID ( indexID, objectID );
        }

        private IPageProvider m_PageProvider;
        private ISysTableStore m_SysTableStore;
        private IndexProviderBase m_IndexProvider;
    }
}
