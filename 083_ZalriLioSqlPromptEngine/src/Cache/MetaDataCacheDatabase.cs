using System;
using System.IO;
using System.Threading;
using System.Xml;
using ZalriLio.Shared.Utils;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Util;

namespace ZalriLio.SqlPrompt.Engine.Cache
{
    /// <summary>
    /// The cache's holder of one database: its connection, and its metadata in memory or, when
    /// hibernated, in a snapshot file (*.dbcache) in the cache directory. Refresh registers the
    /// database from the server and writes the snapshot; GetMetaData loads it back when needed.
    /// </summary>
    internal sealed class MetaDataCacheDatabase : IDatabaseHolder, IDisposable
    {
        private readonly MetaDataCache m_Cache;
        private ConnectionProperties m_ConnectionProperties;
        private readonly string m_Directory;
        private readonly string m_FileName;
        private readonly object m_DatabaseLock = new object();
        private Database m_Database;
        private DateTime m_LastRefreshTime = DateTime.MinValue;
        private bool m_IsPotentiallyDirty;

        public event EventHandler UpdateStarted;
        public event EventHandler UpdateFinished;
        public event ErrorEventHandler UpdateFailed;
        public event StatusEventHandler Status;
        public event EventHandler Hibernated;
        public event EventHandler Awakened;
        public event EventHandler DirtyStateChanged;

        internal MetaDataCacheDatabase(MetaDataCache cache, ConnectionProperties conn, string directory)
            : this(cache, conn, directory, Guid.NewGuid().ToString("N") + ".dbcache")
        {
        }

        private MetaDataCacheDatabase(MetaDataCache cache, ConnectionProperties conn, string directory, string fileName)
        {
            if (conn == null) throw new ArgumentNullException("conn");
            m_Cache = cache;
            m_ConnectionProperties = conn;
            m_Directory = directory;
            m_FileName = fileName;
        }

        /// <summary>
        /// Reads a DatabaseHolder element written by ToXml; its snapshot file is looked for in the
        /// cache's directory.
        /// </summary>
        internal static MetaDataCacheDatabase FromXml(MetaDataCache cache, XmlReader reader)
        {
            reader.ReadStartElement("DatabaseHolder");
            ConnectionProperties conn = ConnectionProperties.FromXml(reader);
            string fileName = reader.ReadElementString("Filename");
            DateTime lastRefresh = XmlConvert.ToDateTime(reader.ReadElementString("LastRefreshTime"), XmlDateTimeSerializationMode.RoundtripKind);
            reader.ReadEndElement();
            return new MetaDataCacheDatabase(cache, conn, cache.CacheDirectory, fileName) { m_LastRefreshTime = lastRefresh };
        }

        public void ToXml(XmlWriter writer)
        {
            writer.WriteStartElement("DatabaseHolder");
            m_ConnectionProperties.ToXml(writer);
            writer.WriteElementString("Filename", m_FileName);
            writer.WriteElementString("LastRefreshTime", XmlConvert.ToString(m_LastRefreshTime, XmlDateTimeSerializationMode.RoundtripKind));
            writer.WriteEndElement();
        }

        public string ToXml()
        {
            return XmlSpitterHelper.ToXml(this);
        }

        /// <summary>The snapshot file of this database's metadata.</summary>
        internal string GetFilename()
        {
            return Path.Combine(m_Directory, m_FileName);
        }

        public string ServerName { get { return m_ConnectionProperties.Server; } }
        public string DatabaseName { get { return m_ConnectionProperties.Database; } }
        public bool IsCaseSensitiveInstance { get { return m_ConnectionProperties.IsCaseSensitiveInstance == TriState.True; } }
        public SqlServerVersion ServerVersion { get { return m_ConnectionProperties.ServerVersion; } }
        public DateTime LastRefreshTime { get { return m_LastRefreshTime; } }
        public object DatabaseLock { get { return m_DatabaseLock; } }

        public ConnectionProperties ConnectionProperties
        {
            get { return m_ConnectionProperties; }
            set { m_ConnectionProperties = value; }
        }

        public bool IsPotentiallyDirty
        {
            get { return m_IsPotentiallyDirty; }
            set
            {
                if (m_IsPotentiallyDirty == value) return;
                m_IsPotentiallyDirty = value;
                Fire(DirtyStateChanged);
            }
        }

        public bool IsHibernated { get { return m_Database == null; } }

        /// <summary>
        /// The metadata in memory, else the snapshot file loaded back (Awakened), else, with a
        /// provider, the database registered from the server now. Null when none of these is had.
        /// </summary>
        public Database GetMetaData(IAuthenticationTokenProvider provider)
        {
            Database database;
            lock (m_DatabaseLock)
            {
                if (m_Database == null && File.Exists(GetFilename()))
                {
                    Database loaded = new Database();
                    loaded.LoadFromDisk(GetFilename());
                    m_Database = loaded;
                }
                else if (m_Database == null && provider != null)
                {
                    DoRefresh();
                }
                database = m_Database;
            }
            if (database != null) Fire(Awakened);
            return database;
        }

        /// <summary>Registers the database from the server again, on a pool thread.</summary>
        public void Refresh(IAuthenticationTokenProvider provider)
        {
            ThreadPool.QueueUserWorkItem(delegate { lock (m_DatabaseLock) { DoRefresh(); } });
        }

        private void DoRefresh()
        {
            Fire(UpdateStarted);
            try
            {
                ConnectionProperties conn = m_ConnectionProperties;
                var live = conn.UseIntegratedSecurity
                    ? new ZalriLio.DalbeBex.Engine.ConnectionProperties(conn.Server, conn.Database)
                    : new ZalriLio.DalbeBex.Engine.ConnectionProperties(conn.Server, conn.Database, conn.Username, conn.Password);
                Database database = new Database();
                database.Status = delegate(object sender, ZalriLio.Legacy.ProgressTasks.StatusEventArgs e) { StatusEventHandler status = Status; if (status != null) status(this, e); };
                database.Register(live);
                database.SaveToDisk(GetFilename());
                m_Database = database;
                m_LastRefreshTime = DateTime.Now;
                IsPotentiallyDirty = false;
            }
            catch (Exception e)
            {
                ErrorEventHandler failed = UpdateFailed;
                if (failed != null) failed(this, new ErrorEventArgs(new DatabaseRefreshException(DefaultDatabaseHolderMessages.Err_UnableToRefresh, e)));
                return;
            }
            Fire(UpdateFinished);
        }

        /// <summary>Lets the metadata go; the snapshot file keeps it for GetMetaData.</summary>
        public void Hibernate()
        {
            lock (m_DatabaseLock)
            {
                if (m_Database == null) return;
                m_Database.Dispose();
                m_Database = null;
            }
            Fire(Hibernated);
        }

        public void Dispose()
        {
            lock (m_DatabaseLock)
            {
                if (m_Database != null) m_Database.Dispose();
                m_Database = null;
            }
        }

        private void Fire(EventHandler handler)
        {
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}
