using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataGenerator.Engine
{
    /// <summary>
    /// For new data sources that require user credentials to be used to connect
    /// where they are not stored in the database data source.
    /// </summary>
    public interface IOverrideConnection
    {
        /// <summary>
        /// Override a connection to use new settings.
        /// </summary>
        /// <param name="liveDatabaseSource">A live database connection object.
        /// The server, database and password can be set on this object
        /// and will be used when the connection is made to the database.</param>
        void OverrideConnection(LiveDatabaseSource liveDatabaseSource);
    }

    /// <summary>
    /// For new data sources that require user credentials to be provided when loading though not stored
    /// in the database data source.
    /// </summary>
    public interface IRequestUnsavedPasswords
    {
        /// <summary>
        /// A passwords required list of live database connections that have a password
        /// but don't have the password saved.
        /// </summary>
        /// <returns>A list of live database sources that need a password to be set.</returns>
        IList<LiveDatabaseSource> ListPasswordsNeeded();
    }
}
