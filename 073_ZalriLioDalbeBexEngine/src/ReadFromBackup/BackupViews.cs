using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.Server;
using System.Text;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    // this is not multi-thread safe! Only one select statement can be executed on a
    // IBackupConenction object without getting a "data reader is open" errors
    // (or maybe there was another problem - but can cretaracterise as a threading
    // problem for time being
    // 
    // For new code, now creation of new IDbCommand objects using the GetCommand method.
    // Currently this does nto create them using a new connection, but you can rely on 
    // that being true when using the GetCommand method, so dev db can have
    // more than one reader open
    internal sealed class BackupViews
    {
        /// <summary>
        /// Array sizes fix the valid view and system table ids for each server version; an id at or
        /// beyond them throws IndexOutOfRangeException.
        /// </summary>
        private const int s_MaxSql2005Views = 78;
        private const int s_MaxSql2005SystemTables = 42;
        private const int s_MaxSql2008Views = 87;
        private const int s_MaxSql2008SystemTables = 46;

        private readonly BackupView[] m_Views;
        private readonly bool[] m_LoadedTables;
        private readonly IBackupConnection m_Conn;
        private readonly SQLVersion m_MajorVersion;
        private readonly SQLVersion m_CompatibilityVersion;

        internal const int s_CreateViewTimeout = 60000;

        /// <summary>
        /// The view ids under the names the table, trigger and procedure populators use.
        /// </summary>
        internal static class ViewIndex
        {
            internal const int Objects = (int)BackupViewTypesSql2005.Objects;
            internal const int Procedures = (int)BackupViewTypesSql2005.ObjectsDollar;
            internal const int Tables = (int)BackupViewTypesSql2005.Tables;
            internal const int Columns = (int)BackupViewTypesSql2005.Columns;
            internal const int Schemas = (int)BackupViewTypesSql2005.Schemas;
            internal const int Users = (int)BackupViewTypesSql2005.DatabasePrincipals;
            internal const int SqlModules = (int)BackupViewTypesSql2005.Modules;
            internal const int AssemblyModules = (int)BackupViewTypesSql2005.AssemblyModules;
            internal const int Assemblies = (int)BackupViewTypesSql2005.Assemblies;
            internal const int SysSqlTriggers = (int)BackupViewTypesSql2005.Triggers;
            internal const int TriggerEvents = (int)BackupViewTypesSql2005.TriggerEvents;
            internal const int SysTypes = (int)BackupViewTypesSql2005.Types;
            internal const int SysIndexesNotFiltered = (int)BackupViewTypesSql2005.Indexes;
            internal const int DataSpaces = (int)BackupViewTypesSql2005.DataSpaces;
            internal const int ExtendedProperties = (int)BackupViewTypesSql2005.ExtendedProperties;
            internal const int FullTextCatalogs = (int)BackupViewTypesSql2005.FullTextCatalogs;
            internal const int FullTextIndexes = (int)BackupViewTypesSql2005.FullTextIndexes;
            internal const int SymmetricKeys = (int)BackupViewTypesSql2005.SymmetricKeys;
            internal const int Synonyms = (int)BackupViewTypesSql2005.Synonyms;
        }

        /// <summary>
        /// The view ids under the catalog view names the view and type populators use.
        /// </summary>
        internal static class BackupViewNames
        {
            internal const int sysobjects = (int)BackupViewTypesSql2005.Objects;
            internal const int sys_views = (int)BackupViewTypesSql2005.ObjectsDollar;
            internal const int sys_columns = (int)BackupViewTypesSql2005.Columns;
            internal const int sys_schemas = (int)BackupViewTypesSql2005.Schemas;
            internal const int sql_principals = (int)BackupViewTypesSql2005.DatabasePrincipals;
            internal const int sql_modules = (int)BackupViewTypesSql2005.Modules;
            internal const int spt_dtds = (int)BackupViewTypesSql2005.Types;
            internal const int identity_columns = (int)BackupViewTypesSql2005.IdentityColumns;
            internal const int assemblies = (int)BackupViewTypesSql2005.Assemblies;
            internal const int assembly_types = (int)BackupViewTypesSql2005.AssemblyTypes;
            internal const int fulltext_catalogs = (int)BackupViewTypesSql2005.FullTextCatalogs;
            internal const int fulltext_indexes = (int)BackupViewTypesSql2005.FullTextIndexes;
            internal const int fulltext_index_columns = (int)BackupViewTypesSql2005.FullTextIndexColumns;
            internal const int fulltext_stoplists = (int)BackupViewTypesSql2008.FullTextStopLists;
        }

        /// <summary>
        /// The server versions the populators test MajorVersion against.
        /// </summary>
        internal static class BackupVersions
        {
            internal const SQLVersion Sql2008 = SQLVersion.SQL2008;
        }


        /// <summary>
        ///  Determine if we have started a transaction over this connection.
        ///  We only need to start a transaction once for the connection so a boolean check is sufficient.
        /// </summary>
        internal bool TransactionInProgress { get; set; }

        /// <summary>
        /// Property to get the IBackupConnection object that all the other objects in the reader use
        /// </summary>

        internal IBackupConnection Connection
        {
            get
            {
                return m_Conn;
            }
        }

        /// <summary>
        /// Starts index name suffixes at a fixed high number and increments per index, so each
        /// index created in this session gets a unique name.
        /// </summary>
        private int m_MaxIndexID = 0x8000;

        internal BackupViews(SQLVersion majorVersion, SQLVersion compatVersion, IBackupConnection conn)
        {
            // The name resolver is static, so building a new BackupViews resets any state left
            // over from a previous backup.
            SqlNameResolver.Clear();
            switch (majorVersion)
            {
                case SQLVersion.SQL2005:
                    m_Views = new BackupView[s_MaxSql2005Views];
                    m_LoadedTables = new bool[s_MaxSql2005SystemTables];
                    break;
                case SQLVersion.SQL2008:
                // SQL 2008 and every later version listed share the same view and table counts.
                case SQLVersion.SQL11:
		        case SQLVersion.SQL12:
		        case SQLVersion.SQL13:
		        case SQLVersion.SQL14:
                    m_Views = new BackupView[s_MaxSql2008Views];
                    m_LoadedTables = new bool[s_MaxSql2008SystemTables];
                    break;
                default:
                    // Any other version is rejected here, before the connection is stored.
                    throw new ArgumentException("Invalid Version " + majorVersion.ToString());
            }
            m_Conn = conn;
            m_MajorVersion = majorVersion;
            m_CompatibilityVersion = compatVersion;
        }

        #region Exposing the SqlNameResolver object

        internal string USER_NAME(int uid)
        {
            return SqlNameResolver.GetNameResolver(this, m_MajorVersion).USER_NAME(uid);
        }

        internal string SCHEMA_NAME(int schemaid)
        {
            return SqlNameResolver.GetNameResolver(this, m_MajorVersion).SCHEMA_NAME(schemaid);
        }
        internal object OBJECT_ID(string objectName, int schemaid)
        {
            return SqlNameResolver.GetNameResolver(this, m_MajorVersion).OBJECT_ID(objectName, schemaid);
        }

        #endregion

        #region IBackupConnection related methods
        /// <summary>
        /// Property to determine whether the IBackupConection is open or closed
        /// </summary>
        internal ConnectionState State
        {
            get
            {
                return m_Conn.State;
            }
        }

        internal SQLVersion MajorVersion
        {
            get { return m_MajorVersion; }
        }

        internal SQLVersion CompatibilityVersion
        {
            get { return m_CompatibilityVersion; }
        }

        internal string GetCollationForId(int id)
        {
            return SqlNameResolver.GetNameResolver(this, m_MajorVersion).GetCollationForId(id);
        }

        /// <summary>
        /// This method returns a new IDbCommand which was created using the CommandFactory
        /// in the IBackupReader object.  This is important because the backup reader currently
        /// is fontend, which means all the readers will share the same connection object.
        /// It also means that only one recordset can be open at any time.  The backupReaderCommandFactory
        /// creates a new connection each time its called, which doesn't have these problems
        /// However – this is not entrational behaviour in case this class changes!!
        /// </summary>
        /// <returns></returns>
        internal System.Data.IDbCommand GetCommand()
        {
            return m_Conn.CreateSysTableCommand();
        }
        #endregion

        internal void SetTableLoaded(int systemTable, bool loaded) {
            m_LoadedTables[systemTable] = loaded;
        }

        internal void CreateIndexOnTable(int tab, string[] columns) {
            try {

                ITableName tn = SqlNameResolver.GetNameResolver(this, m_MajorVersion).GetTableName(tab);
                // The table must be in the backup store before an index can be built on it.
                EnsureTableLoaded(tab);

                var sb = new StringBuilder();
                foreach (var column in columns) {
                    sb.Append(column);
                    sb.Append(",");
                }
                // Produces, for example, "CREATE INDEX sysobjects_32768 ON sysobjects (id,name);".
                // An empty column array would make the length negative and throw.
                string sqlCommand = string.Format("CREATE INDEX {1}_{0} ON {1} ({2});", m_MaxIndexID++, tn.Name, sb.ToString(0, sb.Length - 1));

                using (IDbCommand cmd = GetCommand()) {
                    cmd.CommandText = sqlCommand;
                    cmd.ExecuteNonQuery();
                }
            } catch (SQLiteException) {}
        }

        internal void EnsureTableLoaded(int systemTable) {
            if (!m_LoadedTables[systemTable]) {
                try {
                    // An ArgumentException is rethrown only when the object cannot be located; any
                    // other one is ignored and the table is still marked loaded.
                    m_Conn.PopulateAdditionalSystemTables(new ITableName[] { SqlNameResolver.GetNameResolver(this, m_MajorVersion).GetTableName(systemTable) });
                } catch(ArgumentException e) {
                    if (e.Message.StartsWith("Couldn't locate object"))
                        throw;
                }
                // Marked loaded even after an ignored error, so a failed load is never retried.
                m_LoadedTables[systemTable] = true;
            }
        }

        private void DoViewCreation(string sql) {
            // Every table the view's SQL depends on must be loaded before the CREATE VIEW runs, or
            // the view would reference missing tables.
            IList<int> dependentTables = SqlNameResolver.GetNameResolver(this, m_MajorVersion).GetDependentTables(sql);
            foreach (int t in dependentTables)
                EnsureTableLoaded(t);
            using (IDbCommand cmd = m_Conn.CreateSysTableCommand()) {
                cmd.CommandText = sql;
                cmd.CommandTimeout = s_CreateViewTimeout;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// This method creates the view requested if it has not already been created, and then
        /// returns a BackupView object
        /// </summary>
        /// <param name="viewWanted"></param>
        /// <returns></returns>
        internal BackupView GetView(int viewWanted)
        {
            // Views are created lazily and once per instance; later calls return the cached
            // BackupView.
            if (m_Views[viewWanted] == null)
            {
                #region ViewCreations
                DoViewCreation(SqlNameResolver.GetNameResolver(this, m_MajorVersion).GetSqlCmd(viewWanted));
                #endregion
                m_Views[viewWanted] =
                    new BackupView(SqlNameResolver.GetNameResolver(this, m_MajorVersion).GetViewName(viewWanted), viewWanted);
            }
            return m_Views[viewWanted];
        }

        /// <summary>
        /// This method must be called external to BackupView, which is a naughty use of tight
        /// coupling.  This can be avoided by having an abstract method, or use delegates/events
        /// </summary>
        internal ITableName GetTableName(int tableWanted)
        {
            return SqlNameResolver.GetNameResolver(this, m_MajorVersion).GetTableName(tableWanted);
        }

        #region BackupConnection passthrough

        internal Guid DatabaseGuid
        {
            get
            {
                return m_Conn.DatabaseGuid;
            }
        }
        #endregion

        #region SqlServer Version stuff

        internal bool IsLessThan2008Rc0
        {
            get
            {
                // Internal version numbers below 654 count as older than SQL Server 2008 RC0.
                return m_Conn.SQLServerInternalVersionNumber < 654;
            }
        }

        #endregion
    }

    
}
