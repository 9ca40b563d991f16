using System;
using System.IO;
using ZalriLio.Shared.Utils;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Util;

namespace ZalriLio.SqlPrompt.Engine.Cache
{
    /// <summary>
    /// A cached copy of one database's metadata, which can be written out as XML.
    /// </summary>
    public interface IDatabaseHolder : IXmlSpitter
    {
        /// <summary>
        /// UpdateStarted is followed by either UpdateFinished or UpdateFailed.
        /// </summary>
        event EventHandler UpdateStarted;
        event EventHandler UpdateFinished;
        event ErrorEventHandler UpdateFailed;
        event StatusEventHandler Status;
        /// <summary>
        /// Hibernated and Awakened report when the metadata is released and when it is loaded
        /// again.
        /// </summary>
        event EventHandler Hibernated;
        event EventHandler Awakened;
        event EventHandler DirtyStateChanged;

        /// <summary>
        /// Gets the name of the server in this database.
        /// </summary>
        /// <value>The name of the server.</value>
        string ServerName { get; }

        /// <summary>
        /// Is the database catalog case insensitive
        /// </summary>
        bool IsCaseSensitiveInstance { get; }

        /// <summary>
        /// Gets the SQL Server version.
        /// </summary>
        SqlServerVersion ServerVersion { get; }

        /// <summary>
        /// Gets the database name.
        /// </summary>
        /// <value>The name of the database.</value>
        string DatabaseName { get; }

        /// <summary>
        /// Gets the last time this database was refreshed.
        /// </summary>
        /// <value>The last refresh time.</value>
        DateTime LastRefreshTime { get; }

        /// <summary>
        /// Gets the connection properties.
        /// </summary>
        /// <value>The connection properties.</value>
        ConnectionProperties ConnectionProperties { get; }

        /// <summary>
        /// Gets the meta data.
        /// </summary>
        Database GetMetaData(IAuthenticationTokenProvider provider);

        /// <summary>
        /// Lock object to hold when any tread wants access to either MetaData.
        /// </summary> 
        object DatabaseLock { get; }

        /// <summary>
        /// Refreshes this database asynchronously.
        /// </summary>
        void Refresh(IAuthenticationTokenProvider provider);

        /// <summary>
        /// Hibernate releases the metadata held in memory. Calling GetMetaData afterwards brings it
        /// back, and a provider is needed for that.
        /// </summary>
        void Hibernate();
        bool IsHibernated { get; }

        /// <summary>
        /// Is set to true when something has happened to indicate that it's contents may now be different than it was when serialized to disk.
        /// </summary>
        bool IsPotentiallyDirty { get; set; }
    }
}
